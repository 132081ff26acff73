// The order of AIActionType is the order of actionScore and of each action list.
public enum AIActionType
{
    Stand,
    Move,
    Attack,
    RunAway,
}

// The order of AITargetStateType is the order of AICharacterPlayer.targetState.
public enum AITargetStateType
{
    RunAway,
    Warning,
    Attack,
}

// decisionList: 0 in attack range, 1 in target range, 2 low HP.
public enum AIDecisionType
{
    AttackRange,
    TargetRange,
    LowHP,
}

// stateList: 0 normal, 1 warning (low HP, or an enemy in target range for an NPC).
public enum AIStateType
{
    Normal,
    Warning,
}
