// A match from the start button to the result pop-up, played through the game's own code; and the rules it rests on.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Every test builds the game anew with StartGame, since the base constructor leaves an empty
/// engine and save folder. Most then use StartMatch and Still, so that only the test's own calls
/// move characters. Time passes only through Engine.Run, RunUntil and Step.
/// </summary>
public class MatchTests : GameTest
{
    /// <summary>
    /// Fetched from the singleton on each use rather than kept, so it follows the instance of the
    /// scene now running.
    /// </summary>
    static GamePlayManager Play { get { return MonoBehaviourSingleton<GamePlayManager>.instance; } }
    static PlayCharacter Me { get { return Play.GetMyCharacter; } }
    // By player index: 0 mine, 1-5 the rivals, 6-7 the NPCs.
    static PlayCharacter Player(int n) { return Play.GetPlayCharacter(n); }
    /// <summary>
    /// The countdown and end messages are read from this label; an empty text is the state after
    /// the countdown, as the countdown test expects.
    /// </summary>
    static string Alarm { get { return Get<Text>("UI_Play/txtAlarm").text; } }

    // Start button, the character the pop-up offers, and the countdown up to play.
    static void StartMatch()
    {
        Run("press UIManager OnGameStart");
        // Kept apart from the start button so a test can choose another character in between, as
        // the throwing test does with ShopItem.
        Pick();
    }

    static void Pick()
    {
        // OnSelect on the pop-up confirms whichever item is selected at that moment, the default
        // one unless a test chose otherwise.
        Run("press Pop_CharacterSelect OnSelect");
        // Up to 15 s of game time covers the arrival messages and the Ready, 3, 2, 1 countdown.
        // The result of RunUntil is not checked, so a match that never reaches play shows up only
        // in later asserts.
        Engine.RunUntil(() => Play.GetCurrentState == GamePlayState.play, 15f);
    }

    // Every AI stopped, so that a test alone moves the characters.
    static void Still()
    {
        // Covers the player's own character and the NPCs as well as the rivals; only those in the
        // live list at this moment are reached.
        foreach (PlayCharacter c in Play.GetCharacterListLive)
            c.gameObject.GetComponentInChildren<AICharacter>().SetEnable(false);
    }

    // The screen's lines under an object, trimmed and joined by "|", from a line on (a record or result row).
    static string Lines(string path, string first = null, int count = 99)
    {
        // Each line of the object's dump is trimmed before matching, so indentation never matters.
        string[] lines = Show(path).Split('\n').Select(l => l.Trim()).ToArray();
        // When first is not found, IndexOf gives -1 and Skip(-1) skips nothing, so the whole dump
        // is returned. With first set to a row's userName line and count 4, the result joins that
        // row's name, rank, icon and gem lines, as "userName: \"A\"|rankText:
        // \"1\"|rankIcon|gemText: \"4\"".
        return string.Join("|", lines.Skip(first == null ? 0 : Array.IndexOf(lines, first)).Take(count));
    }

    // The shown select pop-up's item of that character.
    static UIScrollItem_Character ShopItem(int characterNo)
    {
        // Only active objects count, so a hidden pop-up's items are ignored; Single throws if no
        // shown item, or more than one, has that number.
        return Engine.Objects.Where(o => o.activeInHierarchy).SelectMany(o => o.GetComponents<UIScrollItem_Character>()).Single(i => i.GetCharacterNo() == characterNo);
    }

    /// <summary>
    /// Builds a gem the way the game drops one: from the play manager's DropItem prefab, through
    /// CreateItem, and registered with AddDropItem. The 1.1 s run before returning is part of every
    /// caller's setup and happens before any character is put on the gem.
    /// </summary>
    static GameObject DropGem(Vector3 at)
    {
        GameObject gem = UnityEngine.Object.Instantiate(Play.DropItem);
        gem.transform.position = at;
        gem.GetComponent<DropItem>().CreateItem();
        Play.AddDropItem(gem);
        Engine.Run(1.1f);
        return gem;
    }

