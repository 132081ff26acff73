/*
 * Ranking list built on ReuseScroller's BaseController. SetRankInfo replaces the cell data and
 * UpdateRankInfo asks the base to refresh. The empty-item hooks forward to the previous-page and
 * next-page callbacks registered through SetPageCallback.
 */
using System.Collections.Generic;
using UnityEngine;
using ReuseScroller;

public class UIScrollView_Rank : BaseController<HighscoreRankUserInfo>
{
    protected override void Start()
    {
        base.Start();
    }

    public void InitList()
    {
    }

    private System.Action requestPrevPage;
    private System.Action requestNextPage;
    public void SetPageCallback( System.Action prev, System.Action next)
    {
        requestPrevPage = prev;
        requestNextPage = next;
    }

    public void SetRankInfo(List<HighscoreRankUserInfo> rankUserList)
    {
        base.CellData = rankUserList;
    }

    public void UpdateRankInfo()
    {
        base.UpdateData();
    }

    /// <summary>
    /// With no callback registered, these hooks do nothing.
    /// </summary>
    protected override void SetEmptyItemPrev()
    {
        if (requestPrevPage != null)
            requestPrevPage();
    }

    protected override void SetEmptyItemNext()
    {
        if (requestNextPage != null)
            requestNextPage();
    }
}
