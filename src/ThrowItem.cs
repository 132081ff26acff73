/*
 * Moves a thrown item along a flat direction until its child drops to ground level, then removes
 * it after selfDestroyTime. Touching a "Stage_Floor" trigger removes it at once. Throw must be
 * called before Start runs, because Start copies the owner index and damage into the WeaponDamage.
 */
using UnityEngine;
using System.Collections;

public class ThrowItem : MonoBehaviour
{
    [SerializeField]
    private float speed;
    [SerializeField]
    private float selfDestroyTime;
    [SerializeField]
    private GameObject child;

    [SerializeField]
    private WeaponDamage weaponDamage;

    private float damage;

    private int playerIndex;
    private Vector3 throwDir;

    private Coroutine destroyCoroutine;

    private bool destroyReserve;


    public int GetPlayerIndex()
    {
        return this.playerIndex;
    }
    // Use this for initialization
    void Start()
    {
        // A destroy time of 0 keeps WeaponDamage from scheduling its own removal, so removal is
        // handled by this class.
        this.weaponDamage.SetInfo(this.playerIndex, this.damage, 0f);
    }

    // Update is called once per frame
    void Update()
    {
        // destroyReserve makes the self-destroy coroutine start only once rather than on every
        // frame after landing. With a selfDestroyTime of 0 or less, the item simply stops and
        // stays.
        if (!destroyReserve)
        {
            if (child.transform.position.y > 0)
            {
                this.gameObject.transform.position += this.throwDir * Time.deltaTime * speed;
            }
            else
            {
                if (selfDestroyTime > 0)
                {
                    destroyReserve = true;
                    this.destroyCoroutine = this.StartCoroutine(this.SelfDestroy(selfDestroyTime));
                }
            }
        }
    }



    public void Throw(int playerIndex, Vector3 dir, float damage)
    {
        this.playerIndex = playerIndex;
        this.damage = damage;
        this.transform.rotation = Quaternion.Euler(new Vector3(0, CommonFunc.GetDegree(dir), 0));

        this.throwDir = dir;
        // Normalizing makes speed the distance per second regardless of how long dir is.
        this.throwDir.Normalize();
        this.destroyReserve = false;
    }

    void OnTriggerEnter(Collider collision)
    {
        if(collision.transform.tag == "Stage_Floor")
        {
            GameObject.Destroy(this.gameObject);
        }
    }

    protected virtual IEnumerator SelfDestroy(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);

        GameObject.Destroy(this.gameObject);
    }
}
