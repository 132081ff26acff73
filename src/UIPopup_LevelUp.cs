/*
 * Shows the new grade and its icons in the level-up popup, and runs the given callback after the
 * popup closes.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPopup_LevelUp : UIPopup
{
    [SerializeField]
    Text gradeText;

    [SerializeField]
    Image LevelGrade;
    [SerializeField]
    Image LevelGradeSub;

    System.Action closed;
    public void SetInfo(int grade, System.Action closePopup)
    {
        gradeText.text = grade.ToString();

        // Grades come in groups of five. For example, grade 7 gives step (7 - 1) / 5 = 1 and sub
        // icon (7 - 1) % 5 = 1. The main icon changes only when the step is inside gradeIcon.
        int step = ((grade - 1) / 5);

        if (MonoBehaviourSingleton<UIConfig>.instance.gradeIcon.Length > step)
        {
            LevelGrade.sprite = MonoBehaviourSingleton<UIConfig>.instance.gradeIcon[step];
        }
        LevelGradeSub.sprite = MonoBehaviourSingleton<UIConfig>.instance.gradeSubIcon[(grade - 1) % 5];

        closed = closePopup;
    }

    public void OnClose()
    {
        OnClosePopup();

        if (closed != null)
            closed();
    }
}
