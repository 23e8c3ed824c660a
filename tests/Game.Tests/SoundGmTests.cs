/*
 * Tests the audio manager's sound switch, one-shots, limited sounds, loops and music, and also the
 * GM panel and the Android back press, each through the session's commands or through calls run
 * inside the game. The InGame methods run inside the game through Call, which wraps game.Invoke,
 * and report by printing. PrintSources clears each source's Played list after printing it, so each
 * print shows only what played since the one before. Lines and Plain prepare the output for exact
 * comparison. Unlike LevelTests, Home here does not enable sound, so each test starts silent.
 */
using System;
using System.Linq;
using ui.framework;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Sound effects switched by the host, AudiosManager through the AudiosTable rows, the GM panel
    /// and the Android back press, each through the start's commands and calls made inside the game.
    /// </summary>
    public class SoundGmTests
    {
        private const string Status = GameSession.Status;
        /// <summary>
        /// Loads the level, then waits 2 s so the board is ready before any tap.
        /// </summary>
        private const string Level = GameSession.LoadLevel + "\nwait 2\n";
        /// <summary>
        /// A format string; {0} is the tray tile's index, and the 1 s wait lets the judgment and
        /// any packet fly run.
        /// </summary>
        private const string Answer = "tap Answer_Root/UICtrlTiled(Clone)[{0}]/Click_Button\nwait 1";
        private const string SoundOn = "send OnSetGameSoundEnableEvent {\"enable\":true}";

        /// <summary>
        /// Only the status line is sent, with no sound-enable event, so sound effects begin
        /// switched off.
        /// </summary>
        private static GameSession Home()
        {
            var game = GameSession.Start();
            game.Run("wait 1\n" + Status + "\nwait 1");
            return game;
        }

        private static string[] Lines(string output, string start)
        {
            // Keeps trimmed, non-empty lines that start with the prefix. An empty prefix matches
            // every line, which the Music check uses to get the whole output in order.
            return output.Split('\n').Select(line => line.Trim()).Where(line => line != "" && line.StartsWith(start)).ToArray();
        }

        [Fact]
        public void SoundEffectsPlayOnlyWhileTheHostEnablesThem()
        {
            using (var game = Home())
            {
                // 气 into the blank of 心 is wrong; the tray's tiles are 心 [1] and 气 [2].
                string off = game.Run(Level + string.Format(Answer, 2));
                // The wrong answer is judged, but with sound off no "sound <-" line is printed.
                Assert.Contains("host <- onInsertComplete(False)", off);
                Assert.Empty(Lines(off, "sound <-"));

                // After sound is switched on, the wrong tile is taken back, put in again (the
                // wrong sound), and then replaced by the tray's first tile, which completes the
                // idiom and plays the red-packet sound.
                string on = game.Run(SoundOn + "\ntap Question_Root/UICtrlTiled(Clone)[2]/Click_Button\n"
                    + string.Format(Answer, 2) + "\n" + string.Format(Answer, 1));
                Assert.Equal(new[] { "sound <- Audio/Game_Answer_Wrong", "sound <- Audio/Game_Collect_Redpacket" }, Lines(on, "sound <-"));
                // Both clips show up on the sound source, which has stopped playing by the time of
                // this call.
                Assert.Contains("source Audio/Game_Answer_Wrong,Audio/Game_Collect_Redpacket False", Call(game, "PrintSources"));

                // The second idiom completes with its red-packet fly, silent now.
                string again = game.Run("send OnSetGameSoundEnableEvent {\"enable\":false}\n" + string.Format(Answer, 2) + "\nwait 2\nsend OnSetGameSoundEnableEvent {bad");
                // After sound is switched off, completing the second idiom prints no sound lines.
                // The malformed JSON that follows is reported to the host as a crash, naming the
                // event.
                Assert.Contains("host <- onInsertComplete(True)", again);
                Assert.Empty(Lines(again, "sound <-"));
                Assert.Contains("host <- onUnityCrash(OnSetGameSoundEnableEvent", again);
                Assert.DoesNotContain("Exception", off + on + again);
            }
        }

        [Fact]
        public void OneShotsFollowTheSwitchAndLimitSoundWaitsOutItsRow()
        {
            using (var game = Home())
            {
                // Only PlayOneShot asks User.EnableSound.
                Assert.Equal(new[] { "sound <- Audio/Game_Answer_Wrong", "source  False", "source Audio/Game_Answer_Wrong False", "source  False" }, Lines(Call(game, "OneShots"), "so"));
                // From here on, sound is enabled for the one-shots.
                game.Run(SoundOn);
                // A clip whose data is not loaded is loaded when it is played.
                Call(game, "UnloadClick");
                // Both clips from OneShots must be on the sound source, including the one that was
                // unloaded just before.
                string on = Call(game, "OneShots");
                Assert.Contains("source Audio/Button_Click,Audio/Game_Collect_Redpacket False", on);
                // OneShots plays the unknown id 99 twice, but only one assert line is printed for
                // it.
                Assert.Single(Lines(on, "Error: <color=#ffff00>[Match3Log-assert]: </color>AudiosTable dont has audio resource:99"));
                // Row 3's LimitTime is 0.5 s from the first call.
                game.Run("wait 0.3");
                // 0.3 s after the limited sound in the first OneShots, it is still inside its
                // row's 0.5 s, so this call plays nothing.
                Assert.Empty(Lines(Call(game, "LimitSound"), "sound <-"));
                game.Run("wait 0.3");
                // At about 0.6 s the limit has run out, and the sound plays again.
                Assert.Equal("sound <- Audio/Game_Answer_Wrong\n", Plain(Call(game, "LimitSound")));
                // Calling the unknown id again in a later OneShots prints no more asserts.
                Assert.DoesNotContain("assert", Call(game, "OneShots"));
            }
        }

        [Fact]
        public void LoopsStopWithTheLastCallerAndMutexSoundPausesTheMusic()
        {
            using (var game = Home())
            {
                // After the first StopLoopSound, the third (loop) source, holding both limited
                // loops, still plays; only after the second call does it report stopped. The sound
                // source keeps playing throughout.
                Assert.Equal(new[] { "source  False", "source Audio/Button_Click True", "source Audio/Game_Answer_Wrong,Audio/Game_Collect_Redpacket True",
                    "source  False", "source  True", "source  False" }, Lines(Call(game, "Loops"), "source"));
                // Music gets row 1's, then row 2's clip; the mutex sound stops it for the clip's 1 s.
                Assert.Equal(new[] { "sound <- Audio/Button_Click", "source Audio/Button_Click True", "source  True", "source  False", "sound <- Audio/Game_Music", "volume -10 -20",
                    "sound <- Audio/Game_Answer_Wrong", "source Audio/Game_Music False", "source Audio/Game_Answer_Wrong True", "source  False" }, Lines(Call(game, "Music"), ""));
                // Music stays stopped for 0.9 s, which is within the mutex clip's 1 s.
                Assert.Empty(Lines(game.Run("wait 0.9"), "sound <-"));
                // By 1.1 s the music has started again.
                Assert.Equal(new[] { "sound <- Audio/Game_Music" }, Lines(game.Run("wait 0.2"), "sound <-"));
            }
        }

        [Fact]
        public void GMPanelSetsTheUserAndClearsTheSave()
        {
            using (var game = Home())
            {
                // Opens the GM panel and types 7 energy and level 12 into its inputs.
                Call(game, "OpenGM");
                Assert.Contains("UICtrlGM(Clone)/SetPower", game.Run("show"));
                game.Run("tap SetPower\ntap MaxLevel_Button");
                // Both values are applied, the LoginDate key exists, and the GM panel is the last
                // of the open controllers.
                Assert.Equal("user 7 12 True UICtrlTopInfomation,UICtrlHome,UICtrlSavingPot,UICtrlMask,UICtrlGM\n", Plain(Call(game, "PrintUser")));
                Call(game, "TypeLetters");
                // Letters and an empty level cannot be parsed: each tap throws a FormatException,
                // so there are two, and the user keeps 7 and 12.
                string letters = game.Run("tap SetPower\ntap MaxLevel_Button");
                Assert.Equal(2, Lines(letters, "Exception: System.FormatException").Length);
                Assert.Contains("user 7 12", Call(game, "PrintUser"));
                game.Run("tap ResetAll_Button");
                // Resetting sets energy and level back to 10 and 1.
                Assert.Contains("user 10 1", Call(game, "PrintUser"));
                Call(game, "TypeNumbers");
                // Only SetPower is tapped, so the energy becomes 7 while the level stays 1.
                game.Run("tap SetPower");
                Assert.Contains("user 7 1", Call(game, "PrintUser"));
                game.Run("tap ClearAllDataBtn\ntap Close_Button");
                // Clearing the data removes LoginDate and resets the user, and closing takes the
                // GM panel off the controller list.
                Assert.Equal("user 10 1 False UICtrlTopInfomation,UICtrlHome,UICtrlSavingPot,UICtrlMask\n", Plain(Call(game, "PrintUser")));
                Assert.DoesNotContain("UICtrlGM", game.Run("show"));
            }
        }

        [Fact]
        public void BackPressWalksTheOpenScreensFromTheTop()
        {
            using (var game = Home())
            {
                Call(game, "PressBack");
                // The press is handled during the following frames, so the test waits before
                // reading the output.
                string output = game.Run("wait 1");
                // The walk runs from the list's end: "top" is asked but passes the press on,
                // "hidden" is skipped because it is inactive, the game's own screens pass it on,
                // and "bottom" consumes it, so "under" is never asked.
                Assert.Equal(new[] { "back top", "back bottom" }, Lines(output, "back"));
                Assert.DoesNotContain("Exception", output);
            }
        }

        /// <summary>Calls made inside the game's domain; each tells what it saw by printing.</summary>
        public static class InGame
        {
            private static AudioSource[] Sources()
            {
                // The Sound object carries two AudioSource components, the sound source first and
                // the loop source second.
                AudioSource[] sound = GameObject.Find("Launch/AudioRoot/Sound").GetComponents<AudioSource>();
                // The order here fixes the order of PrintSources' lines: music, sound, loop.
                return new[] { GameObject.Find("Launch/AudioRoot/Music").GetComponent<AudioSource>(), sound[0], sound[1] };
            }

            /// <summary>Prints for the music, sound and loop sources what each played since, and whether it plays.</summary>
            public static void PrintSources()
            {
                foreach (AudioSource source in Sources())
                {
                    // An empty Played list prints as "source " followed by the state, which gives
                    // the double space in "source  False".
                    Console.WriteLine("source " + string.Join(",", source.Played) + " " + source.isPlaying);
                    // Clearing after printing makes each print report only what has played since
                    // the previous one.
                    source.Played.Clear();
                }
            }

            public static void OneShots()
            {
                // Calls a one-shot with and without a volume, the unknown id 99 twice, and a
                // limited sound, then prints the sources.
                AudiosManager.Instance.PlayOneShot(AudioId.Button_Click);
                AudiosManager.Instance.PlayOneShot(AudioId.Game_Collect_Redpacket, 0.3f);
                AudiosManager.Instance.PlayOneShot(99);
                AudiosManager.Instance.PlayOneShot(99);
                LimitSound();
                PrintSources();
            }

            public static void UnloadClick()
            {
                // Unloads the click clip's data, so the next OneShots has to load it again when it
                // plays.
                Resources.Load<AudioClip>("Audio/Button_Click").UnloadAudioData();
            }

            public static void LimitSound()
            {
                AudiosManager.Instance.PlayLimitSound(AudioId.Game_Answer_Wrong);
            }

            public static void Loops()
            {
                // One plain loop and two limited loops, then two stops, with the sources printed
                // after each stop.
                AudiosManager.Instance.PlayLoopSound(AudioId.Button_Click);
                AudiosManager.Instance.PlayLoopSoundLimit(AudioId.Game_Answer_Wrong);
                AudiosManager.Instance.PlayLoopSoundLimit(AudioId.Game_Collect_Redpacket);
                AudiosManager.Instance.StopLoopSound();
                PrintSources();
                AudiosManager.Instance.StopLoopSound();
                PrintSources();
            }

            public static void Music()
            {
                // Home state, then game state, switches the music clip; the volumes set next are
                // read back at once.
                AudiosManager.Instance.OnHomeState();
                PrintSources();
                AudiosManager.Instance.OnGameState();
                AudiosManager.Instance.SetMusicVolume(-10f);
                AudiosManager.Instance.SetSoundVolume(-20f);
                Console.WriteLine("volume " + AudiosManager.Instance.GetMusicVolume() + " " + AudiosManager.Instance.GetSoundVolume());
                // The mutex sound stops the music while its clip plays; the test then waits about
                // 1 s to see the music come back.
                AudiosManager.Instance.PlayBGMutexSound(AudioId.Game_Answer_Wrong);
                PrintSources();
            }

            public static void OpenGM()
            {
                UIManager.Instance.OpenUI<UICtrlGM>();
                // The panel opens with 7 and 12 typed in, ready for the first taps.
                TypeNumbers();
            }

            public static void TypeNumbers()
            {
                Type("7", "12");
            }

            public static void TypeLetters()
            {
                // A non-numeric energy and an empty level, which the panel's parsing rejects.
                Type("x", "");
            }

            private static void Type(string energy, string level)
            {
                // The panel must already be open; otherwise Find returns null and the next line
                // throws.
                UIViewGM view = GameObject.Find("UICtrlGM(Clone)").GetComponent<UIViewGM>();
                view.EnergyCount_Input.text = energy;
                view.MaxLevel_Input.text = level;
            }

            public static void PrintUser()
            {
                // Prints energy, level, whether the LoginDate key exists, and the open
                // controllers' type names in list order.
                Console.WriteLine("user " + User.Instance.EnergyCount + " " + User.Instance.MaxLevel + " " + PlayerPrefs.HasKey("LoginDate")
                    + " " + string.Join(",", GUIManagerCommon.Instance.UIList.Select(ctrl => ctrl.GetType().Name)));
            }

            /// <summary>A screen that tells when it is asked about the back press.</summary>
            private class BackScreen : IUICtrlBase
            {
                /// <summary>
                /// Printed when the screen is asked about the back press, so the test can see the
                /// order in which screens are visited.
                /// </summary>
                private readonly string m_name;
                /// <summary>
                /// What AndroidBackPressed returns; true stops the walk at this screen.
                /// </summary>
                private readonly bool m_consumes;

                public BackScreen(string name, bool active, bool consumes)
                {
                    m_name = name;
                    IsActive = active;
                    m_consumes = consumes;
                }

                /// <summary>
                /// Set once by the constructor; the walk skips a screen that is not active.
                /// </summary>
                public bool IsActive { get; }

                public bool AndroidBackPressed()
                {
                    Console.WriteLine("back " + m_name);
                    return m_consumes;
                }

                /// <summary>
                /// Only the back press is under test, so the other members do nothing.
                /// </summary>
                public void Attach(UIProxyBase proxy, GameObject root) { }
                public void Open(UIDataBase data) { }
                public void Close() { }
                public void OnDestroy() { }
                public void Tick() { }
            }

            public static void PressBack()
            {
                // Changes the live controller list, so the fake screens sit among the real ones.
                var list = GUIManagerCommon.Instance.UIList;
                // Two inserts at index 0 leave "under" at the very bottom with "bottom" above it.
                list.Insert(0, new BackScreen("bottom", true, true));
                list.Insert(0, new BackScreen("under", true, true));
                // Added at the end, so these two are the topmost, with "top" last of all.
                list.Add(new BackScreen("hidden", false, true));
                list.Add(new BackScreen("top", true, false));
                // Escape is the Android back key in Unity; the press is handled by the game's
                // update during the test's following wait.
                Input.SetKeyDown(KeyCode.Escape);
            }
        }

        /// <summary>
        /// Runs an InGame method by name inside the session and returns what it printed.
        /// </summary>
        private static string Call(GameSession game, string method)
        {
            return game.Invoke(typeof(InGame), method);
        }

        /// <summary>
        /// Strips carriage returns so exact Equal comparisons against "\n"-terminated text hold on
        /// any line ending.
        /// </summary>
        private static string Plain(string output)
        {
            return output.Replace("\r", "");
        }
    }
}
