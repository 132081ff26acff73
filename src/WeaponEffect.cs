using UnityEngine;

public class WeaponEffect : MonoBehaviour
{
    protected int playerIndex;

    public int GetPlayerIndex { get { return playerIndex; } }

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update ()
    {
	}

    public void SetInfo(int playerIndex)
    {
        this.playerIndex = playerIndex;
    }

    public virtual void OnTriggerEnter(Collider collision)
    {
        
        
    }
}
