/*
 * Runs a thrown or placed weapon object. Throw sets the owner, damage and facing, passes owner and
 * damage to the WeaponDamage, spawns a child copy of the optional WeaponEffect, and schedules
 * self-destruction. Update then moves the object each frame, and trigger contacts are relayed to
 * the spawned effect. SelfDestroy also plays the destroy effect at the object's last position.
 */
using UnityEngine;
using System.Collections;

public class WeaponThrow : MonoBehaviour
{
    [SerializeField]
    private WeaponThrowType throwType;

    [SerializeField]
    private float speed;
    [SerializeField]
    private float selfDestroyTime;
    [SerializeField]
    private GameObject destroyEffect;

    [SerializeField]
    private WeaponDamage weaponDamage;
    [SerializeField]
    private WeaponEffect weaponEffect;

    [SerializeField]
    private GameObject child;

    public int GetPlayerIndex { get { return playerIndex; } }

    private int playerIndex;
    private Vector3 throwDir;
    private bool throwFinish;

    private Coroutine destroyCoroutine;

    private float damage;

    public float GetDamage { get { return this.damage; } }

    private WeaponEffect weaponEffectIns;

    void Start ()
    {
	}
	
	// Update is called once per frame
	void Update () {

        // throw_up travels only until the child reaches ground level and then stays put. Every
        // other type, lay_bottom included, keeps moving along throwDir at speed every frame.
        if (this.throwType == WeaponThrowType.throw_up)
        {
            if(this.throwFinish == false)
            {
                if (child.transform.position.y > 0)
                {
                    this.gameObject.transform.position += this.throwDir * Time.deltaTime * speed;
                }
                else
                {
                    // throwFinish latches, so movement does not resume if the child later rises
                    // above 0.
                    this.throwFinish = true;
                }
            }
        }
        else
        {
            this.gameObject.transform.position += this.throwDir * Time.deltaTime * speed;
        }
    }



    //무기 던지기
    public void Throw(int playerIndex, Vector3 dir, float damage)
    {
        this.playerIndex = playerIndex;
        this.damage = damage;
        this.transform.rotation = Quaternion.Euler(new Vector3(0, CommonFunc.GetDegree(dir), 0));

        this.throwDir = dir;
        this.throwDir.Normalize();

        this.throwFinish = false;

        if(this.weaponDamage != null)
        {
            // No destroy time is passed, so the object's lifetime comes from selfDestroyTime
            // rather than from WeaponDamage.
            this.weaponDamage.SetInfo(playerIndex, damage);
        }

        if (this.weaponEffect != null)
        {
            // A copy is spawned and given this object's player index, which lets the effect tell
            // the thrower apart from the characters it touches.
            GameObject effectTemp = GameObject.Instantiate(this.weaponEffect.gameObject);
            effectTemp.transform.parent = this.transform;
            effectTemp.transform.localPosition = Vector3.zero;
            effectTemp.transform.localRotation = Quaternion.Euler(Vector3.zero);
            effectTemp.SetActive(true);
            this.weaponEffectIns = effectTemp.GetComponent<WeaponEffect>();
            this.weaponEffectIns.SetInfo(this.playerIndex);
        }


        if (this.throwType == WeaponThrowType.throw_up)
        {
            if (selfDestroyTime > 0)
            {
                this.destroyCoroutine = this.StartCoroutine(this.SelfDestroy(selfDestroyTime));
            }
        }
        else if (this.throwType == WeaponThrowType.throw_front)
        {
            if (selfDestroyTime > 0)
            {
                this.destroyCoroutine = this.StartCoroutine(this.SelfDestroy(selfDestroyTime));
            }
        }
        else if(this.throwType == WeaponThrowType.lay_bottom)
        {
            // lay_bottom objects are dropped to ground level before their lifetime timer starts.
            Vector3 pos = this.transform.position;
            pos.y = 0;
            this.transform.position = pos;
            if (selfDestroyTime > 0)
            {
                this.destroyCoroutine = this.StartCoroutine(this.SelfDestroy(selfDestroyTime));
            }
        }
    }

    protected virtual IEnumerator SelfDestroy(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);

        // Destroy takes effect at the end of the frame, so the steps below still run and can read
        // this object's position.
        GameObject.Destroy(this.gameObject);


        if (destroyEffect != null)
        {
            // The effect is fetched from EffectManager by the prefab's effect type rather than by
            // instantiating the prefab.
            GameObject effect = MonoBehaviourSingleton<EffectManager>.instance.GetEffect(destroyEffect.GetComponent<Effect>().GetEffectType());
            effect.transform.position = this.transform.position;
            effect.GetComponent<Effect>().StartPlay(true);
        }
    }

    void OnTriggerEnter(Collider collision)
    {
        // Contacts are forwarded only after Throw has spawned an effect; before that they are
        // ignored.
        if(weaponEffectIns != null)
        {
            weaponEffectIns.OnTriggerEnter(collision);
        }
    }

}
