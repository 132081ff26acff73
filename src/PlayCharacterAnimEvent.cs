using UnityEngine;

public class PlayCharacterAnimEvent : MonoBehaviour {

	[SerializeField] private PlayCharacter characterMain;

	// Use this for initialization
	void Start() {

	}

	// Update is called once per frame
	void Update() {

	}
}
