/*
 * Slows characters on contact: any PlayCharacter entering the trigger whose player index differs
 * from the owner's receives SetSlow with the inspector time and slow values. It compares player
 * index, not team side.
 */
using UnityEngine;

public class WeaponEffectIce : WeaponEffect
{
    [SerializeField]
    private float time;
    [SerializeField]
    private float slow;

    

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update ()
    {
	}

    public override void OnTriggerEnter(Collider collision)
    {
        if (collision.GetComponent<PlayCharacter>() != null && collision.GetComponent<PlayCharacter>().GetPlayerIndex != playerIndex)
        {
            collision.GetComponent<PlayCharacter>().SetSlow(time, slow);
        }
    }
}