    [Fact]
    public void StartingAMatchMakesRivalsLoadsTheStageAndOpensTheSelectPopup()
    {
        StartGame();
        // Only the start button is pressed: the rivals, the stage and its NPC list already exist
        // while the select pop-up waits.
        Run("press UIManager OnGameStart");
        PlayCharacter[] rivals = Enumerable.Range(1, 5).Select(Player).ToArray();
        // Five rivals, each with a different character number.
        Assert.Equal(5, rivals.Select(r => r.GetCharacterInfo.characterNo).Distinct().Count());
        Assert.All(rivals, r => Assert.InRange(r.GetCharacterInfo.grade, 1, 11));
        // Names are compared in lower case, so a rival's name matches its table entry whatever its
        // letter case.
        Assert.All(rivals, r => Assert.Contains(Singleton<TableManager>.instance.UserNickNameList, n => n.ToLower() == r.GetCharacterInfo.nickName.ToLower()));
        Assert.Equal(2, MonoBehaviourSingleton<StageList>.instance.GetCurrentStage().GetNPCList.Count);
        Assert.True(Program.Find("UI_Popup/Pop_CharacterSelect").activeSelf);
    }

    [Fact]
    public void PickingACharacterCountsDownThenRivalsAndNPCsActAndTheScreenShowsTimeHPAndRanking()
    {
        StartGame();
        Run("press UIManager OnGameStart");
        // The second item of the list is selected before confirming, so this match is not played
        // with the default pick.
        Run("press Pop_CharacterSelect/contentsParent/item(Clone)[1] OnSelect");
        Run("press Pop_CharacterSelect OnSelect");
        var alarms = new List<string>();
        // The check runs every frame and keeps the alarm text only when it differs from the last
        // one kept, so the list is the sequence of messages without repeats.
        Engine.RunUntil(() => { if (alarms.LastOrDefault() != Alarm) alarms.Add(Alarm); return Play.GetCurrentState == GamePlayState.play; }, 15f);
        string[] arrivals = Enumerable.Range(1, 5).Select(n => Player(n).GetCharacterInfo.nickName + " arrived").ToArray();
        // The rivals arrive in player order, 1 to 5, between the waiting message and Ready.
        Assert.Equal(new[] { "Waiting User.." }.Concat(arrivals).Concat(new[] { "Ready", "3", "2", "1", "Grab the gem!!", "" }), alarms);

        // One frame into play, so the starting positions are those held once play has begun.
        Engine.Step();
        PlayCharacter[] all = Enumerable.Range(0, 8).Select(Player).ToArray();
        Vector3[] before = all.Select(c => c.transform.position).ToArray();
        string tags = Show("HP_BaseText"), ranking = Show("PlayerRecord_Base");
        foreach (PlayCharacter c in new[] { Me }.Concat(Enumerable.Range(1, 5).Select(Player)))
        {
            Assert.Contains("nickName: \"" + c.GetCharacterInfo.nickName + "\"", tags);
            Assert.Contains("userName: \"" + c.GetCharacterInfo.nickName + "\"", ranking);
        }
        // At least one row shows 3 gems, the count a player holds before picking any up; one gem
        // picked up later makes it 4.
        Assert.Contains("gemText: \"3\"", ranking);
        Engine.Run(3f);
        // Three seconds after play began the clock shows 02:57, so it counts down on game time
        // from three minutes.
        Assert.Contains("gameTimeText: \"02:57\"", Show("gameTime"));
        // Rivals and NPCs move by their AI; the player's own character, which carries an AI too, waits for its player.
        Func<int, bool> moved = i => all[i] == null || all[i].transform.position != before[i];
        Assert.False(moved(0));
        // At least three of the five rivals must have moved, not all of them, and at least one of
        // the two NPCs.
        Assert.True(Enumerable.Range(1, 5).Count(moved) >= 3);
        Assert.Contains(Enumerable.Range(6, 2), i => moved(i));
    }

