/*
 * Reports hits to its owner: a trigger contact with a PlayCharacter whose team side differs from
 * the owner's calls AttackEnemy. The owner must be set through SetPlayCharacter before any
 * contact.
 */
using UnityEngine;

public class WeaponHit : MonoBehaviour
{
    private PlayCharacter character;

    

	// Use this for initialization
	void Start ()
    {
        
    }
	
	// Update is called once per frame
	void Update ()
    {
	    
	}

    public void SetPlayCharacter(PlayCharacter character)
    {
        this.character = character;
    }

    public void OnTriggerEnter(Collider collision)
    {
        if (collision.GetComponent<PlayCharacter>() != null && collision.GetComponent<PlayCharacter>().GetTeamSide != character.GetTeamSide)
        {
            this.character.AttackEnemy(collision.GetComponent<PlayCharacter>());
        }
    }
}
