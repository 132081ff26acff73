/*
 * Shows the user's grade as a number, a main icon for each group of five grades, a sub icon within
 * the group, and experience text with a fill gauge. GetGradeExp(g) from TableManager is used as
 * the experience at which grade g starts, and -1 marks the lack of a next grade. SetInfo draws a
 * fixed state. ShowGetExp animates a gain through FillGauge, moving through grade thresholds over
 * two seconds. It then shows UserDataManager's current grade and experience and calls finish half
 * a second later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIUserLv : MonoBehaviour
{
    [SerializeField]
    private Text expText;
    [SerializeField]
    private Image expGauge;

    [SerializeField]
    private Text gradeText;
    [SerializeField]
    private Image LevelGrade;
    [SerializeField]
    private Image LevelGradeSub;
    
    private void OnEnable()
    {
    }

    // 유저 레벨 정보 셋팅
    public void SetInfo(int grade, int exp)
    {
        // Grade 0 is shown as grade 1, which keeps the icon indexes non-negative.
        if (grade == 0)
            grade = 1;
        gradeText.text = grade.ToString();
        // Example: grade 12 gives main icon (12-1)/5 = 2 and sub icon (12-1)%5 = 1.
        int index = (grade - 1) / 5;
        if (MonoBehaviourSingleton<UIConfig>.instance.gradeIcon.Length > index)
            LevelGrade.sprite = MonoBehaviourSingleton<UIConfig>.instance.gradeIcon[index];
        LevelGradeSub.sprite = MonoBehaviourSingleton<UIConfig>.instance.gradeSubIcon[(grade - 1) % 5];

        int nextExp = Singleton<TableManager>.instance.GetGradeExp(grade + 1);
        if (nextExp == -1)
        {
            expText.text = ""+exp + "/MAX";
            expGauge.fillAmount = 1f;
        }
        else
        {
            int prevExp = Singleton<TableManager>.instance.GetGradeExp(grade);
            // Example: exp 350 with thresholds 300 and 500 shows "50/200" and a quarter-filled
            // gauge.
            int get = exp - prevExp;
            int need = nextExp - prevExp;

            expText.text = get.ToString() + "/" + need.ToString();
            expGauge.fillAmount = (float)get / need;
        }
    }

    // 레벨업 연출
    public void ShowGetExp(int prevGrade, int startExp, int addExp, System.Action finish)
    {
        gradeText.text = prevGrade.ToString();

        int index = (prevGrade - 1) / 5;
        if (MonoBehaviourSingleton<UIConfig>.instance.gradeIcon.Length > index)
            LevelGrade.sprite = MonoBehaviourSingleton<UIConfig>.instance.gradeIcon[index];
        LevelGradeSub.sprite = MonoBehaviourSingleton<UIConfig>.instance.gradeSubIcon[(prevGrade - 1) % 5];

        int nextExp = Singleton<TableManager>.instance.GetGradeExp(prevGrade + 1);
        if( nextExp == -1 )
        {
            // At the top grade the text uses the stored total from UserDataManager rather than
            // startExp or addExp, and finish runs at once.
            expText.text = "" +Immortal<UserDataManager>.instance.GetExp() + "/MAX";
            expGauge.fillAmount = 1f;
            if (finish != null)
                finish();
        }
        else
        {
            // A coroutine cannot be started on an inactive object, so the animation is skipped and
            // finish is called right away.
            if (this.gameObject.activeInHierarchy == true)
            {
                StartCoroutine(FillGauge(prevGrade, startExp, addExp, nextExp, finish));
            }
            else if (finish != null)
                finish();
        }
    }

    IEnumerator FillGauge(int prevGrade, int startExp, int addExp, int needExp, System.Action finish)
    {
        float checkTime = MonoBehaviourSingleton<TimeManager>.instance.GetScaledGameTime();
        float waitTime = 0f;
        float time = 2f;
        // add is experience per second, spreading addExp over the two seconds. With addExp 300,
        // get rises by 150 per second of scaled time.
        float add = addExp / time;
        int prevExp = Singleton<TableManager>.instance.GetGradeExp(prevGrade);
        float get = startExp - prevExp;
        int need = needExp - prevExp;
        expText.text = ((int)get).ToString() + "/" + need.ToString();
        expGauge.fillAmount = get / need;
        int index = (prevGrade - 1) / 5;

        while (true)
        {
            yield return new WaitForSeconds(0.016666f);

            float currentTime = MonoBehaviourSingleton<TimeManager>.instance.GetScaledGameTime();
            float gap = currentTime - checkTime;
            checkTime = currentTime;

            waitTime += gap;

            get += add * gap;
            expText.text = ((int)get).ToString() + "/" + need.ToString();
            expGauge.fillAmount = get / need;

            // Crossing the threshold advances one grade and restarts get at 0 for that grade.
            // Reaching the top grade ends the animation early.
            if (get >= need)
            {
                prevGrade += 1;
                gradeText.text = prevGrade.ToString();

                index = (prevGrade - 1) / 5;
                if (MonoBehaviourSingleton<UIConfig>.instance.gradeIcon.Length > index)
                    LevelGrade.sprite = MonoBehaviourSingleton<UIConfig>.instance.gradeIcon[index];
                LevelGradeSub.sprite = MonoBehaviourSingleton<UIConfig>.instance.gradeSubIcon[(prevGrade - 1) % 5];

                prevExp = Singleton<TableManager>.instance.GetGradeExp(prevGrade);
                needExp = Singleton<TableManager>.instance.GetGradeExp(prevGrade + 1);
                if (needExp == -1)
                {
                    expText.text = "" + Immortal<UserDataManager>.instance.GetExp() + "/MAX";
                    expGauge.fillAmount = 1f;

                    break;
                }
                get = 0f;
                need = needExp - prevExp;
            }

            // The loop stops after two seconds of scaled time even if get has not covered addExp,
            // because the values set below replace it.
            if (waitTime >= time)
                break;
        }
        
        // The final state comes from UserDataManager, so the display ends at the stored grade and
        // experience whatever the animated values were.
        gradeText.text = Immortal<UserDataManager>.instance.GetGrade().ToString();
        index = (Immortal<UserDataManager>.instance.GetGrade() - 1) / 5;
        if (MonoBehaviourSingleton<UIConfig>.instance.gradeIcon.Length > index)
            LevelGrade.sprite = MonoBehaviourSingleton<UIConfig>.instance.gradeIcon[index];
        LevelGradeSub.sprite = MonoBehaviourSingleton<UIConfig>.instance.gradeSubIcon[(Immortal<UserDataManager>.instance.GetGrade() - 1) % 5];

        prevExp = Singleton<TableManager>.instance.GetGradeExp(Immortal<UserDataManager>.instance.GetGrade());
        needExp = Singleton<TableManager>.instance.GetGradeExp(Immortal<UserDataManager>.instance.GetGrade() + 1);
        if (needExp == -1)
        {
            expText.text = "" + Immortal<UserDataManager>.instance.GetExp() + "/MAX";
            expGauge.fillAmount = 1f;
        }
        else
        {
            get = Immortal<UserDataManager>.instance.GetExp() - prevExp;
            need = needExp - prevExp;
            expText.text = ((int)get).ToString() + "/" + need.ToString();
            expGauge.fillAmount = get / need;
        }

        // Holds the final state for half a second before finish.
        yield return new WaitForSeconds(0.5f);
        if (finish != null)
            finish();
    }

    public GameObject GetGradeIcon()
    {
        return LevelGrade.gameObject;
    }
}
