/*
 * Serializable scoring tables, edited in the inspector, that feed the two AI classes.
 */
using UnityEngine;
using System;

[Serializable]
public class AIDecisionAction
{
    public AIDecisionType type;
    public int score;
}

[Serializable]
public class AIStateAction
{
    public AIStateType type;
    public int score;
}

[Serializable]
public class AIAction
{
    public AIActionType type;
    public int defalutScore;
    /// <summary>
    /// Indexed by the integer values of AIDecisionType and AIStateType, so array order must follow
    /// enum order.
    /// </summary>
    public AIDecisionAction[] decisionList;
    public AIStateAction[] stateList;
}

[Serializable]
public class AITargetDecision
{
    public AIActionType type;
    public int score;
}

[Serializable]
public class AITargetAction
{
    public AITargetStateType type;
    /// <summary>
    /// One bonus per AIActionType, indexed by its integer value.
    /// </summary>
    public int[] scoreList;
}

[Serializable]
public class AIActionPlayer
{
    public AIActionType type;
    public int defalutScore;
    public AIStateAction[] stateList;
}
