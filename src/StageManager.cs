/*
 * Lets the mouse pick up a StageItem and drag it. A left click whose raycast hits a StageItem
 * selects it, and every later frame moves that item to the cursor's world point, where StageItem
 * snaps it to a one-unit grid at y = 0.
 */
using UnityEngine;

public class StageManager : MonoBehaviour {

    StageItem selectItem;

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update ()
    {
        if (Input.GetMouseButtonDown(0))
        {
            Vector3 mousePosition = Input.mousePosition;
            RaycastHit hit;
            if (Physics.Raycast(Camera.main.ScreenPointToRay(mousePosition), out hit))
            {
                if(hit.collider.GetComponent<StageItem>() != null)
                {
                    selectItem = hit.collider.GetComponent<StageItem>();
                }
            }
        }
        // A click that hits something other than a StageItem leaves the previous selection in
        // place.
        if(selectItem != null)
        {
            Vector3 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);

            selectItem.MoveItem(pos);
        }
    }
}
