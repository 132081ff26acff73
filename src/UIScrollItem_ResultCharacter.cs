/*
 * Shows one character's line on a game result screen: name, rank, grade with its main and sub
 * icons, gem and gold amounts, and rank points. The player's own entry is highlighted.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIScrollItem_ResultCharacter : MonoBehaviour
{
    [SerializeField]
    private Text name;
    [SerializeField]
    private Text rank;
    [SerializeField]
    private Image gradeIcon;
    [SerializeField]
    private Image gradeIconSub;
    [SerializeField]
    private Text grade;
    [SerializeField]
    private Text gemAmount;
    [SerializeField]
    private Text goldAmount;
    [SerializeField]
    private Text rankPoint;
    [SerializeField]
    private GameObject select;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void SetInfo(GameResultCharacterInfo info)
    {
        name.text = info.name;
        rank.text = info.rank.ToString();
        grade.text = info.grade.ToString();
        gemAmount.text = "" + info.gem;
        goldAmount.text = "" + info.gold;
        rankPoint.text = info.rankPoint.ToString();

        // Grades come in groups of five. For example, grade 7 gives main icon (7-1)/5 = 1 and sub
        // icon (7-1)%5 = 1. The main icon is skipped past the end of the configured array. Grade
        // must be at least 1 for the sub icon index to be valid.
        int index = (info.grade - 1) / 5;
        if (MonoBehaviourSingleton<UIConfig>.instance.gradeIcon.Length > index)
            gradeIcon.sprite = MonoBehaviourSingleton<UIConfig>.instance.gradeIcon[index];
        gradeIconSub.sprite = MonoBehaviourSingleton<UIConfig>.instance.gradeSubIcon[(info.grade - 1) % 5];

        if (info.isMe == true)
            SetSelect(true);
        else
            SetSelect(false);
    }

    // 선택중인 캐릭터
    void SetSelect(bool enable)
    {
        select.SetActive(enable);
    }
}
