// The main screen's pop-ups: shop, ranking board, nickname change, rate, level-up and notice.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using Xunit;

public class PopupTests : GameTest
{
    /// <summary>
    /// Both read their singletons on each use, so after Relaunch they give the new run's instances.
    /// </summary>
    static UserDataManager User => Immortal<UserDataManager>.instance;
    static UIPopupManager Popups => MonoBehaviourSingleton<UIManager>.instance.GetPopup;

    /// <summary>
    /// Reads the pop-up's own active flag, not whether it is visible through its parents.
    /// </summary>
    static bool Open(string popup) { return Program.Find("UI_Popup/" + popup).activeSelf; }

    /// <summary>
    /// Counts the lines equal to the text once trimmed: "free" counts the free marks and
    /// "cellTemplate(Clone)" the ranking rows.
    /// </summary>
    static int Count(string screen, string line) { return screen.Split('\n').Count(l => l.Trim() == line); }

    // Other players' scores, sent as the game sends them after a match; the player's own score last.
    static void FillBoard(int users, int ownScore)
    {
        // Each key is "ABCDEFGH", a two-digit number from 10 up, "US" and the name in base64. The
        // board later shows the names User0, User1 and so on, and each score of 100 + i ranks
        // above a low own score.
        for (int i = 0; i < users; i++)
            MonoBehaviourSingleton<RankDataManager>.instance.RequestSendScore("ABCDEFGH" + (10 + i) + "US" + Convert.ToBase64String(Encoding.UTF8.GetBytes("User" + i)), 100 + i);
        // Sent last, with ownScore, so the player's own row is on the board.
        MonoBehaviourSingleton<RankDataManager>.instance.RequestSendScore(User.GetFullUserKey(), ownScore);
        Engine.Run(0.1f);
    }

    [Fact]
    public void ShopListsCharactersByNumberWithTheDaysFreeOnesAndClosesToTheMainScreen()
    {
        StartGame();
        Run("press UIManager OnShop");
        string list = Show("Pop_CharacterSelect/contentsParent");
        int[] at = new[] { "Knight", "Viking", "Ninja", "Samurai", "Pirate", "Golem" }.Select(n => list.IndexOf("name: \"" + n + "\"")).ToArray();
        // Every name is found (no -1) and the positions rise in that order.
        Assert.True(at.All(i => i >= 0) && at.SequenceEqual(at.OrderBy(i => i)), list);
        // Three items are marked free.
        Assert.Equal(3, Count(list, "free"));

        string before = Show("Pop_CharacterSelect/freeRemainTime");
        Run("wait 2");
        string after = Show("Pop_CharacterSelect/freeRemainTime");
        // Two seconds later the remaining-time text sorts lower by ordinal comparison, as
        // "00:10:05" does against "00:10:07".
        Assert.True(string.CompareOrdinal(after, before) < 0, before + " then " + after);

        Run("press Pop_CharacterSelect OnClosePopup");
        Assert.False(Open("Pop_CharacterSelect"));
        // The main screen is back with its shop button.
        Assert.Contains("buttonShop", Show("UIManager/UI_Main"));
    }

    [Fact]
    public void BuyingNeedsTheGoldPriceAndKeepsTheCharacter()
    {
        StartGame();
        Run("press UIManager OnShop");
        // The first selectable character is selected on opening: a free one the new player does not own.
        int no = Enumerable.Range(1, 6).First(n => User.GetFreeCharacterInfo(n) != null);
        int price = Singleton<TableManager>.instance.GetCharacterInfo(no).Price;
        // With no gold, the price sits on the disabled buy button.
        Assert.Contains("buttonBuyDisableText: \"" + price + "\"", Show("Pop_CharacterSelect/buttonBuyDisable"));
        Run("press Pop_CharacterSelect OnBuy");
        // Buying without gold adds no character and spends nothing.
        Assert.Null(User.GetCharacterInfo(no));
        Assert.Equal(0, User.GetGold());

        // Gold as a match's reward gives it: saved, and counted on the screen.
        User.AddGold(price);
        // RefreshGold updates the shown amount as a reward would.
        MonoBehaviourSingleton<UIManager>.instance.GetGoldGem.RefreshGold(price);
        // Closed and opened again, so the pop-up reads the new gold and shows the enabled buy
        // button.
        Run("press Pop_CharacterSelect OnClosePopup");
        Run("press UIManager OnShop");
        Assert.Contains("buttonBuyText: \"" + price + "\"", Show("Pop_CharacterSelect/buttonBuy"));
        Run("press Pop_CharacterSelect OnBuy");
        Run("wait 1");
        Assert.Equal(0, User.GetGold());
        Assert.Contains("goldText: \"0\"", Show("UIManager/UI_GoldGem"));

        Relaunch();
        // The bought character survives a relaunch from the save.
        Assert.NotNull(User.GetCharacterInfo(no));
    }

