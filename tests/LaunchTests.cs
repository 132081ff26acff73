using Xunit;

public class LaunchTests : GameTest
{
    [Fact]
    public void MainScreenComesUpWithTheNewPlayer()
    {
        StartGame();
        string screen = Show("UIManager");
        Assert.Contains("NickNameText: \"Player\"", screen);
        Assert.Contains("MyRankText: \"NoRank\"", screen);
    }
}