    [Fact]
    public void ThePadDashesTheCharacterThatWayAndInTouchModeATapOnTheFloorDashesItThere()
    {
        StartGame();
        StartMatch();
        Still();
        Vector3 start = Me.transform.position;
        var releases = new List<Vector3>();
        // Each release of the pad hands its knob offset to this list.
        Program.Find("PlayController").GetComponent<MobileInputController>().SetFinishDragEvent(releases.Add);
        Run("pointer down 300 300 PlayController");
        Run("pointer drag 400 300 PlayController");
        Engine.Run(0.3f);
        // Held past the pad's edge, the pad trails the finger and does not run on past it.
        Vector3 finger = MonoBehaviourSingleton<UIManager>.instance.GetScreenToWorldPosition(new Vector3(400, 300, 0));
        // After the drag the pad's background still lies left of the finger's world x.
        Assert.True(Program.Find("PlayController/Background").transform.position.x < finger.x);
        Run("pointer up 400 300 PlayController");
        // One release, one knob offset, to the right.
        Assert.True(releases.Count == 1 && releases[0].x > 0 && releases[0].y == 0, string.Join(" ", releases));
        Engine.Run(0.5f);
        Vector3 moved = Me.transform.position - start;
        // The dash follows the pad's direction: more than 3 units along x and under 0.1 sideways
        // in z.
        Assert.True(moved.x > 3f && Mathf.Abs(moved.z) < 0.1f, "pad: " + moved);

        Run("press PlayController OnSelectTouchMode");
        start = Me.transform.position;
        Ray ray = Camera.main.ScreenPointToRay(new Vector3(960, 800, 0));
        // This is where the tap's ray meets the floor plane y = 0. The ray travels t = -origin.y /
        // direction.y; from a height of 20 going down 0.8 per unit, t = 25.
        Vector3 floor = ray.origin + ray.direction * (-ray.origin.y / ray.direction.y);
        Run("pointer down 960 800 PlayController");
        Run("pointer up 960 800 PlayController");
        Engine.Run(1f);
        moved = Me.transform.position - start;
        // A dot product above 0.99 keeps the dash within about 8 degrees of the straight line to
        // that floor point.
        Assert.True(moved.magnitude > 3f && Vector3.Dot(moved.normalized, (floor - start).normalized) > 0.99f, "touch: " + moved);
    }

    [Fact]
    public void ATapThatMissesTheFloorDoesNotDash()
    {
        StartGame();
        StartMatch();
        Still();
        Vector3 start = Me.transform.position;
        Run("press PlayController OnSelectTouchMode");
        // Screen y counts up from the bottom, so 1079 is the top pixel row; a tap there is
        // expected to find no floor.
        Run("pointer down 960 1079 PlayController");
        Run("pointer up 960 1079 PlayController");
        Engine.Run(1f);
        Assert.Equal(start, Me.transform.position);
    }

