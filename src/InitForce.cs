using UnityEngine;

public class InitForce : MonoBehaviour {

	[SerializeField] private Vector3 force;

	// Use this for initialization
	void Start () {
		GetComponent<Rigidbody> ().AddForce (force);
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
