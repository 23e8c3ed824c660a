/*
 * Drives the top information bar through host messages and taps, then reads the printed scene and
 * the host calls it produces. The tests cover the counters, the bar's taps, the withdraw guide and
 * highlight mask, the layout switch between home and a level, and collect animations flying coins,
 * cash and ingots to their counters. They also cover the saving pot on each screen and the head
 * picture's download and cache. Each test starts a session, waits one second and sends the status
 * message, optionally with a head URL. TopBarProbe runs inside the game's domain through
 * GameSession.Invoke to move objects, add components and print state that text commands cannot
 * reach.
 */
using System;
using System.Collections;
using System.IO;
using System.Net;
using System.Reflection;
using System.Threading;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Issue 6: the top bar, the coin fly-in, the saving pot and the head image, from the start.
    /// </summary>
    public class TopBarTests
    {
        /// <summary>
        /// Path prefix that every top bar object carries in the show output.
        /// </summary>
        private const string Top = "UICtrlTopInfomation(Clone)/";
        /// <summary>
        /// Taps the home start button, then runs the session's level-loading commands.
        /// </summary>
        private const string EnterLevel = "tap StartGameBtn\n" + GameSession.LoadLevel;

        /// <summary>
        /// Waits a second for home, then sends GameSession.Status with its empty head_img_url
        /// replaced by head; the default empty head leaves the message as it is. The caller owns
        /// the returned session and must dispose it.
        /// </summary>
        private static GameSession Start(out string output, string head = "")
        {
            var game = GameSession.Start();
            output = game.Run("wait 1\n" + GameSession.Status.Replace("\"head_img_url\":\"\"", "\"head_img_url\":\"" + head + "\""));
            return game;
        }

        /// <summary>Runs frames until the energy icon has reached the start button and the level is on.</summary>
        private static string Enter(GameSession game)
        {
            string output = game.Run(EnterLevel);
            // Runs 0.02 s frames, at most 200 of them (4 s of game time), until the host has been
            // told onLeaveHome. The output gathered so far is returned whether or not that
            // happened.
            for (int i = 0; i < 200 && !output.Contains("onLeaveHome()"); i++)
            {
                output += game.Run("wait 0.02");
            }
            return output;
        }

        [Fact]
        public void CountersFollowTheHost()
        {
            using (var game = Start(out _))
            {
                // Full power (10 of 10) should show the full marker and hide the countdown. Level
                // 7 and an enabled cash entry with a total of 12.5 should show their parents.
                string output = game.Run("send OnRefreshCoinValueEvent {\"value\":1500}\n" +
                    "send OnUpdatePowerValueEvent {\"current_power\":10,\"max_power\":10,\"power_up_last_time\":0,\"power_up_interval\":300}\n" +
                    "send OnSetUserLevelEvent {\"level\":7}\nsend OnShowCashRedPacketEnterEvent {\"enabled\":true,\"total\":12.5}\nwait 1.1\nshow");
                Assert.Contains(Top + "CoinCount text=\"1500\"", output);
                Assert.Contains(Top + "LifeCount text=\"10\"", output);
                Assert.Contains(Top + "FullLifeObj", output);
                Assert.DoesNotContain(Top + "LifeRemindTime", output);
                // The \r characters are removed so the adjacent-line checks hold on either line
                // ending; each text line must be followed directly by its parent in the show
                // output.
                Assert.Contains(Top + "Level text=\"7\"\n" + Top + "LevelParent", output.Replace("\r", ""));
                Assert.Contains(Top + "CashParentRect\n" + Top + "CashCount text=\"12.5元\"", output.Replace("\r", ""));

                // Level 0 and a disabled cash entry should hide their parents and clear the cash
                // text. With 4 of 10 power, the check pins only the start of the countdown, 01:0,
                // so its last digit may change between frames.
                output = game.Run("send OnSetUserLevelEvent {\"level\":0}\nsend OnShowCashRedPacketEnterEvent {\"enabled\":false,\"total\":12.5}\n" +
                    "send OnUpdatePowerValueEvent {\"current_power\":4,\"max_power\":10,\"power_up_last_time\":65,\"power_up_interval\":300}\nwait 1.1\nshow");
                Assert.DoesNotContain(Top + "LevelParent", output);
                Assert.DoesNotContain(Top + "CashParentRect", output);
                Assert.Contains(Top + "CashCount text=\"\"", output);
                // Below the maximum the countdown is back and the marker is gone.
                Assert.Contains(Top + "LifeRemindTime text=\"01:0", output);
                Assert.DoesNotContain(Top + "FullLifeObj", output);
                Assert.DoesNotContain("Exception", output);
            }
        }

        [Fact]
        public void TopBarTapsTellTheHost()
        {
            using (var game = Start(out _))
            {
                // The cash entry is enabled first so its withdraw button can be tapped. Each tap
                // must produce its host call in this order, and with no guide open TixianBtn sends
                // only onClickCoinValue.
                string output = game.Run("send OnShowCashRedPacketEnterEvent {\"enabled\":true,\"total\":1}\n" +
                    "tap TixianBtn\ntap LifeParentRect\ntap HeadParent\ntap CashTiXianBtn");
                Assert.Contains("host <- onClickCoinValue()\nhost <- onShowPowerDescDialog()\nhost <- onClickHeadImg()\nhost <- onClickCashRedPacketEnter()", output.Replace("\r", ""));
                Assert.DoesNotContain("onClickWithdrawGuide", output);
            }
        }

        [Fact]
        public void WithdrawGuideAndHighlight()
        {
            using (var game = Start(out string output))
            {
                // The top bar's black mask starts hidden.
                Assert.DoesNotContain("BlackMask", output + game.Run("show"));
                // The guide event is confirmed to the host, opens the guide's tips text and puts a
                // hand under TixianBtn.
                output = game.Run("send OnShowWithDrawGuideEvent {}\nshow");
                Assert.Contains("host <- onShowWithdrawGuideSuccess()", output);
                Assert.Contains("UICtrlGuide(Clone)/Tips text=\"赚取的红包在这里<color=\"orange\">提现</color>哦\"", output);
                Assert.Contains(Top + "TixianBtn/Hand", output);

                // While the guide is open, a tap on TixianBtn sends onClickCoinValue and then
                // onClickWithdrawGuide, and the guide closes.
                output = game.Run("tap TixianBtn\nshow");
                Assert.Contains("host <- onClickCoinValue()\nhost <- onClickWithdrawGuide()", output.Replace("\r", ""));
                Assert.DoesNotContain("UICtrlGuide", output);
                // Once the guide is closed, the button is a plain coin button again.
                output = game.Run("tap TixianBtn");
                Assert.Contains("onClickCoinValue()", output);
                Assert.DoesNotContain("onClickWithdrawGuide", output);

                // high_light 1 raises CoinParent and 0 raises LifeParentRect. PrintHighlight
                // reports a raised object as having a Canvas with overrideSorting True and order
                // 2450, and a flat one as having no Canvas at all. Hiding one target before
                // showing the other leaves only the new one raised.
                output = game.Run("send OnShowHighLightMaskEvent {\"high_light\":1,\"visible\":true}\nshow");
                Assert.Contains(Top + "BlackMask", output);
                Assert.Contains("CoinParent raised True 2450\nLifeParentRect flat", game.Invoke(typeof(TopBarProbe), "PrintHighlight").Replace("\r", ""));
                output = game.Run("send OnShowHighLightMaskEvent {\"high_light\":1,\"visible\":false}\nsend OnShowHighLightMaskEvent {\"high_light\":0,\"visible\":true}\nshow");
                Assert.Contains("CoinParent flat\nLifeParentRect raised True 2450", game.Invoke(typeof(TopBarProbe), "PrintHighlight").Replace("\r", ""));
                output += game.Run("send OnShowHighLightMaskEvent {\"high_light\":0,\"visible\":false}\nshow");
                Assert.Contains("CoinParent flat\nLifeParentRect flat", game.Invoke(typeof(TopBarProbe), "PrintHighlight").Replace("\r", ""));
                // Output from the earlier show, where the mask was still visible, is accumulated
                // too, so only the text after the last top bar root line is checked.
                Assert.DoesNotContain("BlackMask", output.Substring(output.LastIndexOf("UICtrlTopInfomation(Clone)\n", StringComparison.Ordinal)));
                Assert.DoesNotContain("Exception", output);
            }
        }

        [Fact]
        public void WithdrawGuideUsesAndKeepsTheButtonsOwnCanvas()
        {
            using (var game = Start(out _))
            {
                // The button gets its own Canvas before the guide opens. After a refresh and a
                // tap, it must still hold exactly that one Canvas and no GraphicRaycaster.
                game.Invoke(typeof(TopBarProbe), "GiveTixianACanvas");
                game.Run("send OnShowWithDrawGuideEvent {}");
                game.Invoke(typeof(TopBarProbe), "RefreshGuide");
                Assert.Contains("onClickWithdrawGuide()", game.Run("tap TixianBtn\nwait 0.1"));
                Assert.Equal("canvases 1 own True raycasters 0\n", game.Invoke(typeof(TopBarProbe), "PrintTixianCanvas").Replace("\r", ""));
            }
        }

        [Fact]
        public void LayoutFollowsTheScreen()
        {
            using (var game = Start(out _))
            {
                // Enter returns as soon as onLeaveHome is seen, so the waits below are counted
                // from that moment. At 0.35 s the bar's Root is hidden, the big red packet icon
                // replaces the small one and the head is gone.
                string output = Enter(game);
                Assert.Contains("host <- onLeaveHome()", output);
                output = game.Run("wait 0.35\nshow");
                Assert.DoesNotContain(Top + "Root", output);
                Assert.Contains(Top + "RedPacketIconBig", output);
                Assert.DoesNotContain(Top + "RedPacketIconSmall", output);
                Assert.DoesNotContain(Top + "HeadParent", output);
                Assert.Contains("UICtrlGame(Clone)/LevelNumber_Txt text=\"第3关\"", output);
                // Back after 0.45 s.
                output = game.Run("wait 0.12\nshow");
                Assert.Contains(Top + "Root", output);

                // Going home brings back the small red packet icon and the head, and removes the
                // big icon.
                output = game.Run("tap GoHome_Button\nshow");
                Assert.Contains("host <- onBackToHome()", output);
                Assert.Contains(Top + "RedPacketIconSmall", output);
                Assert.Contains(Top + "HeadParent", output);
                Assert.DoesNotContain(Top + "RedPacketIconBig", output);
                Assert.DoesNotContain("Exception", output);
            }
        }

        [Fact]
        public void CollectAnimationFliesToItsCounter()
        {
            using (var game = Start(out _))
            {
                // Each flyer target gets its own x: the small red packet at 1, the saving pot
                // ingot at 2 and the cash icon at 3. PrintTarget's x therefore names the counter a
                // flyer aims at.
                game.Invoke(typeof(TopBarProbe), "PlaceTargets");
                // Type 1 with gap 0 flies coins to the coin counter, which then reads 2000, and no
                // tip pop opens.
                string output = game.Run("send OnShowCollectAnimEvent {\"type\":1,\"value\":2000,\"gap\":0}\nshow");
                Assert.Contains("UICtrlCommonCoinGet(Clone)/CoinFly", output);
                Assert.Contains("target 1", game.Invoke(typeof(TopBarProbe), "PrintTarget"));
                output = game.Run("wait 1\nshow");
                Assert.Contains(Top + "CoinCount text=\"2000\"", output);
                Assert.DoesNotContain("UICtrlCommonCoinGet", output);
                Assert.DoesNotContain("UICtrlTipPop", output);

                // Cash goes from 12.5 to 13.5, and gap 1 shows a +1 tip pop that is gone within a
                // further 0.6 s.
                output = game.Run("send OnShowCashRedPacketEnterEvent {\"enabled\":true,\"total\":12.5}\nsend OnShowCollectAnimEvent {\"type\":3,\"value\":13.5,\"gap\":1}\nshow");
                Assert.Contains("UICtrlCommonCoinGet(Clone)/CashFly", output);
                Assert.Contains("target 3", game.Invoke(typeof(TopBarProbe), "PrintTarget"));
                output = game.Run("wait 0.8\nshow");
                Assert.Contains(Top + "CashCount text=\"13.5元\"", output);
                Assert.Contains("UICtrlTipPop(Clone)/Txt text=\"+1\"", output);
                Assert.DoesNotContain("UICtrlTipPop", game.Run("wait 0.6\nshow"));

                // Ingots fly to the saving pot; 25000 shows there as 2.5元, and gap 5000 becomes
                // the +5000 tip.
                output = game.Run("send OnShowCollectAnimEvent {\"type\":2,\"value\":25000,\"gap\":5000}\nshow");
                Assert.Contains("UICtrlCommonCoinGet(Clone)/IngotFly", output);
                Assert.Contains("target 2", game.Invoke(typeof(TopBarProbe), "PrintTarget"));
                output = game.Run("wait 0.8\nshow");
                Assert.Contains("UICtrlSavingPot(Clone)/SavingPotCount text=\"2.5元\"", output);
                Assert.Contains("UICtrlTipPop(Clone)/Txt text=\"+5000\"", output);
                Assert.DoesNotContain("UICtrlCommonCoinGet", output);

                // A type the screen has no flyer for closes it at once.
                output = game.Run("send OnShowCollectAnimEvent {\"type\":4,\"value\":1,\"gap\":0}\nshow\nsend OnShowCollectAnimEvent {bad");
                Assert.DoesNotContain("UICtrlCommonCoinGet", output);
                Assert.Contains("host <- onUnityCrash(OnShowCollectAnimEvent :", output);
                Assert.DoesNotContain("Exception", output);
            }
        }

        [Fact]
        public void SavingPotOnEveryScreen()
        {
            using (var game = Start(out string output))
            {
                // The host is told the ingot icon position (0, 1920) at start, and again on
                // entering a level and after the upgrade step.
                Assert.Contains("host <- setIngotsIconPosition(0, 1920)", output);
                // 25000 ingots display as 2.5元 here and 30000 as 3元 later, while 500 is shown as
                // the raw count.
                output = game.Run("send OnSetIngotsValueEvent {\"ingots_value\":25000}\nshow\ntap IconRoot");
                Assert.Contains("UICtrlSavingPot(Clone)/SavingPotCount text=\"2.5元\"", output);
                Assert.Contains("host <- onClickIngotsIcon()", output);
                // Below the ratio the raw count shows.
                Assert.Contains("SavingPotCount text=\"500\"", game.Run("send OnSetIngotsValueEvent {\"ingots_value\":500}\nshow"));

                output = Enter(game);
                Assert.Contains("host <- setIngotsIconPosition(0, 1920)", output);
                // On the game screen the pot shows after its delay.
                output = game.Run("wait 0.6\nshow");
                Assert.Contains("UICtrlGame(Clone)", output);
                Assert.Contains("UICtrlSavingPot(Clone)/MainRoot_Trans", output);

                // GameSession.Upgrade's commands move the game on to the complete screen, where
                // the pot still updates and still forwards its tap to the host.
                output = game.Run(GameSession.Upgrade + "\n" +
                    "send OnSetIngotsValueEvent {\"ingots_value\":30000}\nshow\ntap IconRoot");
                Assert.Contains("host <- setIngotsIconPosition(0, 1920)", output);
                Assert.Contains("UICtrlComplete(Clone)", output);
                Assert.Contains("UICtrlSavingPot(Clone)/SavingPotCount text=\"3元\"", output);
                Assert.Contains("host <- onClickIngotsIcon()", output);
                Assert.DoesNotContain("Exception", output);
            }
        }

        [Fact]
        public void HeadDownloadAnsweredNotFoundSavesNothingAndCallsBackFalse()
        {
            using (var game = Start(out _))
            {
                // The 404 answer comes from a listener callback on another thread, so real 20 ms
                // sleeps are mixed with game frames, up to 250 rounds, until the callback has
                // printed.
                string output = game.Invoke(typeof(TopBarProbe), nameof(TopBarProbe.DownloadMissingHead));
                for (int i = 0; i < 250 && !output.Contains("downloaded "); i++)
                {
                    Thread.Sleep(20);
                    output += game.Run("wait 0.02");
                }
                Assert.Contains("downloaded False, saved False", output);
            }
        }

        [Fact]
        public void HeadShowsTheCachedPictureAndKeepsItWhenTheDownloadFails()
        {
            // A unique loopback URL on port 1. HaveTargetPicture gives its cache path, where a
            // small file is written so the head is found cached; the finally block removes it
            // again.
            string url = "https://127.0.0.1:1/head-" + Guid.NewGuid() + ".png";
            string path;
            new User().HaveTargetPicture(url, out path);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllBytes(path, new byte[] { 0x89, 0x50, 0x4E, 0x47 });
            try
            {
                using (var game = Start(out string output, url))
                {
                    // The cached file is read by a web request on its own thread.
                    for (int i = 0; i < 250 && !output.Contains(Top + "HeadImg sprite="); i++)
                    {
                        Thread.Sleep(20);
                        output = game.Run("wait 0.02\nshow");
                    }
                    Assert.Contains(Top + "HeadImg sprite=file://" + path, output);

                    // An https head that cannot be reached (a closed loopback port) changes nothing.
                    output = game.Run(GameSession.Status.Replace("\"head_img_url\":\"\"", "\"head_img_url\":\"https://127.0.0.1:1/none.png\""));
                    for (int i = 0; i < 25; i++)
                    {
                        Thread.Sleep(20);
                        output += game.Run("wait 0.02");
                    }
                    output += game.Run("show");
                    Assert.Contains(Top + "HeadImg sprite=file://" + path, output);
                    Assert.DoesNotContain("Exception", output);
                }
            }
            finally
            {
                File.Delete(path);
            }
        }
    }

    /// <summary>Run inside the game's domain through GameSession.Invoke.</summary>
    public static class TopBarProbe
    {
        /// <summary>Downloads a head picture from a server on 127.0.0.1 that answers 404.</summary>
        public static void DownloadMissingHead()
        {
            // Listens on a free local URL and answers the first request with status 404, a
            // two-byte body and a closed response.
            string url = NetTests.FreeUrl();
            var listener = new HttpListener();
            listener.Prefixes.Add(url);
            listener.Start();
            listener.BeginGetContext(result =>
            {
                HttpListenerResponse answer = listener.EndGetContext(result).Response;
                answer.StatusCode = 404;
                answer.OutputStream.Write(new byte[] { 110, 111 }, 0, 2);
                answer.Close();
            }, null);
            // A fresh name under persistentDataPath, so no file from another run can make the
            // saved flag True.
            string path = Path.Combine(Application.persistentDataPath, "head-" + Guid.NewGuid());
            Action<bool> done = ok => Console.WriteLine("downloaded " + ok + ", saved " + File.Exists(path));
            // DownloadHeader is a private instance method, so it is found by reflection and its
            // coroutine is started on AppFacade. The callback prints the success flag and whether
            // the file now exists.
            MethodInfo download = typeof(User).GetMethod("DownloadHeader", BindingFlags.NonPublic | BindingFlags.Instance);
            AppFacade.Instance.StartCoroutine((IEnumerator)download.Invoke(User.Instance, new object[] { url, path, done }));
        }

        public static void PrintHighlight()
        {
            foreach (string name in new[] { "CoinParent", "LifeParentRect" })
            {
                // Both objects must be active for GameObject.Find to return them. A raised object
                // is recognised by the Canvas it carries.
                Canvas canvas = GameObject.Find(name).GetComponent<Canvas>();
                Console.WriteLine(name + (canvas == null ? " flat" : " raised " + canvas.overrideSorting + " " + canvas.sortingOrder));
            }
        }

        /// <summary>
        /// Keeps the Canvas added by GiveTixianACanvas so PrintTixianCanvas can check that the
        /// button still holds that same instance.
        /// </summary>
        private static Canvas s_ownCanvas;

        public static void GiveTixianACanvas() => s_ownCanvas = GameObject.Find("TixianBtn").AddComponent<Canvas>();

        /// <summary>
        /// Finds the open guide in GUIManagerCommon's UI list and refreshes it. The guide must
        /// already be open, because Find returns null otherwise.
        /// </summary>
        public static void RefreshGuide() => ((UICtrlGuide)GUIManagerCommon.Instance.UIList.Find(ui => ui is UICtrlGuide)).Refresh();

        public static void PrintTixianCanvas()
        {
            GameObject button = GameObject.Find("TixianBtn");
            Console.WriteLine("canvases " + button.GetComponents<Canvas>().Length + " own " + (button.GetComponent<Canvas>() == s_ownCanvas) +
                " raycasters " + button.GetComponents<UnityEngine.UI.GraphicRaycaster>().Length);
        }

        public static void PlaceTargets()
        {
            GameObject.Find("RedPacketIconSmall").transform.position = new Vector3(1, 0, 0);
            GameObject.Find("CashIconObj").transform.position = new Vector3(3, 0, 0);
            GameObject.Find("SavingPotIngot").transform.position = new Vector3(2, 0, 0);
        }

        public static void PrintTarget()
        {
            // Prints the x of the collect screen's current target position, which PlaceTargets
            // made unique for each counter.
            Console.WriteLine("target " + UIManager.Instance.GetUIData<UIProxyCommonCoinGet, UICommonCoinGet>().TargetPos.x);
        }
    }
}