    [Fact]
    public void ADashHitsOnceAKnockOutDropsGemsAndFeedsTheKillAndAKnockedOutPlayerPicksAgain()
    {
        StartGame();
        StartMatch();
        Still();
        PlayCharacter rival = Player(1);
        float full = rival.GetHP(), myHP = Me.GetHP(), myDamage = Me.GetDamage();
        // Two units to the right, within reach of one dash.
        rival.transform.position = Me.transform.position + new Vector3(2, 0, 0);
        Me.OnAttackStart(rival.transform.position);
        // Waits until the first loss of HP, at most 1 s.
        Engine.RunUntil(() => rival.GetHP() < full, 1f);
        // Exactly one hit's damage, compared after rounding to whole numbers, so a second hit in
        // the same dash would fail this.
        Assert.Equal(full - myDamage, rival.GetHP(), 0);

        // The first argument is the attacker's player index, 0 here for the player's own
        // character, as the kill line and message below show; 1000 damage serves as a knock-out
        // throughout.
        rival.Attacked(0, 1000f);
        Engine.Step();
        // The knocked-out rival leaves three gems on the next frame.
        Assert.Equal(3, Engine.Objects.Count(o => o.name == "Gem(Clone)"));
        Assert.Contains("killUserName: \"" + Me.GetCharacterInfo.nickName + "\"|killedUserName: \"" + rival.GetCharacterInfo.nickName + "\"", Lines("killInfo_Base"));
        Assert.Contains(rival.GetCharacterInfo.nickName + " has slain by " + Me.GetCharacterInfo.nickName, Show("killMessage"));
        Assert.Equal(1, Me.GetKillCount);
        // The killer takes the victim's die bonuses: HP grows by GetDieHPBonus and damage by
        // GetDieDamageBonus.
        Assert.Equal(myHP + rival.GetDieHPBonus, Me.GetHP(), 0);
        Assert.Equal(myDamage + rival.GetDieDamageBonus, Me.GetDamage());

        PlayCharacter npc = Player(6);
        npc.Attacked(0, 1000f);
        Engine.Step();
        // Unlike a rival, a knocked-out NPC is destroyed within one frame; the engine's == reports
        // a destroyed object as null.
        Assert.True(npc == null);

        // The hit, death and spawn effects have gone back to their pool.
        Engine.Run(1f);
        Assert.DoesNotContain(Engine.Objects, o => o.GetComponent<Effect>() != null && o.activeInHierarchy);

        Me.Attacked(2, 1000f);
        Engine.Step();
        Assert.Contains("killedMessage: \"You killed by " + Player(2).GetCharacterInfo.nickName + "\"", Show("UI_Play"));
        // After 2.1 s the select pop-up is back, and a single press returns the player to the live
        // list, standing, while the match stays in play.
        Engine.Run(2.1f);
        Run("press Pop_CharacterSelect OnSelect");
        Assert.Equal(GamePlayState.play, Play.GetCurrentState);
        Assert.Contains(Me, Play.GetCharacterListLive);
        Assert.Equal(PlayCharacter.CharacterState.stand, Me.GetCurrentState);
    }

    [Fact]
    public void AThrowingCharactersProjectileFliesHitsAndEnds()
    {
        StartGame();
        // Character 3 is given first, so the select pop-up offers it as selectable.
        Immortal<UserDataManager>.instance.AddNewCharacter(3);
        Run("press UIManager OnGameStart");
        // Selected in the pop-up; Pick then confirms it and waits for play.
        ShopItem(3).OnSelect();
        Pick();
        Still();
        PlayCharacter ninja = Me, target = Player(1);
        ninja.transform.position = new Vector3(-10, 0, 0);
        target.transform.position = Vector3.zero;
        float hp = target.GetHP(), baseDamage = ninja.GetDamage();
        // A knock-out's damage bonus goes with the projectile too.
        ninja.Killed(Player(6));
        ninja.OnAttackStart(Vector3.zero);
        Engine.Run(0.3f);
        // The projectile is looked up 0.3 s after the throw begins, while it is in flight.
        GameObject shuriken = Program.Find("Shuriken(Clone)");
        Engine.RunUntil(() => target.GetHP() < hp, 1f);
        // The thrower stays more than 7 units short of the target, so the hit came from the
        // projectile and not from a dash.
        Assert.True(ninja.transform.position.x < -3f);
        Assert.Equal(hp - baseDamage - Player(6).GetDieDamageBonus, target.GetHP(), 0);
        Engine.Run(1f);
        // Gone within 1 s after the hit.
        Assert.True(shuriken == null);
    }

