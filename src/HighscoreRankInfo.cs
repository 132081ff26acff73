/*
 * Data for one page of a highscore ranking: the current and last page numbers and the users shown
 * on that page, in a list that starts empty.
 */
using System.Collections.Generic;

public class HighscoreRankUserInfo
{
    public string UserKey;
    public string UserName;
    public string CountryCode;
    public int Rank;
    public int Score;
}

public class HighscoreRankInfo
{
    public int pageCurrent;
    public int pageMax;
    public List<HighscoreRankUserInfo> rankUserList = new List<HighscoreRankUserInfo>();
}
