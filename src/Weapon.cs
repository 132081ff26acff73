/*
 * When its trigger touches a PlayCharacter on a different team side, reports that character to the
 * owner through AttackEnemy. SetPlayCharacter must run first, because the owner is dereferenced on
 * every contact.
 */
using UnityEngine;

public class Weapon : MonoBehaviour
{
    private PlayCharacter character;

    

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
        if(collision.GetComponent<PlayCharacter>() != null && collision.GetComponent<PlayCharacter>().GetTeamSide != character.GetTeamSide)
        {
            this.character.AttackEnemy(collision.GetComponent<PlayCharacter>());
        }
    }
}
