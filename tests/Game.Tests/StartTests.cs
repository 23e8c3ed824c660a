/*
 * Starts a game session and drives it with text commands (wait, send, tap and show), then checks
 * the printed output. The tests check that home and the top bar come up, that the host is told the
 * game is initialised, and that an unknown message or tap prints a single line while the game
 * carries on.
 */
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

        [Fact]
        public void GmOpensTheLogViewerWithTheLoggedLines()
        {
            // With gm on, the unknown message's error also reaches the log viewer with the
            // [Reporter] prefix. The last test in this class checks that this prefix is absent
            // when gm is off.
            using (var game = GameSession.Start(gm: true))
            {
                string output = game.Run("wait 1\nsend NoSuchMethod {}\nwait 0.1");
                Assert.Contains("[Reporter] Error: SendMessage NoSuchMethod has no receiver!", output);
            }
        }

        [Fact]
        public void UnknownMessageAndTapEachSayOneLineAndTheGameGoesOn()
        {
            using (var game = GameSession.Start())
            {
                string output = game.Run("wait 1\nsend NoSuchMethod {}\ntap NoSuchObject\nshow");
                Assert.Contains("SendMessage NoSuchMethod has no receiver!", output);
                Assert.Contains("tap: no active object NoSuchObject", output);
                Assert.DoesNotContain("[Reporter]", output);
                Assert.Contains("UICtrlHome(Clone)/StartGameBtn", output);
            }
        }
    }
}
