/*
 * Chase action. Run turns the character toward its target by passing a unit direction to OnMove
 * and switches on per-frame movement, which Stop switches off again.
 */
using UnityEngine;

public class AIActionAttackMove : AIActionBase
{
    bool moveEnable = false;

    //--------------------------------------------------------------------------
    public AIActionAttackMove()
    {}

    //--------------------------------------------------------------------------
    public AIActionAttackMove(PlayCharacter character) : base(character)
    {}

    //--------------------------------------------------------------------------
    void Start ()
    {
    }

    //--------------------------------------------------------------------------
    public override void Update()
    {
        // Move is called every frame from the moment Run sets the flag until Stop clears it.
        if(moveEnable)
            Move();
    }

    //--------------------------------------------------------------------------
    public override bool Run()
    {
        moveEnable = true;
        // With no target, Run still sets the flag and still returns true, but it makes no OnMove
        // call.
        if (target != null)
        {
            Vector3 dir = target.transform.position - character.transform.position;
            dir.Normalize();
            character.OnMove(dir);
        }
        return true;
    }

    //--------------------------------------------------------------------------
    public override void Stop()
    {
        moveEnable  = false;
    }

    //--------------------------------------------------------------------------
    void Move()
    {
    }
}
