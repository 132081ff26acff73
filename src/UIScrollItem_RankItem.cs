/*
 * Fills one row of a reusable ranking list from a HighscoreRankUserInfo: rank, name, score and
 * country flag. UpdateContent is the BaseCell override the scroller uses. SetRankInfo gives the
 * same display when called directly.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIScrollItem_RankItem : ReuseScroller.BaseCell<HighscoreRankUserInfo>
{
    [SerializeField]
    private Text RankText;

    [SerializeField]
    private Text UserNameText;

    [SerializeField]
    private Text ScoreText;

    [SerializeField]
    private Image CountryFlag;

    public void SetRankInfo(HighscoreRankUserInfo info)
    {
        // Rank 0 means no rank, and then both rank and score show a dash.
        if (info.Rank == 0)
        {
            RankText.text = "-";
            ScoreText.text = "-";
        }
        else
        {
            RankText.text = info.Rank.ToString();
            ScoreText.text = info.Score.ToString();
        }
        
        UserNameText.text = info.UserName;

        // Known country codes load through CountriesFlags. Any other code is used as a Resources
        // path, which leaves the sprite null if nothing is found there.
        if (CountriesFlags.countryCodes_NamesMapping.ContainsKey(info.CountryCode))
        {
            CountryFlag.sprite = CountriesFlags.LoadFlag(info.CountryCode);
        }
        else
        {
            CountryFlag.sprite = Resources.Load<Sprite>(info.CountryCode);
        }
    }

    // update cell info
    public override void UpdateContent(HighscoreRankUserInfo info)
    {
        RankText.text = info.Rank == 0 ? "-" : info.Rank.ToString();
        UserNameText.text = info.UserName;
        ScoreText.text = info.Rank == 0 ? "-" : info.Score.ToString();

        if (CountriesFlags.countryCodes_NamesMapping.ContainsKey(info.CountryCode))
        {
            CountryFlag.sprite = CountriesFlags.LoadFlag(info.CountryCode);
        }
        else
        {
            CountryFlag.sprite = Resources.Load<Sprite>(info.CountryCode);
        }
    }
}