    [Fact]
    public void AKnockedOutRivalRespawnsAfterTwoSecondsOnTheFreeSpawnPoint()
    {
        StartGame();
        StartMatch();
        Still();
        // The others stand on five of the six spawn points (which lie in x and z); the sixth is free.
        Vector3[] spawns = Enumerable.Range(0, Scene.Characters).Select(i => Program.Find("SpawnPlayer/Spawn" + i).transform.position).ToArray();
        // The players put on spawn points 0 to 4; player 3 is left off.
        int[] others = { 0, 1, 2, 4, 5 };
        for (int i = 0; i < others.Length; i++)
            Player(others[i]).transform.position = spawns[i];
        PlayCharacter rival = Player(3);
        rival.Attacked(0, 1000f);
        // Each of ten calls returns the free sixth point.
        Assert.All(Enumerable.Range(0, 10), _ => Assert.Equal(spawns[5], MonoBehaviourSingleton<StageList>.instance.GetCurrentStage().GetPlayerSpawnPostion()));
        // Still out at 1.9 s and back by 2.1 s: the respawn comes about 2 s after the knock-out.
        Engine.Run(1.9f);
        Assert.DoesNotContain(rival, Play.GetCharacterListLive);
        Assert.True(Engine.RunUntil(() => Play.GetCharacterListLive.Contains(rival), 0.2f));
        Assert.Equal(spawns[5], rival.transform.position);
        Assert.NotEqual(PlayCharacter.CharacterState.die, rival.GetCurrentState);
        // HP is back to the value GetHP(1f) reports.
        Assert.Equal(rival.GetHP(1f), rival.GetHP());
    }

    [Fact]
    public void ARivalTargetsTheNearestOfItsEnemies()
    {
        StartGame();
        StartMatch();
        Still();
        // All alike in HP and damage, the others beyond the alert area but two: the nearer of those is the target.
        foreach (PlayCharacter c in Play.GetCharacterListLive)
        {
            // Written straight into the named fields, so that neither HP nor damage tips the
            // choice.
            Scene.Set(c, "currentHP", 100f);
            Scene.Set(c, "currentDamage", 10f);
            // (-10, 0, -10) lies about 14.1 units from the origin.
            c.transform.position = new Vector3(-10, 0, -10);
        }
        Player(1).transform.position = Vector3.zero;
        Me.transform.position = new Vector3(3, 0, 0);
        Player(2).transform.position = new Vector3(-6, 0, 0);
        AICharacterPlayer ai = Player(1).gameObject.GetComponentInChildren<AICharacterPlayer>();
        // Only this rival's AI runs again; it gets 0.05 s to choose.
        ai.SetEnable(true);
        Engine.Run(0.05f);
        // lastTargetNo is the target's player index plus 1, so the player's own character at index
        // 0 is expected as 1; Player(2), 6 units away, is the farther of the two.
        Assert.Equal(Me.GetPlayerIndex + 1, ai.lastTargetNo);
    }

    [Fact]
    public void TheLostCharacterCannotBePickedForThirtySeconds()
    {
        StartGame();
        StartMatch();
        Still();
        int lost = Me.GetCharacterInfo.characterNo;
        Me.Attacked(1, 1000f);
        Engine.Run(3.1f);
        UIScrollItem_Character item = ShopItem(lost);
        Assert.False(item.IsSelectable());
        // 30 s on the real clock from the knock-out, counted down on game time from the pop-up, 1.1 s ago.
        Assert.Matches("remainTime: \"00:00:2[78]\"", Program.Show(item.transform));
        // After 30 s more no time remains, and the character is selectable again.
        Engine.Run(30f);
        Assert.True(item.IsSelectable());
    }

    [Fact]
    public void PickedUpGemsCountOnTheRankingAndGrowTheCharacter()
    {
        StartGame();
        StartMatch();
        Still();
        // The model under the character carries PlayCharacterAttribute; its x scale is the size
        // compared.
        Transform model = Me.gameObject.GetComponentInChildren<PlayCharacterAttribute>().transform;
        float scale = model.localScale.x;
        GameObject gem = DropGem(Me.transform.position + new Vector3(3, 0, 0));
        // The dash ends on the gem three units away.
        Me.OnAttackStart(gem.transform.position);
        Engine.Run(1.5f);
        Assert.True(gem == null);
        Assert.Equal(4, Me.GetCurrenttGemItemCount);
        // The four lines of the player's row: with 4 gems the player leads the ranking.
        Assert.Equal("userName: \"" + Me.GetCharacterInfo.nickName + "\"|rankText: \"1\"|rankIcon|gemText: \"4\"", Lines("PlayerRecord_Base", "userName: \"" + Me.GetCharacterInfo.nickName + "\"", 4));
        Assert.True(model.localScale.x > scale);
    }

