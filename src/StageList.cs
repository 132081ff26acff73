/*
 * Holds stage prefabs and keeps the instantiated stage as a child. Stage numbers are one-based, so
 * stage 1 is stageList[0]. Start removes any children already present.
 */
using UnityEngine;

public class StageList : MonoBehaviourSingleton<StageList>
{

    [SerializeField]
    private GameObject[] stageList;
    
    private StageInfo selectStage;

    // Use this for initialization
    void Start()
    {
        ClearStage();
    }
	
	// Update is called once per frame
	void Update ()
    {
	
	}


    public bool IsStageInfo(int stageNo)
    {
        // Valid numbers run from 1 to stageList.Length inclusive, so 0 is rejected.
        if(stageNo <= 0 || stageNo > stageList.Length)
        {
            return false;
        }

        return  true;
    }


    public StageInfo LoadStage(int stageNo)
    {
        for (int i = 0; i < this.transform.childCount; i++)
        {
            // Destroy is deferred to the end of the frame. The child count therefore stays stable
            // during this loop, and the old stage still exists alongside the new one until the
            // frame ends.
            GameObject.Destroy(this.transform.GetChild(i).gameObject);
        }

        GameObject stage = GameObject.Instantiate(stageList[stageNo - 1]);
        stage.transform.parent = this.transform;
        stage.transform.localPosition = Vector3.zero;
        stage.transform.localRotation = Quaternion.Euler(0, 0, 0);
        stage.SetActive(true);

        this.selectStage = stage.GetComponent<StageInfo>();

        return stage.GetComponent<StageInfo>();
    }

    public StageInfo GetCurrentStage()
    {
        return this.selectStage;
    }

    public void ClearStage()
    {
        for (int i = 0; i < this.transform.childCount; i++)
        {
            GameObject.Destroy(this.transform.GetChild(i).gameObject);
        }
    }
}
