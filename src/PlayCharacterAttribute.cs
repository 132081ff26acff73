/*
 * Sits on a character's physics and animation object, relays its trigger contacts and OnAnim calls
 * to the owning PlayCharacter, and exposes inspector tuning values through read-only properties.
 * SetPlayCharacter must run first: until it does, every relay does nothing, and it also passes the
 * same character to the attack collider.
 */
using UnityEngine;

public class PlayCharacterAttribute : MonoBehaviour
{
    [SerializeField]
    private float force = 1000f;
    [SerializeField]
    private float stopVelocity = 4f;
    [SerializeField]
    private bool UseAttackedMotion = true;
    [SerializeField]
    private bool UseDamageMotion = true;
    [SerializeField]
    private bool TrapCollision = true;


    [SerializeField]
    private PlayCharacterAttackCollider attackCollider;

    public GameObject Weapon;

    public GameObject[] WeaponEffectTemp;

    public GameObject WeaponProjectile;
    public float[] WeaponProjectileThrowDegree;

    private PlayCharacter characterMain;

    public PlayCharacter GetCharacterMain { get { return characterMain; } }


    public bool GetAttackedMotionUse { get { return UseAttackedMotion; } }

    public bool IsTrapCollision { get { return TrapCollision; } }

    public bool IsUseDamageMotion { get { return UseDamageMotion; } }
    public float GetForce { get { return force; } }
    public float GetStopVelocity { get { return stopVelocity; } }
    

    public void SetPlayCharacter(PlayCharacter character)
    {
        // Requires attackCollider to be assigned in the inspector, because it is used here with no
        // null check.
        this.characterMain = character;

        attackCollider.SetPlayCharacter(character);
    }

    public void OnTriggerEnter(Collider collision)
    {
        // With TrapCollision off, contacts from objects on the "Trap" layer are dropped before
        // they reach the character. Contacts from other layers pass through whatever the flag is.
        if(TrapCollision == false && collision.gameObject.layer == LayerMask.NameToLayer("Trap"))
            return;

        if (this.characterMain != null)
        {
            this.characterMain.OnCollisionEvent(collision);
        }
    }

    /// <summary>
    /// Each OnAnim method forwards one call of the same name to characterMain and is ignored while
    /// no character has been set.
    /// </summary>
    public void OnAnimEnd()
    {
        if(this.characterMain != null)
        {
            this.characterMain.OnAnimEnd();
        }
    }
    
    public void OnAnimAttackComboCheckStart()
    {
        if (this.characterMain != null)
        {
            this.characterMain.OnAnimAttackComboCheckStart();
        }
    }
    
    public void OnAnimAttackComboCheckEnd()
    {
        if (this.characterMain != null)
        {
            this.characterMain.OnAnimAttackComboCheckEnd();
        }
    }
    
    public void OnAnimAttackComboEnd()
    {
        if (this.characterMain != null)
        {
            this.characterMain.OnAnimAttackComboEnd();
        }
    }

    public void OnAnimThrow()
    {
        if (this.characterMain != null)
        {
            this.characterMain.OnAnimThrow();
        }
    }
}
