/*
 * Idle action. Run puts the character into its stand state through Stand and always reports
 * success.
 */
using UnityEngine;

public class AIActionStand : AIActionBase
{
    //--------------------------------------------------------------------------
    public AIActionStand()
    {}

    //--------------------------------------------------------------------------
    public AIActionStand(PlayCharacter character) : base(character)
    {}

    //--------------------------------------------------------------------------            
    void Start ()
    {
    }

    //--------------------------------------------------------------------------
    public override void Update()
    {
    }

    //--------------------------------------------------------------------------
    public override bool Run()
    {
        // Unlike the attack and runaway actions, this has no state or target precondition.
        character.Stand();
        return true;
    }

    //--------------------------------------------------------------------------
    public override void Stop()
    {
    }
}
