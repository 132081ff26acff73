using UnityEngine;

public class StageItem : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    bool moveStart = true;

    public void MoveItem(Vector3 pos)
    {
        float grid = 1;

        pos.x = Mathf.Floor(pos.x / grid) * grid;
        pos.z = Mathf.Floor(pos.z / grid) * grid;

        pos.y = 0;

        this.transform.position = pos;
    }
}
