/*
 * Lets a class take a collision event that carries the Collider involved.
 */
using UnityEngine;

public interface ICollider
{
    void OnCollisionEvent(Collider collision);
}
