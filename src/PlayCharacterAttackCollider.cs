/*
 * Trigger on a character's attack hitbox. After SetPlayCharacter sets its owner, contact with
 * another PlayCharacter, or with a model whose PlayCharacterAttribute points to a different owner,
 * calls the owner's AttackEnemy, and contact with the owner itself is skipped.
 */
using UnityEngine;

public class PlayCharacterAttackCollider : MonoBehaviour {

	private PlayCharacter character;

	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public void SetPlayCharacter(PlayCharacter character) {
		this.character = character;
	}

	public void OnTriggerEnter(Collider collision ) {

		if(collision.GetComponent<PlayCharacter>() == character) {
			return;
		}

		if(collision.GetComponent<PlayCharacter>() != null) {
			character.AttackEnemy(collision.GetComponent<PlayCharacter>());
		}
		else if(collision.GetComponent<PlayCharacterAttribute>() != null && collision.GetComponent<PlayCharacterAttribute>().GetCharacterMain != character) {
			character.AttackEnemy(collision.GetComponent<PlayCharacterAttribute>().GetCharacterMain);
		}
	}
}
