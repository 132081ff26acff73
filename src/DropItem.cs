/*
 * Collectable item that asks a touching character to pick it up; trigger contacts reach it through
 * a CollisionEvent, which forwards them to OnCollisionEvent.
 */
using UnityEngine;
using System;
using System.Collections;

public class DropItem : MonoBehaviour, ICollider
{
    [SerializeField]
    private PlayItemType type;

    [SerializeField]
    private bool enableWake;

    [SerializeField]
    private CollisionEvent collider;

    private bool isActive;
    private bool accuireReserve;
    private bool isGetComplete;

    public PlayItemType GetItemType { get { return type; } }

    // Use this for initialization
    void Start()
    {
        // Registers this item so the CollisionEvent's trigger calls come here.
        collider.SetBase(this);
        if (enableWake == true)
        {
            isActive = true;
        }
    }

    // Update is called once per frame
    void Update()
    {
	    // Below 5 units per second the body is stopped outright, so a dropped item settles instead
	    // of sliding.
	    if(GetComponent<Rigidbody>().velocity.magnitude < 5.0f)
        {
		    GetComponent<Rigidbody>().velocity = Vector3.zero;
	    }
    }

    public void OnCollisionEvent(Collider collision)
    {
        if(isActive == false)
        {
            return;
        }
        if (collision.gameObject.GetComponent<PlayCharacter>() != null)
        {
            // Only one pickup request is in flight at a time; the flag clears only when the
            // callback reports Success, so any other result leaves later touches ignored.
            if (accuireReserve == true)
            {
                return;
            }

            accuireReserve = true;
            collision.gameObject.GetComponent<PlayCharacter>().GetItem(this, (int result) =>
            {
                if(result == (int)ConstDefaultValue.APIResult.Success)
                {
                    accuireReserve = false;
                }
            });
        }
    }

    public void CreateItem()
    {
        // Random horizontal push; the integer Range overload gives -50 to 49 on each axis.
        GetComponent<Rigidbody>().AddForce(new Vector3(UnityEngine.Random.Range(-50, 50), 0.0f, UnityEngine.Random.Range(-50, 50)));
        isActive = false;
        isGetComplete = false;
        accuireReserve = false;
        // The item cannot be collected for one second after creation.
        StartCoroutine(WaitActive());
    }

    private IEnumerator WaitActive()
    {
        yield return new WaitForSeconds(1.0f);
        isActive = true;
    }
}
