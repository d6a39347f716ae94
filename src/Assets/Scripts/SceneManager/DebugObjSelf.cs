/*
 * Keeps this object active only when GameController.IsDebug is true.
 */
using UnityEngine;

public class DebugObjSelf : MonoBehaviour
{
    private void Start()
    {
        gameObject.SetActive(GameController.IsDebug);
    }
}
