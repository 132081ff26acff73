// The game starts on the host's scene and the main screen comes up; a relaunch keeps the save.
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class LaunchTests : GameTest
{
    // The character models standing in the lobby.
    static string[] Lobby()
    {
        return Show("UIMainCharacter").Split('\n').Select(l => l.Trim()).Where(l => l.StartsWith("Character")).ToArray();
    }

    [Fact]
    public void MainScreenComesUpForANewPlayerAndARelaunchKeepsGoldAndFreeCharacters()
    {
        StartGame();
        string screen = Show("UIManager");
        Assert.Contains("NickNameText: \"Player\"", screen);
        Assert.Contains("goldText: \"0\"", screen);
        Assert.Contains("gradeText: \"1\"", screen);
        Assert.Contains("expText: \"0/100\"", screen);
        // No rank server: the rank requests fail and the game goes on.
        Assert.Contains("MyRankText: \"NoRank\"", screen);
        UserDataManager user = Immortal<UserDataManager>.instance;
        string[] free = Enumerable.Range(1, Scene.Characters).Where(n => user.GetFreeCharacterInfo(n) != null).Select(n => "Character" + n + "(Clone)").ToArray();
        Assert.Equal(3, free.Length);
        Assert.Equal(free, Lobby());
        // The banner arrives from the ads SDK on a later frame and is shown.
        Assert.True((bool)typeof(GoogleAdmob).GetField("bannerInit", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Get<GoogleAdmob>("GoogleAdmob")));
        user.AddGold(120);

        Relaunch();
        Assert.Contains("goldText: \"120\"", Show("UI_GoldGem"));
        Assert.Equal(free, Lobby());
    }
}
