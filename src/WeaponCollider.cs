/*
 * Links a collider object back to the WeaponThrow it belongs to, as set in the inspector.
 */
using UnityEngine;

public class WeaponCollider : MonoBehaviour
{
    [SerializeField]
    private WeaponThrow baseObject;

    public WeaponThrow GetBaseObject()
    {
        return baseObject;
    }
}
