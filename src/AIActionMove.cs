/*
 * Wander-or-approach action. Run picks a unit direction, toward the target if one is set and
 * otherwise toward a random point near the origin, and hands it to the character's OnMove; Update
 * keeps calling CheckWall while the character wanders.
 */
using UnityEngine;

public class AIActionMove : AIActionBase
{
    bool moveEnable = false;
    Vector3 moveDir = Vector3.zero;

    //--------------------------------------------------------------------------
    public AIActionMove()
    {}

    //--------------------------------------------------------------------------
    public AIActionMove(PlayCharacter character) : base(character)
    {}

    //--------------------------------------------------------------------------
    void Start ()
    {
    }

    //--------------------------------------------------------------------------
    public override void Update()
    {
        // Wall checks apply only to untargeted movement, between Run and Stop.
        if(moveEnable && target == null)
            CheckWall();
    }

    //--------------------------------------------------------------------------
    public override bool Run()
    {
        moveEnable = true;
        if(target != null)
        {
            moveDir = target.transform.position - character.transform.position;
            moveDir.Normalize();
        }
        else
        {
            // Integer Random.Range excludes its maximum, so each coordinate runs from -6 to 5.
            // Example: with the character at (2,0,1) and the point at (5,0,-3), the offset is
            // (3,0,-4), which normalises to (0.6,0,-0.8). A point that equals the character
            // position normalises to zero.
            Vector3 randomTarget = new Vector3(UnityEngine.Random.Range(-6, 6), 0, UnityEngine.Random.Range(-6, 6));
            moveDir = randomTarget - character.transform.position;
            moveDir.Normalize();
        }
        character.OnMove(moveDir);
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

    public void CheckWall()
    {
    }
}
