/*
 * Stores gold and rank point counts and shows each one through its UINumericChange display. The
 * Refresh methods add a change to the stored count and then show the new total.
 */
using UnityEngine;

public class UIGoldGem : MonoBehaviour
{
    [SerializeField]
    private UINumericChange goldText;
    [SerializeField]
    private UINumericChange rankPointText;
    [SerializeField]
    private GameObject iconGold;

    /// <summary>
    /// Both counts start at 0, so a Refresh called before any Set adds to 0, while the Set methods
    /// replace the count outright.
    /// </summary>
    private int gold;
    private int rankPoint;

    //--------------------------------------------------------------------------
    public void SetGold(int gold)
    {
        this.gold = gold;
        goldText.SetNumber(gold);
    }

    //--------------------------------------------------------------------------
    public void RefreshGold(int change)
    {
        // A negative change subtracts, and the result has no bounds.
        SetGold(gold + change);
    }

    //--------------------------------------------------------------------------
    public void SetRankPoint(int rankPoint)
    {
        this.rankPoint = rankPoint;
        rankPointText.SetNumber(rankPoint);
    }

    //--------------------------------------------------------------------------
    public void RefreshRankPoint(int change)
    {
        SetRankPoint(rankPoint + change);
    }

    //--------------------------------------------------------------------------
    public GameObject GetIconGold()
    {
        return iconGold;
    }
}