    [Fact]
    public void TwoCharactersOnOneGemTakeItOnce()
    {
        StartGame();
        StartMatch();
        Still();
        GameObject gem = DropGem(Vector3.zero);
        // Both are put on the gem in the same frame.
        Player(1).transform.position = Player(2).transform.position = gem.transform.position;
        Engine.Run(1.5f);
        // 7 is the two players' 3 each plus one gem, so the gem went to only one of them.
        Assert.Equal(7, Player(1).GetCurrenttGemItemCount + Player(2).GetCurrenttGemItemCount);
    }

    [Fact]
    public void AnNPCCannotTakeAGemAndLeavesItForAPlayer()
    {
        StartGame();
        StartMatch();
        Still();
        GameObject gem = DropGem(Vector3.zero);
        PlayCharacter npc = Player(6);
        npc.transform.position = gem.transform.position;
        Engine.Run(1.5f);
        // The NPC's count stays at 2 and the gem stays in the scene.
        Assert.Equal(2, npc.GetCurrenttGemItemCount);
        Assert.True(gem != null);
        npc.transform.position = new Vector3(5, 0, 5);
        Player(1).transform.position = gem.transform.position;
        Engine.Run(1.5f);
        // 3 plus the gem the NPC left behind.
        Assert.Equal(4, Player(1).GetCurrenttGemItemCount);
    }

    [Fact]
    public void TheRankingOrdersByGemsThenKills()
    {
        StartGame();
        StartMatch();
        Still();
        // Written into the fields: 7 for the player and a tie of 5 between players 1 and 2.
        Scene.Set(Me, "currentGemItemCount", 7);
        Scene.Set(Player(1), "currentGemItemCount", 5);
        Scene.Set(Player(2), "currentGemItemCount", 5);
        // Player 2 is credited with one kill, which breaks the tie.
        Player(2).Killed(Player(3));
        // One frame lets the ranking rows refresh.
        Engine.Step();
        // Only the first three name lines are compared: gems come first, then kills.
        Assert.Equal(new[] { Me, Player(2), Player(1) }.Select(c => "userName: \"" + c.GetCharacterInfo.nickName + "\""), Lines("PlayerRecord_Base").Split('|').Where(l => l.StartsWith("userName")).Take(3));
    }

