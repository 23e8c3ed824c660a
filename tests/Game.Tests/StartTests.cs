using Xunit;

namespace Game.Tests
{
    public class StartTests
    {
        [Fact]
        public void StartOpensHomeAndTellsTheHost()
        {
            using (var game = GameSession.Start())
            {
                string output = game.Run("wait 1\nshow");
                Assert.Contains("host <- onUnityInitFinished()", output);
                Assert.Contains("UICtrlHome(Clone)/StartGameBtn", output);
                Assert.Contains("UICtrlTopInfomation(Clone)/CoinCount", output);
                Assert.DoesNotContain("Exception", output);
            }
        }
    }
}
