/*
 * Holds one row of the in-match ranking list. UIManager.SetRank fills it with the position, name
 * and gem count.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPlayerRecord : MonoBehaviour
{

    [SerializeField]
    Text userName;
    [SerializeField]
    Text rankText;
    [SerializeField]
    Image rankIcon;

    [SerializeField]
    Text gemText;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void SetInfo(string name, int grade)
    {
        userName.text = name;
    }

    public void SetRankInfo(int rank, string name, int gemAmount)
    {
        // A rank of -1 shows "-". Ranks 1 to 3 also show the icon at UIConfig.playRankIcon[rank -
        // 1], and every other rank hides the icon.
        if(rank == -1)
        {
            rankText.gameObject.SetActive(true);
            rankText.text = "-";
        }
        else
        {
            rankText.text = rank.ToString();
        }
        rankIcon.gameObject.SetActive(false);

        if(rank > 0 && rank <= 3)
        {
            rankIcon.gameObject.SetActive(true);
            rankIcon.sprite = MonoBehaviourSingleton<UIConfig>.instance.playRankIcon[rank-1];
        }

        userName.text = name;
        gemText.text = gemAmount.ToString();
    }
}