    [Fact]
    public void RankingShowsOwnRowAndPagesAtTheListsEndOrANoticeOffline()
    {
        StartServer();
        StartGame();
        // 25 other scores from 100 to 124, and the player's own 5 below them all.
        FillBoard(25, 5);
        Run("press UIManager OnShowRank");
        Run("wait 0.5");
        // 25 higher scores put the player 26th.
        Assert.Contains("RankText: \"26\"", Show("Pop_Rank/myRankInfo"));
        Assert.Contains("UserNameText: \"" + User.GetNickName() + "\"", Show("Pop_Rank/myRankInfo"));
        string rows = Show("Pop_Rank/scrollViewRank");
        // A page is 10 rows, and the top score, 124 from User24, is on the first.
        Assert.Equal(10, Count(rows, "cellTemplate(Clone)"));
        Assert.Contains("UserNameText: \"User24\"", rows);

        // Scrolling to 0, the list's end, fetches the next page: 20 rows, ranks 11 onward
        // included.
        Run("scroll Pop_Rank/scrollViewRank 0");
        Run("wait 0.5");
        rows = Show("Pop_Rank/scrollViewRank");
        Assert.Equal(20, Count(rows, "cellTemplate(Clone)"));
        Assert.Contains("RankText: \"11\"", rows);

        Run("press Pop_Rank OnClosePopup");
        // With the network off the ranking does not open; a notice with only an OK button shows
        // instead, and OK closes it together with the background.
        Run("network off");
        Run("press UIManager OnShowRank");
        Assert.False(Open("Pop_Rank"));
        Assert.Contains("OKOnly", Show("UI_Popup/Pop_Notice"));
        Run("press Pop_Notice OnOK");
        Assert.False(Open("Pop_Notice"));
        Assert.False(Open("PopupBG"));
    }

    [Fact]
    public void RankingIsFetchedAgainOnlyAfter20Seconds()
    {
        StartServer();
        StartGame();
        FillBoard(3, 5);
        Run("press UIManager OnShowRank");
        Run("press Pop_Rank OnClosePopup");
        // A higher score is sent after the first fetch.
        MonoBehaviourSingleton<RankDataManager>.instance.RequestSendScore("ABCDEFGH99US" + Convert.ToBase64String(Encoding.UTF8.GetBytes("Top")), 1000);
        // 15 s on, the board opens without fetching, so the kept list lacks the new score.
        Run("wait 15");
        Run("press UIManager OnShowRank");
        string rows = Show("Pop_Rank/scrollViewRank");
        Assert.Contains("\"User2\"", rows);
        Assert.DoesNotContain("\"Top\"", rows);
        Run("press Pop_Rank OnClosePopup");
        // 21 s after the first fetch, past 20, the board is fetched again and Top shows.
        Run("wait 6");
        Run("press UIManager OnShowRank");
        Run("wait 0.5");
        Assert.Contains("\"Top\"", Show("Pop_Rank/scrollViewRank"));
    }

    [Fact]
    public void RankingStopsAtTheMaxPage()
    {
        StartServer();
        StartGame();
        // 36 scores in all make four pages of 10.
        FillBoard(35, 5);
        // With the cap at 2 pages, three scrolls to the end still leave 20 rows.
        MonoBehaviourSingleton<RankDataManager>.instance.RankingMaxPage = 2;
        Run("press UIManager OnShowRank");
        for (int i = 0; i < 3; i++)
        {
            Run("scroll Pop_Rank/scrollViewRank 0");
            Run("wait 0.5");
        }
        Assert.Equal(20, Count(Show("Pop_Rank/scrollViewRank"), "cellTemplate(Clone)"));
    }

    [Fact]
    public void NicknameChangesOnceDroppingForbiddenCharacters()
    {
        StartServer();
        StartGame();
        // Only the player's own score is sent, so the player's row exists on the board.
        FillBoard(0, 5);
        string old = User.GetNickName();
        Run("press UIManager OpenChangeNickName");
        // An empty name is refused.
        Run("type Pop_ChangeNickName/inputNickName");
        Run("press Pop_ChangeNickName OnOK");
        // 15 letters are refused too; the pop-up stays open and the old name stays.
        Run("type Pop_ChangeNickName/inputNickName abcdefghijklmno");
        Run("press Pop_ChangeNickName OnOK");
        Assert.True(Open("Pop_ChangeNickName"));
        Assert.Equal(old, User.GetNickName());

        // The '!' is dropped as it is typed, so the field holds "ab".
        Assert.Contains("\"ab\"", Run("type Pop_ChangeNickName/inputNickName a!b"));
        Run("press Pop_ChangeNickName OnOK");
        Run("wait 0.5");
        // After OK and 0.5 s the pop-up closes, and the name shows on the main screen and on the
        // board.
        Assert.False(Open("Pop_ChangeNickName"));
        Assert.Contains("NickNameText: \"ab\"", Show("UIManager/UI_Main"));
        Run("press UIManager OnShowRank");
        Run("wait 0.5");
        Assert.Contains("UserNameText: \"ab\"", Show("Pop_Rank/scrollViewRank"));
        Run("press Pop_Rank OnClosePopup");

        Run("press UIManager OpenChangeNickName");
        // A second change is refused, also after a relaunch, so the use of the one change is
        // saved.
        Assert.False(Open("Pop_ChangeNickName"));
        Relaunch();
        Run("press UIManager OpenChangeNickName");
        Assert.False(Open("Pop_ChangeNickName"));
        Assert.Equal("ab", User.GetNickName());
    }

