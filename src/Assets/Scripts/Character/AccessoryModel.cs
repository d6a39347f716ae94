/*
 * Holds a reference to the accessory object currently attached to this holder.
 */
using UnityEngine;

public class AccessoryModel : MonoBehaviour
{
    public GameObject model;
}
