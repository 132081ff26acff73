/*
 * Flee action. When the character is standing or moving and has a target, Run takes the unit
 * direction away from the target and lets CheckWall replace it if a wall lies ahead. It then
 * starts the character's attack toward a point three units out along that direction. RaycastWall
 * supplies the wall hit and the wall's normal angle.
 */
using UnityEngine;

public class AIActionRunaway : AIActionBase
{
    bool moveEnable;

    //--------------------------------------------------------------------------
    public AIActionRunaway()
    {}

    //--------------------------------------------------------------------------
    public AIActionRunaway(PlayCharacter character) : base(character)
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
        // As with the attack action, Run only acts from stand or move and returns false otherwise.
        if(character.GetCurrentState == PlayCharacter.CharacterState.stand || 
            character.GetCurrentState == PlayCharacter.CharacterState.move)
        {
            if(target != null)
            {
                Vector3 dir       = character.transform.position - target.transform.position;
                dir.Normalize();
                dir               = CheckWall(dir);
                // The destination is measured from the character, not the target: standing at the
                // origin and fleeing a target at (0,0,4) aims at (0,0,-3) when no wall is hit.
                character.OnAttackStart(character.gameObject.transform.position + dir * 3.0f);
                return true;
            }
        }
        return false;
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

    /// <summary>
    /// The wall probe runs along the character's current facing (its Y rotation), not along
    /// moveDir, and moveDir comes back unchanged when nothing is hit. On a hit, the two headings
    /// parallel to the wall (normal plus and minus 90 degrees) are each taken relative to the
    /// facing. The smaller turn is chosen and the facing vector is rotated by it.
    /// </summary>
    Vector3 CheckWall(Vector3 moveDir)
    {
        float degree           = CommonFunc.GetDegreeAbs(character.transform.rotation.eulerAngles.y);
        Vector3 dir            = CommonFunc.GetVectorFromDegree(degree);
        float normalDegree;

        if(RaycastWall(dir, out normalDegree))
        {
            float leftAngle     = CommonFunc.GetDegreeAbs(normalDegree + 90.0f);
            float rightAngle    = CommonFunc.GetDegreeAbs(normalDegree - 90.0f);

            leftAngle           = CommonFunc.GetDegreeAbs(leftAngle - degree);
            rightAngle          = CommonFunc.GetDegreeAbs(rightAngle - degree);

            if(Mathf.Abs(leftAngle) < Mathf.Abs(rightAngle))
            {
                moveDir         = UnityEngine.Quaternion.Euler(0.0f, leftAngle, 0.0f) * CommonFunc.GetVectorFromDegree(degree);
            }
            else
            {
                moveDir         = UnityEngine.Quaternion.Euler(0.0f, rightAngle, 0.0f) * CommonFunc.GetVectorFromDegree(degree);
            }
            return moveDir;
        }
        return moveDir;
    }

    bool RaycastWall(Vector3 dir, out float normalDegree)
    {
        normalDegree = 0;
        // The ray only sees the layer named Wall and reaches 3 units, the same as the flee
        // distance; normalDegree stays 0 whenever the method returns false.
        int layer               = LayerMask.NameToLayer("Wall");
        RaycastHit hit;
        if(Physics.Raycast(character.transform.position, dir, out hit, 3.0f, 1 << layer))
        {
            normalDegree        = CommonFunc.GetDegree(hit.normal);
            return true;
        }
        return false;
    }
}