    [Fact]
    public void AFailedRenameBringsTheOldNameBack()
    {
        StartServer();
        StartGame();
        string old = User.GetNickName();
        // Stopped after the start, so the rename request fails.
        StopServer();
        Run("press UIManager OpenChangeNickName");
        Run("type Pop_ChangeNickName/inputNickName Newbie");
        Run("press Pop_ChangeNickName OnOK");
        Run("wait 0.5");
        Assert.Equal(old, User.GetNickName());
        Assert.Contains("NickNameText: \"" + old + "\"", Show("UIManager/UI_Main"));
        Run("press UIManager OpenChangeNickName");
        // A failed rename does not use up the one change: the pop-up opens again.
        Assert.True(Open("Pop_ChangeNickName"));
    }

    [Fact]
    public void RateOpensTheStoreAndIsNotAskedAgain()
    {
        StartGame();
        for (int i = 0; i < 3; i++)
            User.UpdateBattleCount();
        GameManager game = MonoBehaviourSingleton<GameManager>.instance;
        game.SetVictory();
        game.GameEnd();
        Assert.True(Open("Popup_Rate"));

        TextWriter console = Console.Out;
        var printed = new StringWriter();
        Console.SetOut(printed);
        try
        {
            // OnReview writes the store link to the console; the finally block restores the
            // console even if the press throws.
            Run("press Popup_Rate OnReview");
        }
        finally
        {
            Console.SetOut(console);
        }
        // The link carries the app's own identifier.
        Assert.Contains("https://play.google.com/store/apps/details?id=" + Application.identifier, printed.ToString());
        Assert.False(Open("Popup_Rate"));

        Relaunch();
        game = MonoBehaviourSingleton<GameManager>.instance;
        game.SetVictory();
        game.GameEnd();
        // After a relaunch a won match no longer opens the rate pop-up: the answer is saved.
        Assert.False(Open("Popup_Rate"));
    }

    [Fact]
    public void LevelUpAndNoticeCloseAndCallBack()
    {
        StartGame();
        bool closed = false;
        Popups.OpenPopup_Rate();
        // The callback sets closed once the level-up pop-up is closed.
        Popups.OpenPopup_LevelUp(7, () => closed = true);
        Assert.Contains("gradeText: \"7\"", Show("UI_Popup/Pop_LevelUp"));

        var answers = new List<int>();
        // answers receives 1 for OK and 0 for Cancel; 430 is passed as it stands.
        Popups.OpenPopup_Notice(UIPopupOKStype.OKCancel, 430, answers.Add);
        // An OKCancel notice lacks the OKOnly mark.
        Assert.DoesNotContain("OKOnly", Show("UI_Popup/Pop_Notice"));
        Run("press Pop_Notice OnOK");
        // Three were stacked: the background goes back under the new top one, over the first.
        string popups = Show("UI_Popup");
        Assert.True(popups.IndexOf("Popup_Rate") < popups.IndexOf("PopupBG") && popups.IndexOf("PopupBG") < popups.IndexOf("Pop_LevelUp"), popups);
        // Closing the level-up runs its callback.
        Run("press Pop_LevelUp OnClose");
        Assert.True(closed);
        Assert.False(Open("Pop_LevelUp"));
        Run("press Popup_Rate OnClosePopup");

        Popups.OpenPopup_Notice(UIPopupOKStype.OKCancel, 430, answers.Add);
        Run("press Pop_Notice OnCancel");
        Assert.Equal(new[] { 1, 0 }, answers);
        Assert.False(Open("Pop_Notice"));
        // With nothing stacked below, Cancel closes the notice and the background.
        Assert.False(Open("PopupBG"));

        // The level bar hidden, as a new match hides it: the level-up display is not waited for.
        bool shown = false;
        MonoBehaviourSingleton<UIManager>.instance.ShowLvExp(false);
        MonoBehaviourSingleton<UIManager>.instance.GetLvExp.ShowGetExp(1, 0, 150, () => shown = true);
        // shown is set without any engine time passing: ShowGetExp calls back at once while the
        // bar is hidden.
        Assert.True(shown);
    }
}
