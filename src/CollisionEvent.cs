using UnityEngine;

public class CollisionEvent : MonoBehaviour
{
    private ICollider colliderBase;
    
    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void SetBase(ICollider collider)
    {
        colliderBase = collider;
    }

    public void OnTriggerEnter(Collider collision)
    {
        colliderBase.OnCollisionEvent(collision);
    }
}
