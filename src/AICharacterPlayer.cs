/*
 * Drives a player-slot character with a target-based scoring AI. While the character is standing
 * or moving, each tick sorts the other live characters into strike, alert and surrounding areas,
 * picks one target by priority, scores the action types from that target's threat class and the
 * character's own HP, and starts the matching runnable action. CollectEnemyInfo fills the area
 * lists, GetFindTarget reads them, and CheckAIAction scores and starts the action; OnAttackEnd
 * reruns that decision as soon as an attack stops. Blue-team characters go through all the scoring
 * but start no actions and only update the recorded state.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class AICharacterPlayer : AICharacter
{
    /// <summary>
    /// Per-action default scores and state bonuses; element t scores AIActionType t, and its
    /// stateList is indexed by AIStateType.
    /// </summary>
    [HideInInspector] public AIActionPlayer[] actionList;
    /// <summary>
    /// Bonus tables indexed by AITargetStateType; each scoreList holds one bonus per action type.
    /// </summary>
    [HideInInspector] public AITargetAction[] targetState;

    /// <summary>
    /// Thresholds on the strength point from CollectEnemyInfo: below TargetJudgeMin an enemy is
    /// classed RunAway, above TargetJudgeMax Attack, and in between Warning.
    /// </summary>
    [HideInInspector] public float TargetJudgeMin;
    [HideInInspector] public float TargetJudgeMax;

    [HideInInspector] public float RunAwayHP;

    [HideInInspector] public bool showActionList;
    [HideInInspector] public bool[] showPosition;

    [HideInInspector] public bool showStateList;
    [HideInInspector] public bool[] showPosition2;

    private Coroutine runAI;
    private int[] actionScore = new int[4];
    private float actionWaitTime;
    private bool enable;
    private bool attackNow;
    /// <summary>
    /// The target's player index plus one; 10000 when heading for a gem with no target, and -1 when
    /// nothing is pursued.
    /// </summary>
    public int lastTargetNo;
    public int standScore;
    public int moveScore;
    public int attackScore;
    public int runawayScore;

    private List<SelectActionInfo> selectActionScore = new List<SelectActionInfo>();
    /// <summary>
    /// Enemies bucketed by flat distance, each list sorted nearest first; the areas overlap, so one
    /// enemy can sit in several lists.
    /// </summary>
    private List<EnemyCollectInfo> enemyListStrikeArea = new List<EnemyCollectInfo>();
    private List<EnemyCollectInfo> enemyListAlertArea = new List<EnemyCollectInfo>();
    private List<EnemyCollectInfo> enemyListSurroundingArea = new List<EnemyCollectInfo>();

    /// <summary>
    /// Same length as the live character list; only the slots of enemies inside the surrounding
    /// area are filled, and the rest stay null.
    /// </summary>
    public EnemyCollectInfo[] emeyInfoDebug;

    [Serializable]
    public class EnemyCollectInfo
    {
        public PlayCharacter character;
        public float distance;
        /// <summary>
        /// Higher when this character's damage outweighs the enemy's damage scaled by their HP
        /// ratio.
        /// </summary>
        public float point;
        public AITargetStateType targetState;
    }

    public string test = "===========================================";
    public string lastState = "";
    public string test2 = "===========================================";
    struct SelectActionInfo
    {
        public AIActionType type;
        public int score;
    }

    void Start()
    {
    }

    /// <summary>
    /// The current target object, read only by the debug line in Update.
    /// </summary>
    GameObject setTarget;
    void Update()
    {
        for (int i = 0; i < actionRunList.Count; ++i)
        {
            actionRunList[i].Update();
        }
        if (setTarget != null)
        {
            // The debug line ends two units past the target.
            Debug.DrawLine(myCharacter.transform.position, setTarget.transform.position + (setTarget.transform.position - myCharacter.transform.position).normalized * 2, Color.red);
        }
    }

    public override void SetEnable(bool flag)
    {
        enable = flag;
        if (enable == false)
        {
            for (int i = 0; i < actionRunList.Count; ++i)
            {
                actionRunList[i].Stop();
            }
            if (runAI != null)
            {
                StopCoroutine(runAI);
            }
        }
        else
        {
            attackNow = false;
            if (runAI != null)
            {
                StopCoroutine(runAI);
            }
            // Any older loop is stopped first so only one decision loop runs.
            runAI = StartCoroutine(StartAI());
        }
    }

    IEnumerator StartAI()
    {
        float waitAttackTime = 0.0f;
        float checkTime = TimeManager.instance.GetScaledGameTime();

        while (true)
        {
            // About sixty ticks a second, timed on the scaled game clock.
            yield return new WaitForSeconds(0.016666f);
            float delta = TimeManager.instance.GetScaledGameTime() - checkTime;
            checkTime = TimeManager.instance.GetScaledGameTime();
            if (enable == true)
            {
                waitAttackTime += delta;
                // Decisions are made only while the character stands or moves, so this loop does
                // not interrupt an attack or any other state.
                if(myCharacter.GetCurrentState != PlayCharacter.CharacterState.stand && myCharacter.GetCurrentState != PlayCharacter.CharacterState.move)
                {
                    continue;
                }

                // While the character is free, every tick makes a fresh decision, which stops and
                // restarts actions.
                CheckAIAction();
            }
        }
    }

    int CompareScore(SelectActionInfo a, SelectActionInfo b)
    {
        return b.score.CompareTo(a.score);
    }

    public override void OnAttackEnd()
    {
        myCharacter.OnAttackStop();
        // After OnAttackStop the decision runs at once instead of waiting for the next tick.
        CheckAIAction();
    }

    public override void OnAttackCancel()
    {
        OnAttackEnd();
    }

    void CheckAIAction() 
    {
        CollectEnemyInfo();
        EnemyCollectInfo findTarget = GetFindTarget();
        if (findTarget != null)
        {
            // Near game end the target character is swapped for the one GetMaxGemCharacter
            // returns, but scoring still uses the threat class of the enemy originally found.
            if (GamePlayManager.instance.IsGameEndReady)
            {
                var max = GamePlayManager.instance.GetMaxGemCharacter(myCharacter);
                if (max != null)
                {
                    findTarget.character = max;
                }
            }

            setTarget = findTarget.character.gameObject;
            lastTargetNo = findTarget.character.GetPlayerIndex + 1;

            float Hp = myCharacter.GetHP();
            for (int t = 0; t < actionList.Length; ++t)
            {
                // Score = default + target-state bonus for this action (skipped when targetState
                // has no entry for that state) + Warning state bonus when HP is at or below the
                // RunAwayHP threshold, otherwise the Normal bonus.
                actionScore[t] = actionList[t].defalutScore;

                int targetActionIndex = (int)findTarget.targetState;
                if (targetActionIndex < targetState.Length)
                {
                    actionScore[t] += targetState[targetActionIndex].scoreList[t];
                }
                if (Hp <= myCharacter.GetHP(RunAwayHP))
                {
                    actionScore[t] += actionList[t].stateList[(int)AIStateType.Warning].score;
                }
                else
                {
                    actionScore[t] += actionList[t].stateList[(int)AIStateType.Normal].score;
                }
            }

            selectActionScore.Clear();
            for (int t = 0; t < actionScore.Length; ++t)
            {
                SelectActionInfo sa;
                sa.type = (AIActionType)t;
                sa.score = actionScore[t];
                selectActionScore.Add(sa);
            }

            if (AIDebug.instance.GetTargetCharacter == myCharacter)
            {
                // The debug scores are listed before sorting, in AIActionType order.
                string debugScore = "\n*****/";
                for (int i = 0; i < selectActionScore.Count; ++i)
                {
                    debugScore += selectActionScore[i].score + "-"; 
                }
                findTarget.character.AddDebugAIInfo(debugScore + "/*****");
            }

            selectActionScore.Sort(CompareScore);
            int index = 0;
            // When the best two differ by 5 or less, one of them is picked at random.
            if (selectActionScore[0].score - selectActionScore[1].score <= 5)
            {
                index = UnityEngine.Random.Range(0, 2);
            }

            // Every action is stopped before the chosen one starts.
            for (int i = 0; i < actionRunList.Count; ++i)
            {
                actionRunList[i].Stop();
            }

            if (selectActionScore[index].type == AIActionType.Attack)
            {
                // Blue-team characters record the choice but start no action.
                if(myCharacter.GetTeamSide != PlayerID.blue)
                {
                    actionRunList[2].SetTarget(findTarget.character.gameObject);
                    attackNow = actionRunList[2].Run();
                }

                lastState = "Attack";
                attackScore = selectActionScore[index].score;
            }
            else if (selectActionScore[index].type == AIActionType.Stand)
            {
                if (myCharacter.GetTeamSide != PlayerID.blue)
                {
                    actionRunList[0].Run();
                }

                lastState = "Stand";
                standScore = selectActionScore[index].score;

            }
            else if (selectActionScore[index].type == AIActionType.Move)
            {
                if (myCharacter.GetTeamSide != PlayerID.blue)
                {
                    // Move heads for the nearest gem, or runs with no target when there is no gem.
                    var nearestGem = GamePlayManager.instance.GetNearestGem(myCharacter.transform.position);
                    if (nearestGem != null)
                    {
                        actionRunList[1].SetTarget(nearestGem);
                        actionRunList[1].Run();
                    }
                    else
                    {
                        actionRunList[1].SetTarget(null);
                        actionRunList[1].Run();
                    }
                }

                lastState = "Move";
                moveScore = selectActionScore[index].score;

            }
            else if (selectActionScore[index].type == AIActionType.RunAway)
            {
                if (myCharacter.GetTeamSide != PlayerID.blue)
                {
                    actionRunList[4].SetTarget(findTarget.character.gameObject);
                    actionRunList[4].Run();
                }

                lastState = "RunAway";
                runawayScore = selectActionScore[index].score;

            }
        }
        else
        {
            // With no target, a non-blue character walks to the nearest gem if one exists;
            // otherwise the recorded target and state are cleared.
            if (myCharacter.GetTeamSide != PlayerID.blue)
            {
                var nearestGem = GamePlayManager.instance.GetNearestGem(myCharacter.transform.position);
                if(nearestGem != null)
                {
                    actionRunList[1].SetTarget(nearestGem);
                    actionRunList[1].Run();

                    lastTargetNo = 10000;
                    lastState = "Move";
                    setTarget = null;
                }
                else
                {
                    lastTargetNo = -1;
                    lastState = "";
                    setTarget = null;
                }
            }
            else
            {
                lastTargetNo = -1;
                lastState = "";
                setTarget = null;
            }
        }
    }

    private void CollectEnemyInfo()
    {
        enemyListStrikeArea.Clear();
        enemyListAlertArea.Clear();
        enemyListSurroundingArea.Clear();

        var strikeRange = AIConfig.instance.GetStrikeArea;
        var alertRange = AIConfig.instance.GetAlertArea;
        var surrounding = AIConfig.instance.GetSurroundingArea;

        var enemies = GamePlayManager.instance.GetCharacterListLive;
        // Rebuilt on every call.
        emeyInfoDebug = new EnemyCollectInfo[enemies.Count];
        for (int i = 0; i < enemies.Count; ++i)
        {
            // The character itself is skipped, which leaves its debug slot null.
            if (enemies[i] == myCharacter)
            {
                continue;
            }
            EnemyCollectInfo eci = new EnemyCollectInfo();
            Vector3 v = enemies[i].transform.position - myCharacter.transform.position;
            // Height difference is dropped so distance is measured on the ground plane.
            v.y = 0.0f;
            eci.distance = v.magnitude;
            eci.character = enemies[i];
            // Example: own damage 10, enemy damage 8, enemy HP 50 and own HP 100 give 10 - 8 * 0.5
            // = 6; with TargetJudgeMax 5 that enemy is classed Attack.
            eci.point = myCharacter.GetDamage() - enemies[i].GetDamage() * (enemies[i].GetHP() / myCharacter.GetHP());

            string targetStr = "";
            if (eci.point < TargetJudgeMin)
            {
                eci.targetState = AITargetStateType.RunAway;
                targetStr = "runaway";
            }
            else if (eci.point > TargetJudgeMax)
            {
                eci.targetState = AITargetStateType.Attack;
                targetStr = "attack";
            }
            else
            {
                eci.targetState = AITargetStateType.Warning;
                targetStr = "warning";
            }

            // The strike area includes its boundary, while the alert and surrounding areas exclude
            // theirs.
            if (eci.distance <= strikeRange)
            {
                enemyListStrikeArea.Add(eci);
            }
            if (eci.distance < alertRange)
            {
                enemyListAlertArea.Add(eci);
            }
            if (eci.distance < surrounding)
            {
                enemyListSurroundingArea.Add(eci);
                emeyInfoDebug[i] = eci;
            }

            if (AIDebug.instance.GetTargetCharacter == myCharacter)
            {
                // Distance, point and class are written on that enemy's own debug display.
                eci.character.DebugAIInfo(string.Format("{0:f2}", eci.distance) + "/" + string.Format("{0:f2}", eci.point) + "/" + targetStr);
            }
        }

        enemyListStrikeArea.Sort(CompareDistance);
        enemyListAlertArea.Sort(CompareDistance);
        enemyListSurroundingArea.Sort(CompareDistance);
    }

    int CompareDistance(EnemyCollectInfo a, EnemyCollectInfo b)
    {
        // Ascending order, so the nearest enemy comes first.
        return a.distance.CompareTo(b.distance);
    }

    /// <summary>
    /// Priority: the nearest RunAway-class enemy in the strike area. Failing that, in the alert
    /// area the nearest Attack-class enemy, then the nearest Warning-class one, then simply the
    /// nearest. The surrounding area is searched the same way only when the alert area is empty,
    /// and the result is null when both are empty.
    /// </summary>
    EnemyCollectInfo GetFindTarget()
    {
        var strikeRange = AIConfig.instance.GetStrikeArea;
        var alertRange = AIConfig.instance.GetAlertArea;

        for (int i = 0; i < enemyListStrikeArea.Count; ++i)
        {
            if (enemyListStrikeArea[i].targetState == AITargetStateType.RunAway)
            {
                return enemyListStrikeArea[i];
            }
        }

        if (enemyListAlertArea.Count > 0)
        {
            for (int i = 0; i < enemyListAlertArea.Count; ++i)
            {
                if (enemyListAlertArea[i].targetState == AITargetStateType.Attack)
                {
                    return enemyListAlertArea[i];
                }
            }
            for (int i = 0; i < enemyListAlertArea.Count; ++i)
            {
                if (enemyListAlertArea[i].targetState == AITargetStateType.Warning)
                {
                    return enemyListAlertArea[i];
                }
            }
            // Only RunAway-class enemies are left at this point, so the nearest of them is taken.
            return enemyListAlertArea[0];
        }
        else if (enemyListSurroundingArea.Count > 0)
        {
            for (int i = 0; i < enemyListSurroundingArea.Count; ++i)
            {
                if (enemyListSurroundingArea[i].targetState == AITargetStateType.Attack)
                {
                    return enemyListSurroundingArea[i];
                }
            }
            for (int i = 0; i < enemyListSurroundingArea.Count; ++i)
            {
                if (enemyListSurroundingArea[i].targetState == AITargetStateType.Warning)
                {
                    return enemyListSurroundingArea[i];
                }
            }
            return enemyListSurroundingArea[0];
        }
        return null;
    }

    public override string GetDebugInfo()
    {
        return lastTargetNo + "/" + lastState;
    }
}