    [Fact]
    public void AtTheEndRewardsGoByRankTheScoreIsSentAndGetDoubleAndSkipReturnToTheMainScreen()
    {
        // All console output of the run is captured, to look for error lines at the end.
        TextWriter console = Console.Out, log = new StringWriter();
        Console.SetOut(log);
        StartServer();
        StartGame();
        UserDataManager user = Immortal<UserDataManager>.instance;
        // Two battles are counted beforehand; the rate pop-up is expected after this match's
        // result.
        user.UpdateBattleCount();
        user.UpdateBattleCount();
        // The match lasts 10 s, so RunUntil can reach its end within 12 s.
        Scene.Set(MonoBehaviourSingleton<GamePlayConfig>.instance, "gamePlayTime", 10);
        StartMatch();
        Still();
        // 20 gems put the player first whatever the rivals collect.
        Scene.Set(Me, "currentGemItemCount", 20);
        Engine.RunUntil(() => Play.GetCurrentState == GamePlayState.gameend, 12f);
        Assert.Equal("Game Over", Alarm);
        // 7 s for the result pop-up to fill in.
        Engine.Run(7f);
        foreach (int rank in Enumerable.Range(1, 6))
        {
            GamePlayConfig.GameRewardInfo reward = MonoBehaviourSingleton<GamePlayConfig>.instance.GetRankPoint(rank);
            // Each rank's row, taken as 7 lines from its rank line, ends with the gold and rank
            // points the config gives that rank.
            Assert.EndsWith("goldAmount: \"" + reward.rewardGold + "\"|rankPoint: \"" + reward.rewardRankPoint + "\"", Lines("Pop_GameResult", "rank: \"" + rank + "\"", 7));
        }
        Assert.Contains("name: \"" + Me.GetCharacterInfo.nickName + "\"|rank: \"1\"", Lines("Pop_GameResult"));
        Assert.Matches("getGold: \"\\+300\"(.|\n)*RankNew: \"#1\"", Show("Pop_GameResult"));
        // The rank 1 reward of 300 gold is saved at once, and the match's experience brings grade
        // 2.
        Assert.Equal(300, user.GetGold());
        Assert.Equal(2, user.GetGrade());
        Assert.True(Program.Find("UI_Popup/Pop_LevelUp").activeSelf);

        Run("press Pop_LevelUp OnClose");
        // Get Double adds the reward once more: 300 becomes 600 after 3 s.
        Run("press Pop_GameResult OnGetDouble");
        Engine.Run(3f);
        Assert.Equal(600, user.GetGold());
        Assert.Contains("goldText: \"600\"", Show("UI_GoldGem"));
        Assert.Contains("gradeText: \"2\"", Show("LvExp"));
        Assert.Contains("MyRankText: \"#1\"", Show("UI_Main"));
        Assert.True(Program.Find("UI_Popup/Popup_Rate").activeSelf);

        // A second match, left by Skip: back to the main screen with only that match's gold added.
        Run("press Popup_Rate OnClosePopup");
        // No Still here, so the AIs play the second match to its end.
        StartMatch();
        // Up to 20 s for the 10 s match and its end.
        Engine.RunUntil(() => Program.Find("Pop_GameResult").activeSelf, 20f);
        Engine.Run(2f);
        // The gold after this match's reward, before Skip.
        int gold = user.GetGold();
        Run("press Pop_GameResult OnSkipAds");
        Engine.Run(1f);
        Assert.True(Program.Find("UI_Main").activeSelf);
        // Skip adds nothing, so the shown gold is unchanged.
        Assert.Contains("goldText: \"" + gold + "\"", Show("UI_GoldGem"));
        Console.SetOut(console);
        // No line of the captured output may contain "Error".
        Assert.DoesNotContain("Error", log.ToString());
    }

    [Fact]
    public void NeitherACharacterNorAGemPassesAWallEvenAfterAMatchThePlayerEndedKnockedOut()
    {
        StartGame();
        // A 5 s match in which the player is knocked out and does not pick again before the end.
        Scene.Set(MonoBehaviourSingleton<GamePlayConfig>.instance, "gamePlayTime", 5);
        StartMatch();
        Me.Attacked(1, 1000f);
        Engine.RunUntil(() => Program.Find("Pop_GameResult").activeSelf, 20f);
        Engine.Run(2f);
        // Skip returns to the main screen, from which the second match starts.
        Run("press Pop_GameResult OnSkipAds");
        StartMatch();
        Still();
        // The player stands at x = -12 and dashes towards -20.
        Me.transform.position = new Vector3(-12, 0, 0);
        Me.OnAttackStart(new Vector3(-20, 0, 0));
        GameObject gem = DropGem(new Vector3(-12, 0, 8));
        // Pushed at 40 units a second along -x.
        gem.GetComponent<Rigidbody>().velocity = new Vector3(-40, 0, 0);
        Engine.Run(1f);
        // Both stop between -14.5 and -13, short of the dash's -20 and of where the gem's speed
        // would carry it.
        Assert.InRange(Me.transform.position.x, -14.5f, -13f);
        Assert.InRange(gem.transform.position.x, -14.5f, -13f);
    }
}
