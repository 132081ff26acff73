/*
 * Runs a timed, score-based decision loop for a computer-controlled character. At random intervals
 * it finds the nearest other character, scores each action type from inspector-set tables, and
 * starts one of the runnable actions in actionRunList. SetEnable starts or stops the loop
 * coroutine, Update ticks the runnable actions each frame, and OnAttackEnd re-arms the loop after
 * an attack. The loop and the attack callbacks share attackNow, enemy and actionWaitTime, and no
 * new decision is made while an attack is running.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class AICharacterNPC : AICharacter
{
    public string test = "===========================================";
    /// <summary>
    /// Scoring tables, one per action type: element t scores AIActionType t, and its decisionList
    /// and stateList are indexed by the integer values of AIDecisionType and AIStateType.
    /// </summary>
    [HideInInspector] public AIAction[] actionList;
    [HideInInspector] public float AttackRange;
    /// <summary>
    /// Grows by TargetRangeWarning the first time an enemy is inside it and shrinks back when the
    /// AI is re-enabled, so a target must move further away to leave warning than it had to come to
    /// enter it.
    /// </summary>
    [HideInInspector] public float TargetRange;
    [HideInInspector] public float RunAwayHP;
    [HideInInspector] public float DecisionTimeMin;
    [HideInInspector] public float DecisionTimeMax;
    [HideInInspector] public float TargetRangeWarning;

    [HideInInspector] public bool showActionList;
    [HideInInspector] public bool[] showPosition;

    private Coroutine runAI;
    /// <summary>
    /// Rebuilt on each decision; slot t belongs to AIActionType t.
    /// </summary>
    private int[] actionScore = new int[4];
    /// <summary>
    /// Seconds to wait before the next decision, redrawn between DecisionTimeMin and
    /// DecisionTimeMax after each one; OnAttackEnd sets it to zero to force a quick re-decision.
    /// </summary>
    private float actionWaitTime;
    private bool enable;
    /// <summary>
    /// True while TargetRange holds the added TargetRangeWarning, so the widening is applied once
    /// and undone once.
    /// </summary>
    private bool changeRangeWarning;
    /// <summary>
    /// Set from the attack action's Run result; while true the decision timer stops until
    /// OnAttackEnd.
    /// </summary>
    private bool attackNow;
    private PlayCharacter enemy;

    public string lastState = "";

    /// <summary>
    /// Each of these keeps the score its action had the last time it was chosen, not its current
    /// score.
    /// </summary>
    public int standScore;
    public int moveScore;
    public int attackScore;
    public int runawayScore;

    private List<SelectActionInfo> selectActionScore = new List<SelectActionInfo>();
    public string test2 = "===========================================";
    struct SelectActionInfo
    {
        public AIActionType type;
        public int score;
    }

    void Start()
    {
    }

    void Update()
    {
        // Every runnable action is ticked each frame, not only the one last chosen.
        for (int i = 0; i < actionRunList.Count; ++i)
        {
            actionRunList[i].Update();
        }
        if (enemy != null)
        {
            // The debug line ends two units past the enemy, along the direction from this
            // character.
            Debug.DrawLine(myCharacter.transform.position, enemy.transform.position + (enemy.transform.position - myCharacter.transform.position).normalized * 2, Color.red);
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
            // Undoes a widening left from the previous run so TargetRange starts again from its
            // base value.
            if (changeRangeWarning == true)
            {
                TargetRange -= TargetRangeWarning;
            }
            changeRangeWarning = false;
            attackNow = false;
            // Any older loop is stopped first so only one decision loop runs.
            if (runAI != null)
            {
                StopCoroutine(runAI);
            }
            runAI = StartCoroutine(StartAI());
        }
    }

    IEnumerator StartAI()
    {
        float waitAttackTime = 0.0f;
        float checkTime = TimeManager.instance.GetScaledGameTime();
        actionWaitTime = UnityEngine.Random.Range(DecisionTimeMin, DecisionTimeMax);

        while (true)
        {
            // Ticks about sixty times a second, but elapsed time is read from the scaled game
            // clock, so time scaling slows or speeds up decisions.
            yield return new WaitForSeconds(0.016666f);
            float delta = TimeManager.instance.GetScaledGameTime() - checkTime;
            checkTime = TimeManager.instance.GetScaledGameTime();
            if (enable == true)
            {
                if (attackNow == false)
                {
                    waitAttackTime += delta;
                    if (waitAttackTime >= actionWaitTime)
                    {
                        // The overshoot carries into the next wait: with a 1.2 s wait and 1.25 s
                        // accumulated, 0.05 s is kept.
                        waitAttackTime = waitAttackTime - actionWaitTime;
                        actionWaitTime = UnityEngine.Random.Range(DecisionTimeMin, DecisionTimeMax);

                        // Picks the nearest other character within 1000 units; with none, no
                        // action starts and only the debug text is updated.
                        enemy = GamePlayManager.instance.GetNearestCharacterOnly(myCharacter, 1000.0f);
                        if (enemy != null)
                        {
                            Vector3 v = enemy.transform.position - myCharacter.transform.position;
                            // Height difference is dropped so distance is measured on the ground
                            // plane.
                            v.y = 0.0f;
                            float dis = v.magnitude;
                            float Hp = myCharacter.GetHP();
                            for (int t = 0; t < actionList.Length; ++t)
                            {
                                // Score = default + AttackRange bonus when within AttackRange +
                                // TargetRange bonus and Warning state bonus when within
                                // TargetRange (Normal state bonus otherwise) + LowHP bonus when HP
                                // is at or below the RunAwayHP threshold.
                                actionScore[t] = actionList[t].defalutScore;
                                if (dis <= AttackRange)
                                {
                                    actionScore[t] += actionList[t].decisionList[(int)AIDecisionType.AttackRange].score;
                                }
                                if (dis <= TargetRange)
                                {
                                    actionScore[t] += actionList[t].decisionList[(int)AIDecisionType.TargetRange].score;
                                    actionScore[t] += actionList[t].stateList[(int)AIStateType.Warning].score;
                                    // The range is widened during the first action's pass; later
                                    // actions in the same pass still qualify, because dis was
                                    // already within the smaller range.
                                    if (changeRangeWarning == false)
                                    {
                                        changeRangeWarning = true;
                                        TargetRange += TargetRangeWarning;
                                    }
                                }
                                else
                                {
                                    actionScore[t] += actionList[t].stateList[(int)AIStateType.Normal].score;
                                }
                                if (Hp <= myCharacter.GetHP(RunAwayHP))
                                {
                                    actionScore[t] += actionList[t].decisionList[(int)AIDecisionType.LowHP].score;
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
                            // Sorted highest score first.
                            selectActionScore.Sort(CompareScore);
                            int index = 0;
                            // When the best two differ by 5 or less, either is chosen with even
                            // chance: scores 30 and 27 give a coin flip, while 30 and 24 always
                            // pick the first.
                            if (selectActionScore[0].score - selectActionScore[1].score <= 5)
                            {
                                index = UnityEngine.Random.Range(0, 2);
                            }

                            // Every action is stopped before the chosen one starts, so only one
                            // runs.
                            for (int i = 0; i < actionRunList.Count; ++i)
                            {
                                actionRunList[i].Stop();
                            }
                            if (selectActionScore[index].type == AIActionType.Attack)
                            {
                                // Strict comparison: at exactly AttackRange the scoring counted
                                // the enemy as in range, but the approach action in slot 3 runs
                                // instead of the attack in slot 2.
                                if (dis < AttackRange)
                                {
                                    actionRunList[2].SetTarget(enemy.gameObject);
                                    // If Run reports that the attack started, the decision timer
                                    // pauses until OnAttackEnd.
                                    attackNow = actionRunList[2].Run();
                                    lastState = "Attack"; ;
                                }
                                else
                                {
                                    actionRunList[3].SetTarget(enemy.gameObject);
                                    actionRunList[3].Run();
                                    lastState = "AttackMove";
                                }
                                attackScore = selectActionScore[index].score;
                            }
                            else if (selectActionScore[index].type == AIActionType.Stand)
                            {
                                actionRunList[0].SetTarget(null);
                                actionRunList[0].Run();
                                lastState = "Stand";
                                standScore = selectActionScore[index].score;
                            }
                            else if (selectActionScore[index].type == AIActionType.Move)
                            {
                                actionRunList[1].SetTarget(null);
                                actionRunList[1].Run();
                                lastState = "Move";
                                moveScore = selectActionScore[index].score;
                            }
                            else if (selectActionScore[index].type == AIActionType.RunAway)
                            {
                                actionRunList[4].SetTarget(enemy.gameObject);
                                actionRunList[4].Run();
                                lastState = "RunAway";
                                runawayScore = selectActionScore[index].score;
                            }
                            // The debug text goes on the enemy's display: the distance with two
                            // decimals, the four stored scores, then the chosen state.
                            if (AIDebug.instance.GetTargetCharacter == myCharacter)
                            {
                                enemy.DebugAIInfo(string.Format("{0:f2}", dis) + "/" + standScore + "-" + moveScore + "-" + attackScore + "-" + runawayScore + "/" + lastState);
                            }
                        }
                        else
                        {
                            if (AIDebug.instance.GetTargetCharacter == myCharacter)
                            {
                                myCharacter.DebugAIInfo("none");
                            }
                        }
                    }
                }
            }
        }
    }

    int CompareScore(SelectActionInfo a, SelectActionInfo b)
    {
        // Reversed comparison, so sorting gives descending scores.
        return b.score.CompareTo(a.score);
    }

    public override void OnAttackEnd()
    {
        if (enemy != null)
        {
            Vector3 v = enemy.transform.position - myCharacter.transform.position;
            v.y = 0.0f;
            // With the enemy still in reach, a zero wait makes the next loop tick decide at once,
            // so the character can attack again without the usual delay.
            if (v.magnitude <= AttackRange)
            {
                actionWaitTime = 0.0f;
            }
            attackNow = false;
            myCharacter.OnAttackStop();
        }
        // The enemy reference is cleared either way; the next decision looks it up again.
        enemy = null;
    }

    public override void OnAttackCancel()
    {
        Debug.Log("Attack Cancel");
        // A cancelled attack is handled the same as a finished one.
        OnAttackEnd();
    }

    public override string GetDebugInfo()
    {
        return standScore + "/" + moveScore + "/" + attackScore + "/" + runawayScore + "/" + lastState;
    }
}
