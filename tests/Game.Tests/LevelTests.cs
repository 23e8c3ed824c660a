/*
 * Drives a game session through scripts of text commands (wait, tap, send, show) and checks what
 * the game prints back: calls to the host ("host <- ..."), sounds and the scene tree that show
 * dumps. Home starts a session, applies a status line and turns sound on, and Level also loads the
 * level, so each test starts from a known board. Tiles and Count read the printed text. The
 * internal static helpers are run inside the game by name through game.Invoke; they print what
 * they see, and Invoke returns that output to the test.
 */
using System;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The level jobs (issue 5), from the start's commands, with the issue's status line.</summary>
    public class LevelTests
    {
        /// <summary>
        /// Status, Load and Upgrade are the command scripts that GameSession itself defines, so
        /// these tests send the same status line, level load and upgrade event as the other test
        /// classes.
        /// </summary>
        private const string Status = GameSession.Status;
        private const string Load = GameSession.LoadLevel;
        private const string Upgrade = GameSession.Upgrade;
        /// <summary>
        /// Tile paths as show prints them; a tile is addressed with a bracketed index, and Q[2] is
        /// the board's first blank, since Q[1] holds a fixed character.
        /// </summary>
        private const string Q = "Question_Root/UICtrlTiled(Clone)";
        private const string A = "Answer_Root/UICtrlTiled(Clone)";
        /// <summary>
        /// Xin taps the tray's first tile and Qi its second; each then waits 1 s so the insert and
        /// its judgment have run before the next command.
        /// </summary>
        private const string Xin = "tap " + A + "[1]/Click_Button\nwait 1";
        private const string Qi = "tap " + A + "[2]/Click_Button\nwait 1";

        /// <summary>
        /// The status parameter lets a test hand in an edited status line before anything loads, as
        /// AWrongAnswerIsJudgedOnlyWhenItsIdiomIsFull does.
        /// </summary>
        private static GameSession Home(string status = Status)
        {
            var game = GameSession.Start();
            // Sound is switched on here, so the "sound <-" lines that the tests look for get
            // printed.
            game.Run("wait 1\n" + status + "\nsend OnSetGameSoundEnableEvent {\"enable\":true}\nwait 0.5");
            return game;
        }

        private static GameSession Level(string load = Load)
        {
            var game = Home();
            // The 1 s wait covers the energy fly and the switch to the game screen, which take
            // about 0.7 s in EnteringTheLevelFliesTheEnergyThenShowsTheBoard.
            game.Run(load + "\nwait 1");
            return game;
        }

        /// <summary>The texts of one tile root's tiles, in order, as show prints them.</summary>
        private static string Tiles(string show, string root)
        {
            string ret = "";
            // Captures the quoted text of every Content_Text under the root, so an empty blank
            // becomes "[]". The index is optional so that a root's tile without one also matches,
            // and it takes a single digit, which covers the seven-tile board. For example,
            // "[一][][一][意][][风][发]" reads as a fixed character, a blank, and so on.
            foreach (Match m in Regex.Matches(show, Regex.Escape(root) + @"(?:\[\d\])?/Content_Text text=""(.*)"""))
            {
                ret += "[" + m.Groups[1].Value + "]";
            }
            return ret;
        }

        private static int Count(string text, string part)
        {
            // The part is escaped so that characters such as the "(" in "host <- onGameComplete("
            // count literally and not as regex syntax.
            return Regex.Matches(text, Regex.Escape(part)).Count;
        }

        [Fact]
        public void EnteringTheLevelFliesTheEnergyThenShowsTheBoard()
        {
            using (var game = Home())
            {
                // At 0.2 s the energy is still flying over the home screen and the game screen has
                // not been built yet.
                string flying = game.Run(Load + "\nwait 0.2\nshow");
                Assert.Contains("UICtrlHome(Clone)/EnergyFly(Clone)", flying);
                Assert.DoesNotContain("UICtrlGame", flying);
                string output = game.Run("wait 0.5\nshow");
                // The carriage returns are stripped so that the multi-line Contains, with its "\n"
                // separators, matches on either kind of line ending; the three host calls must
                // come in this order.
                Assert.Contains("host <- onChooseBlank(True)\nhost <- setIngotsIconPosition(0, 1920)\nhost <- onLeaveHome()", output.Replace("\r", ""));
                Assert.DoesNotContain("UICtrlHome", output);
                Assert.Contains("UICtrlGame(Clone)/LevelNumber_Txt text=\"第3关\"", output);
                // The board is the fixed first character, two blanks and four more characters,
                // with the tray holding the two missing tiles; the selection starts on the first
                // blank, Q[2].
                Assert.Equal("[一][][一][意][][风][发]", Tiles(output, Q));
                Assert.Equal("[心][气]", Tiles(output, A));
                Assert.Contains(Q + "[2]/SelectedEffect", output);
                Assert.DoesNotContain("Mask_Obj", output);
                Assert.DoesNotContain("Exception", output);
            }
        }

        internal static void WidenBar()
        {
            // Loading the game screen and widening its bar before the level loads lets PrintBar
            // report widths in known pixels.
            UIManager.Instance.Load<UICtrlGame>().GetComponent<UIViewGame>().RedPacket_ProgressBar.sizeDelta = new Vector2(700, 30);
        }

        internal static void PrintBar()
        {
            UIViewGame view = GameObject.Find("UICtrlGame(Clone)").GetComponent<UIViewGame>();
            // The width is rounded so that float error does not break the exact "bar 70 played 0"
            // match.
            Console.WriteLine("bar " + Math.Round(view.RedPacket_ProgressBar.sizeDelta.x) + " played " + view.RedPacketAnimation.Played.Count);
        }

        [Fact]
        public void PlayingToTheEndFliesRedPacketsAndCompletesTheLevel()
        {
            using (var game = Home())
            {
                // WidenBar has to run before Load, so the bar is 700 wide when the level lays it
                // out.
                game.Invoke(typeof(LevelTests), "WidenBar");
                game.Run(Load + "\nwait 1");
                // 700 wide, interval 2, level 3: the cycle's first level starts at 10%; a packet adds 80% / 2 / 7.
                Assert.Contains("bar 70 played 0", game.Invoke(typeof(LevelTests), "PrintBar"));
                // Filling the first blank completes the first idiom: the red packets fly from
                // Q[4], and the selection moves on to the next blank, Q[5].
                string first = game.Run("tap " + A + "[1]/Click_Button\nwait 0.75\nshow");
                Assert.Contains("host <- onInsertWord()\nhost <- onInsertComplete(True)\nhost <- onChooseBlank(True)", first.Replace("\r", ""));
                Assert.Contains("sound <- Audio/Game_Collect_Redpacket", first);
                Assert.Contains(Q + "[4]/RedPacketFly(Clone)[4]", first);
                Assert.Contains(Q + "[5]/SelectedEffect", first);
                game.Run("wait 1");
                // Four packets at 700 × 80% / 2 / 7 = 40 px each add 160 to the starting 70, which
                // gives 230; the 1 s wait lets all four land.
                Assert.Contains("bar 230 played 4", game.Invoke(typeof(LevelTests), "PrintBar"));
                // The last answer is tapped; the game-complete call does not come within the first
                // second, only after the extra 3 s.
                string end = game.Run("tap " + A + "[2]/Click_Button\nwait 1");
                Assert.DoesNotContain("onGameComplete", end);
                end += game.Run("wait 3");
                Assert.Contains("host <- onInsertComplete(True)", end);
                Assert.Contains("host <- onGameComplete(False)", end);
                // The last argument is matched as any number; the wrong-answer test expects (3, 3,
                // 1, 2, 1) at this point instead.
                Assert.Matches(@"host <- onLevelComplete\(3, 2, 0, 2, 0, \d+\)", end);
                Assert.DoesNotContain("Exception", end);
            }
        }

        internal static void PrintWrongAnimation()
        {
            Transform root = GameObject.Find("UICtrlGame(Clone)").GetComponent<UIViewGame>().Question_Root;
            // GetChild(1) is zero-based, so it is the second question tile, Q[2], the blank that
            // Qi filled wrongly.
            Console.WriteLine("played " + string.Join(",", root.GetChild(1).GetComponent<UIViewTiled>().RootAnimation.Played));
        }

        [Fact]
        public void AWrongAnswerIsTakenBackByTappingItsBlankAndTheLevelEnds()
        {
            using (var game = Level())
            {
                // Qi puts the tray's second tile into the first blank. It is judged wrong at once,
                // and the tile stays in the blank, as Tiles shows.
                string wrong = game.Run(Qi + "\nshow");
                Assert.Contains("host <- onInsertWord()\nhost <- onInsertComplete(False)\nsound <- Audio/Game_Answer_Wrong", wrong.Replace("\r", ""));
                Assert.Equal("[一][气][一][意][][风][发]", Tiles(wrong, Q));
                Assert.Contains("played Anim_UICtrlTiled_Wrong", game.Invoke(typeof(LevelTests), "PrintWrongAnimation"));
                // Tapping the filled blank takes the tile back: it reports onChooseBlank(False),
                // then onRemoveWord, and both the board and the tray return to their starting
                // texts.
                string back = game.Run("tap " + Q + "[2]/Click_Button\nshow");
                Assert.Contains("host <- onChooseBlank(False)\nhost <- onRemoveWord()", back.Replace("\r", ""));
                Assert.Equal("[一][][一][意][][风][发]", Tiles(back, Q));
                Assert.Equal("[心][气]", Tiles(back, A));
                // Answering both blanks correctly after the mistake ends the level, and the
                // completion call's arguments differ from a clean run's.
                string end = game.Run(Xin + "\n" + Qi + "\nwait 3");
                Assert.Matches(@"host <- onLevelComplete\(3, 3, 1, 2, 1, \d+\)", end);
                Assert.DoesNotContain("Exception", end);
            }
        }

        internal static void PlayWrongWithCallback()
        {
            // Finds the game screen among the open UI controllers and plays the wrong animation on
            // its first tile controller; the callback's line must be in the output that Invoke
            // returns.
            var screen = (UICtrlGame)GUIManagerCommon.Instance.UIList.Find(ui => ui is UICtrlGame);
            ((UICtrlTiled)screen.Childs[0]).PlayContentWrongAnimation(() => Console.WriteLine("called back"));
        }

        [Fact]
        public void TheWrongAnimationCallsItsCallerBack()
        {
            using (var game = Level())
            {
                Assert.Contains("called back", game.Invoke(typeof(LevelTests), "PlayWrongWithCallback"));
            }
        }

        [Fact]
        public void RestartHowToPlayAndHome()
        {
            using (var game = Level())
            {
                // One correct answer comes first, so the restart has progress to undo;
                // Restart_Button resets both the board and the selection to the level's start.
                string restart = game.Run(Xin + "\ntap Restart_Button\nshow");
                Assert.Contains("host <- onChooseBlank(True)\nhost <- onClickReplay()", restart.Replace("\r", ""));
                Assert.Equal("[一][][一][意][][风][发]", Tiles(restart, Q));
                Assert.Equal("[心][气]", Tiles(restart, A));
                Assert.Contains(Q + "[2]/SelectedEffect", restart);
                // How-to-play only reports to the host; nothing else is checked here.
                Assert.Contains("host <- onClickHowToPlay()", game.Run("tap HowToPlay_Button"));
                // Going home removes both the game screen and its tile instances from the tree.
                string home = game.Run("tap GoHome_Button\nwait 0.5\nshow");
                Assert.Contains("host <- onClickAnswerPageHome()\nhost <- onBackToHome()", home.Replace("\r", ""));
                Assert.Contains("UICtrlHome(Clone)/StartGameBtn", home);
                Assert.DoesNotContain("UICtrlGame", home);
                Assert.DoesNotContain("UICtrlTiled", home);
                Assert.DoesNotContain("Exception", home);
            }
        }

        [Fact]
        public void TheCompletionScreenLeadsToTheNextLevelOrHome()
        {
            using (var game = Level())
            {
                // The 4 s wait gives the level time to complete before the upgrade event arrives.
                game.Run(Xin + "\n" + Qi + "\nwait 4");
                // The upgrade event replaces the game screen with the completion screen, which
                // shows the passed level and the progress targets.
                string done = game.Run(Upgrade + "\nwait 0.5\nshow");
                Assert.DoesNotContain("UICtrlGame", done);
                Assert.Contains("UICtrlComplete(Clone)/PassLevelTxt text=\"第3关\"", done);
                Assert.Contains("UICtrlComplete(Clone)/ProgressMidTxt text=\"第5关\"", done);
                Assert.Contains("UICtrlComplete(Clone)/ProgressMaxTxt text=\"第10关\"", done);
                Assert.Contains("UICtrlComplete(Clone)/UnLockRedPacketTxt text=\"还差2关解锁新官职\"", done);
                Assert.Contains("UICtrlComplete(Clone)/MidRewardImg sprite=Images/RoleSkin/ui_role_3", done);
                Assert.Contains("UICtrlComplete(Clone)/MaxRewardImg sprite=Images/Common/ui_common_icon_hb1", done);
                // NextLevelBtn only reports to the host; the next level appears once the host
                // sends its load again, which the next line plays.
                Assert.Contains("host <- onClickStartNextLevel()", game.Run("tap NextLevelBtn"));
                string next = game.Run(Load + "\nwait 1\nshow");
                Assert.DoesNotContain("UICtrlComplete", next);
                Assert.Contains("UICtrlGame(Clone)/LevelNumber_Txt text=\"第4关\"", next);
                Assert.Equal("[一][][风][顺]", Tiles(next, Q));
                Assert.Equal("[帆]", Tiles(next, A));
                Assert.DoesNotContain("Exception", next);
            }
            // A fresh session checks the completion screen's other exit, BackBtn, which returns to
            // the home screen.
            using (var game = Level())
            {
                game.Run(Xin + "\n" + Qi + "\nwait 4\n" + Upgrade + "\nwait 0.5");
                string home = game.Run("tap BackBtn\nwait 0.5\nshow");
                Assert.Contains("host <- onClickUpgradeLevelResultPageHome()\nhost <- onBackToHome()", home.Replace("\r", ""));
                Assert.Contains("UICtrlHome(Clone)/StartGameBtn", home);
                Assert.DoesNotContain("UICtrlComplete", home);
            }
        }

        internal static void PrintMysteryGuid()
        {
            // Reads LevelManager's private m_CurrentMysteriousData by reflection. If that field is
            // renamed, GetField returns null and this call throws.
            FieldInfo field = typeof(LevelManager).GetField("m_CurrentMysteriousData", BindingFlags.Instance | BindingFlags.NonPublic);
            Console.WriteLine(((TiledDataModel)field.GetValue(LevelManager.Instance)).Guid);
        }

        [Fact]
        public void CashBalloonAndMysteryTile()
        {
            // The load event adds a red-packet prop and a cross-word bubble, which bring in the
            // cash balloon and the mystery tile.
            using (var game = Level("send OnLoadNextLevelEvent {\"red_packet_prop_count\":1,\"cross_word_bubble_type\":1}"))
            {
                string board = game.Run("show");
                Assert.Contains("UICtrlGame(Clone)/CashBalloon_Root/UICtrlCashBalloonTiled(Clone)/CashBalloonObj", board);
                Assert.Contains("UICtrlGame(Clone)/Mysterious_Root/UICtrlMysteriousTiled(Clone)", board);
                // Tapping the balloon reports to the host and removes the balloon from the tree.
                string balloon = game.Run("tap CashBalloon_Root/UICtrlCashBalloonTiled(Clone)/CashBalloonObj\nshow");
                Assert.Contains("host <- onClickRedPacketProp()", balloon);
                Assert.DoesNotContain("UICtrlCashBalloonTiled", balloon);
                // The mystery cell is filled last, so the wave waits for the host's word.
                bool onXin = game.Invoke(typeof(LevelTests), "PrintMysteryGuid").Trim() == "2";
                // When the mystery data's Guid is "2", the test first selects Q[5] and fills it
                // with Qi, so that Xin's blank is filled last; otherwise the usual Xin-then-Qi
                // order already ends on the mystery cell.
                string play = game.Run(onXin ? "tap " + Q + "[5]/Click_Button\n" + Qi + "\n" + Xin : Xin + "\n" + Qi);
                Assert.Contains("host <- onCrossWordBubbleClick(1, True)", play);
                Assert.DoesNotContain("UICtrlMysteriousTiled", game.Run("show"));
                // With the bubble clicked, the level holds its completion for at least 4 s until
                // the host answers.
                Assert.DoesNotContain("onGameComplete", game.Run("wait 4"));
                // The host's done event releases the completion, and it must come exactly once,
                // with the same counts as a clean run.
                string done = game.Run("send OnCrossWordBubbleDoneEvent {\"type\":1}\nwait 4");
                Assert.Equal(1, Count(done, "host <- onGameComplete("));
                Assert.Contains("host <- onLevelComplete(3, 2, 0, 2, 0, ", done);
            }
        }

        [Fact]
        public void TheGuideSecondStepPointsAtTheFirstAnswer()
        {
            using (var game = Home())
            {
                // The guide event is sent on the home screen, before the start button and the
                // load, so the guide runs into the level.
                game.Run("send OnShowPlayGuideEvent {}\nwait 0.2\ntap StartGameBtn\n" + Load + "\nwait 1");
                string guide = game.Run("wait 0.5\nshow");
                Assert.Contains("UICtrlGuide(Clone)/Tips text=\"来组合第一个成语\"", guide);
                Assert.Contains(A + "[1]/Hand", guide);
                // Tapping the answer the hand points at finishes the guide, which removes both the
                // guide screen and the hand.
                string done = game.Run("tap " + A + "[1]/Click_Button\nwait 0.2\nshow");
                Assert.Contains("host <- onPlayGuideComplete()", done);
                Assert.DoesNotContain("UICtrlGuide", done);
                Assert.DoesNotContain("/Hand", done);
            }
        }

        [Fact]
        public void FixedCharactersIgnoreTapsAndAWrongAnswerIsReplacedByTheNext()
        {
            using (var game = Level())
            {
                // A tap on the fixed first character sends nothing to the host and leaves the
                // selection on Q[2].
                string tap = game.Run("tap " + Q + "[1]/Click_Button\nshow");
                Assert.DoesNotContain("host <-", tap);
                Assert.Contains(Q + "[2]/SelectedEffect", tap);
                // Qi's wrong tile is replaced when Xin is tapped: the insert, the removal and the
                // correct judgment come in that order. The removed tile goes back to the tray,
                // which ends holding only its own tile.
                string swap = game.Run(Qi + "\n" + Xin + "\nshow");
                Assert.Contains("host <- onInsertWord()\nhost <- onRemoveWord()\nhost <- onInsertComplete(True)", swap.Replace("\r", ""));
                Assert.Equal("[一][心][一][意][][风][发]", Tiles(swap, Q));
                Assert.Equal("[气]", Tiles(swap, A));
                Assert.DoesNotContain("Exception", swap);
            }
        }

        [Fact]
        public void AWrongAnswerIsJudgedOnlyWhenItsIdiomIsFull()
        {
            // Two plain Replace calls edit the status line, one changing an answer entry and one
            // dropping an idiom's entry. Replace leaves the string unchanged when its pattern is
            // not found, so both patterns must match GameSession.Status.
            string status = Status.Replace("\"心:2,气:13\"", "\"心:2,意:4\"").Replace(",\\\"意气风发\\\":[4,13,22,31]", "");
            using (var game = Home(status))
            {
                game.Run(Load + "\nwait 1");
                // The wrong tile goes into an idiom that still has an empty blank, so no judgment
                // is made yet and the selection moves on.
                string first = game.Run(Qi);
                Assert.Contains("host <- onInsertWord()\nhost <- onChooseBlank(True)", first.Replace("\r", ""));
                Assert.DoesNotContain("onInsertComplete", first);
                // Filling the idiom's last blank judges it, and only now is the earlier wrong tile
                // reported, with its sound.
                string full = game.Run(Xin);
                Assert.Contains("host <- onInsertComplete(False)", full);
                Assert.Contains("sound <- Audio/Game_Answer_Wrong", full);
            }
        }
    }
}
