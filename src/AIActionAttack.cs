/*
 * Attack action for an AI-controlled PlayCharacter. When the character is standing or moving and
 * has a target, Run starts an attack aimed past that target and reports success; in every other
 * case it returns false and does nothing.
 */
using UnityEngine;

public class AIActionAttack : AIActionBase
{
    //--------------------------------------------------------------------------
    public AIActionAttack()
    {}

    //--------------------------------------------------------------------------
    public AIActionAttack(PlayCharacter character) : base(character)
    {}

    //--------------------------------------------------------------------------            
    void Start ()
    {
    }

    //--------------------------------------------------------------------------            
    void Update () 
    {
    }

    //--------------------------------------------------------------------------            
    public override bool Run()
    {
        if(character.GetCurrentState == PlayCharacter.CharacterState.stand || 
            character.GetCurrentState == PlayCharacter.CharacterState.move)
        {
            if(target != null)
            {
                Vector3 dir     = target.transform.position - character.transform.position;
                // The aim point is the target position plus the whole self-to-target offset, so it
                // lies twice as far from the character as the target does: self at (0,0,0) and
                // target at (4,0,2) give (8,0,4).
                character.OnAttackStart(target.gameObject.transform.position + dir * 1.0f);
                return true;
            }
        }
        return false;
    }

    //--------------------------------------------------------------------------            
	public override void Stop()
	{
	}
}
