/*
 * AI controller for one PlayCharacter. InitInfo binds the character and builds the list of
 * available actions, each one created and pointed at that same character; the virtual hooks are
 * left for subclasses to fill.
 */
using UnityEngine;
using System.Collections.Generic;

public class AICharacter : MonoBehaviour
{
    /// <summary>
    /// After InitInfo the indexes are 0 stand, 1 move, 2 attack, 3 attackMove, 4 runaway; the order
    /// of the Add calls, not the order of creation, fixes these positions.
    /// </summary>
    protected List<AIActionBase> actionRunList  = new List<AIActionBase>();

    protected PlayCharacter myCharacter;

    //--------------------------------------------------------------------------
    void Start ()
    {
    }

    //--------------------------------------------------------------------------
    void Update()
    {
    }

    //--------------------------------------------------------------------------
    public void InitInfo(PlayCharacter character)
    {
        myCharacter         = character;

        // The actions are built with the parameterless constructor, so SetCharacter is what binds
        // them. No target is set here, so the targeted actions need SetTarget before Run can
        // succeed.
        AIActionStand actionStand   = new AIActionStand();
        actionStand.SetCharacter(myCharacter);

        AIActionMove actionMove     = new AIActionMove();
        actionMove.SetCharacter(myCharacter);

        AIActionAttack actionAttack = new AIActionAttack();
        actionAttack.SetCharacter(myCharacter);

        AIActionRunaway actionRunaway = new AIActionRunaway();
        actionRunaway.SetCharacter(myCharacter);

        AIActionAttackMove actionAttackMove = new AIActionAttackMove();
        actionAttackMove.SetCharacter(myCharacter);

        // Each call to InitInfo appends another five actions to the list.
        actionRunList.Add(actionStand);
        actionRunList.Add(actionMove);
        actionRunList.Add(actionAttack);
        actionRunList.Add(actionAttackMove);
        actionRunList.Add(actionRunaway);
    }

    //--------------------------------------------------------------------------
    public virtual void SetEnable(bool flag)
    {
    }
    
    //--------------------------------------------------------------------------
    public virtual void OnAttackEnd()
    {
    }

    //--------------------------------------------------------------------------
    public virtual void OnAttackCancel()
    {
    }

    //--------------------------------------------------------------------------
    public virtual string GetDebugInfo()
    {
        return "";
    }
}
