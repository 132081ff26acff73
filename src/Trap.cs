using UnityEngine;

public class Trap : MonoBehaviour {

    [SerializeField]
    private WeaponDamage weaponDamage;

    [SerializeField]
    protected float damage;

    // Use this for initialization
    protected void Start ()
    {
	}

    // Update is called once per frame
    void Update () {
		
	}
}
