/*
 * Relays each of its three public calls straight to a method on the serialized GameController,
 * adding no logic.
 */
using UnityEngine;

public class PinSetter : MonoBehaviour
{
    [SerializeField] private GameController gameController = null;
    public void PinSetterPinUp()
    {
        gameController.PinSetterPinUp();
    }

    public void PinSetterPinsSet()
    {
        gameController.PinSetterPinsOff();
    }

    public void PinSetterAnimatorEnd()
    {
        gameController.PinSetterAnimatorEnd();
    }
}
