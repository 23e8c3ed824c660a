/*
 * Drives the home screen through GameSession: each test starts a fresh game in its own domain,
 * sends the host's status and further host events with send, and plays the game with tap, wait and
 * show. Checks read only the printed text. Calls back to the host appear as "host <- name(args)"
 * lines, and show lists objects by path with their text or sprite. Shown cuts a run's output at
 * each show, and Position reads the coordinates that HomeProbe prints after running inside the
 * game's domain through Invoke.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The home screen's jobs (issue 4), each run from the start's commands after the host's game
    /// status, as the host joins the game.
    /// </summary>
    public class HomeTests
    {
        private const string Status = GameSession.Status;
        private const string Home = "UICtrlHome(Clone)/";
        private const string Top = "UICtrlTopInfomation(Clone)/";

        /// <summary>The game started and the status sent, with what it printed so far dropped.</summary>
        private static GameSession Started(string status = Status)
        {
            var game = GameSession.Start();
            // Run's output is cleared each time it is read, so the start-up lines are dropped here
            // and a test's first Run sees only its own lines.
            game.Run("wait 1\n" + status);
            return game;
        }

        private static string[] Lines(string output)
        {
            // Both separators are split on and empty entries dropped, so Windows and Unix line
            // ends give the same lines.
            return output.Split(new[] { '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries);
        }

        /// <summary>The part of a run's output after its n-th `show` begins (0: before the first).</summary>
        private static string Shown(string output, int n)
        {
            // The marker is the top bar's root line, which heads each show's listing, so part 1 is
            // the first show's listing. An n past the last show yields an empty string, which
            // makes any Contains check on it fail.
            string[] parts = output.Split(new[] { "UICtrlTopInfomation(Clone)" + Environment.NewLine }, StringSplitOptions.None);
            return n < parts.Length ? parts[n] : "";
        }

        private static Vector2 Position(string output)
        {
            // The last pos line wins, and both numbers are parsed with the invariant culture to
            // match HomeProbe's invariant printing.
            string[] pos = Lines(output).Last(line => line.StartsWith("pos ")).Split(' ');
            return new Vector2(float.Parse(pos[1], CultureInfo.InvariantCulture), float.Parse(pos[2], CultureInfo.InvariantCulture));
        }

        [Fact]
        public void GameStatusFillsHomeAndTopBarAndLivesRefill()
        {
            using (var game = GameSession.Start())
            {
                // The status gives 5 of 10 lives with 3 s until the next one, so the timer shows
                // 00:03. After wait 4 the life has arrived, making 6, and the timer restarts at
                // the 300 s interval as 05:00.
                string output = game.Run("wait 1\n" + Status + "\nshow\nwait 4\nshow");
                Assert.Contains("host <- onRefreshGameStatusFinished()", output);
                string first = Shown(output, 1);
                // user_unlock_level 2 sets the role's level and sprite, while the tree, house and
                // mount take their level-1 sprites from the status.
                Assert.Contains(Home + "RoleLevelTxt text=\"Lv2\"", first);
                Assert.Contains(Home + "RoleOfficialTxt text=\"穷书生\"", first);
                Assert.Contains(Home + "RoleImg sprite=Images/RoleSkin/ui_role_2", first);
                Assert.Contains(Home + "Tree sprite=Images/TreeSkin/ui_tree_1", first);
                Assert.Contains(Home + "HouseImg sprite=Images/HouseSkin/ui_house_1", first);
                Assert.Contains(Home + "Mount sprite=Images/MountSkin/ui_mount_1", first);
                Assert.Contains(Home + "UnLockTxt text=\"还差<color=#d53a26>3</color>关解锁新官职\"", first);
                Assert.Contains(Top + "CoinCount text=\"1200\"", first);
                Assert.Contains(Top + "LifeCount text=\"5\"", first);
                Assert.Contains(Top + "LifeRemindTime text=\"00:03\"", first);
                Assert.Contains(Top + "LifeCount text=\"6\"", Shown(output, 2));
                Assert.Contains(Top + "LifeRemindTime text=\"05:00\"", Shown(output, 2));

                // Resending the status with no lives makes the start button ask the host for the
                // more-power dialog instead of starting play.
                output = game.Run(Status.Replace("\"current_power\":5", "\"current_power\":0") + "\ntap StartGameBtn");
                Assert.Contains("host <- onShowMorePowerDialog()", output);
                Assert.DoesNotContain("onClickStartPlay", output);
                Assert.DoesNotContain("Exception", output);
            }
        }

        [Fact]
        public void StartGameButtonStartsPlay()
        {
            using (var game = Started())
            {
                string output = game.Run("tap StartGameBtn");
                Assert.Contains("host <- onClickStartPlay()", output);
                Assert.DoesNotContain("onShowMorePowerDialog", output);
            }
        }

        [Fact]
        public void SkinUpgradeChangesRoleUnderTheMaskAndFailureOnlyLiftsIt()
        {
            // Skin type 1 is the role: the success result below moves its level, title and sprite
            // to level 3.
            const string button = "send OnRefreshSkinUpgradeButtonEvent {\"can_upgrade\":true,\"upgrade_skin_type\":1,\"upgrade_skin_level\":3,\"need_watch_ad\":false}";
            const string result = "send OnSkinUpgradeResultEvent {\"success\":true,\"upgrade_skin_type\":1,\"upgrade_skin_level\":3}";
            using (var game = Started())
            {
                string output = game.Run(button + "\nshow");
                Assert.Contains(Home + "Update_Button", output);
                output = game.Run("tap Update_Button\nshow");
                Assert.Contains("host <- onClickSkinUpgrade(1, 3)", output);
                Assert.DoesNotContain(Home + "Update_Button", output);
                // The mask appears once the upgrade is requested and stays until a result arrives.
                Assert.Contains("UICtrlMask(Clone)/Mask", output);
                output = game.Run(result + "\nwait 2\nshow");
                Assert.Contains(Home + "RoleLevelTxt text=\"Lv3\"", output);
                Assert.Contains(Home + "RoleOfficialTxt text=\"童生\"", output);
                Assert.Contains(Home + "RoleImg sprite=Images/RoleSkin/ui_role_3", output);
                Assert.DoesNotContain("UICtrlMask(Clone)/Mask", output);
            }
            using (var game = Started())
            {
                // Replace turns success to false. A failed result still lifts the mask, but the
                // role keeps Lv2 and its sprite.
                string output = game.Run(button + "\ntap Update_Button\n" + result.Replace("true", "false") + "\nwait 2\nshow");
                Assert.DoesNotContain("UICtrlMask(Clone)/Mask", output);
                Assert.Contains(Home + "RoleLevelTxt text=\"Lv2\"", output);
                Assert.Contains(Home + "RoleImg sprite=Images/RoleSkin/ui_role_2", output);
                Assert.DoesNotContain("Exception", output);
            }
        }

        [Fact]
        public void RedPacketButtonCountsTapsUpToTheDailyLimit()
        {
            using (var game = Started())
            {
                // Two counted taps per round, one round per pop, and one pop a day. The second tap
                // pops the dialog. After that the daily limit stops further dialogs, while every
                // tap is still reported.
                game.Run("send OnShowReceiveCashEnterEvent {\"full_click_num\":2,\"show_popup_round_min\":1,\"show_popup_round_max\":1,\"popup_daily_limit\":1}");
                string output = game.Run("tap RedPacketBtn");
                Assert.Contains("host <- onClickReceiveCash()", output);
                Assert.DoesNotContain("onShowReceiveCashDialog", output);
                output = game.Run("tap RedPacketBtn");
                Assert.Contains("host <- onClickReceiveCash()", output);
                Assert.Contains("host <- onShowReceiveCashDialog()", output);
                output = game.Run("tap RedPacketBtn\ntap RedPacketBtn");
                Assert.Equal(2, Lines(output).Count(line => line == "host <- onClickReceiveCash()"));
                Assert.DoesNotContain("onShowReceiveCashDialog", output);
            }
        }

        [Fact]
        public void WithdrawBubbleShowsBothAmountsOrTheShortTextAndHides()
        {
            const string bubble = "send OnRefreshWithdrawBubbleEvent {\"visible\":true,\"cash_num\":\"0.3\",\"next_cash_diff\":\"0.1\"}";
            using (var game = Started())
            {
                string output = game.Run(bubble + "\nshow");
                Assert.Contains(Home + "RedPacketTipTxt text=\"再赚<Color=#d53a26>0.1元</color>可提现<color=#d53a26><size=60>0.3元</size></color>\"", output);
                Assert.Contains(Home + "RedPacketTipParent", output);
                // Replacing "0.1" touches only next_cash_diff, since cash_num is "0.3". With a
                // zero difference, the text holds only the amount that can be withdrawn.
                output = game.Run(bubble.Replace("0.1", "0") + "\nshow\ntap RedPacketTipParent");
                Assert.Contains(Home + "RedPacketTipTxt text=\"可提现<color=#d53a26><size=60>0.3元</size></color>\"", output);
                Assert.Contains("host <- onClickWithdrawBubble()", output);
                // With visible false the whole bubble, parent included, disappears.
                output = game.Run(bubble.Replace("true", "false") + "\nshow");
                Assert.DoesNotContain(Home + "RedPacketTipParent", output);
            }
        }

        [Fact]
        public void MoneyTreeCountsDownThenShowsThePopButtonAndCanBeShaken()
        {
            using (var game = Started())
            {
                // Two shakes left and 3 s to wait: while counting down, the pop button stays
                // hidden and a tap reports False.
                string output = game.Run("send OnRefreshTreeTipEvent {\"last_times\":2,\"count_down_second\":3}\nshow\ntap Tree");
                Assert.Contains(Home + "TreeDownTime text=\"00:03\"", output);
                Assert.DoesNotContain(Home + "TreePopBtn", output);
                Assert.Contains("host <- onClickTree(False)", output);
                Assert.Contains(Home + "TreeDownTime text=\"00:02\"", game.Run("wait 1\nshow"));
                Assert.Contains(Home + "TreeDownTime text=\"00:01\"", game.Run("wait 1\nshow"));
                // After the third second the countdown text is empty, the pop button shows, and a
                // tap reports True.
                output = game.Run("wait 1\nshow\ntap Tree");
                Assert.Contains(Home + "TreeDownTime text=\"\"", output);
                Assert.Contains(Home + "TreePopBtn", output);
                Assert.Contains("host <- onClickTree(True)", output);
            }
        }

        [Fact]
        public void TaskRedDotAndTaskAndRankEntries()
        {
            using (var game = Started())
            {
                // The red dot is off until the host's task entry event turns it on.
                Assert.DoesNotContain(Home + "TaskBtnRed", game.Run("show"));
                string output = game.Run("send OnRefreshTaskEntryEvent {\"show_red_dot\":true}\nshow\ntap TaskBtn\ntap RankBtn");
                Assert.Contains(Home + "TaskBtnRed", output);
                Assert.Contains("host <- onClickTaskEntry()", output);
                Assert.Contains("host <- onClickRankDetailEntry()", output);
            }
        }

        [Fact]
        public void BalloonMovesAndBouncesInsideTheScreenAndHides()
        {
            using (var game = Started())
            {
                // Seeding before the bubble event makes the direction drawn at spawn the same in
                // every run.
                game.Invoke(typeof(HomeProbe), "Seed");
                string output = game.Run("send OnRefreshBubbleEvent {\"visible\":true}\nshow");
                Assert.Contains("UICtrlBalloon(Clone)/BalloonRect", output);
                Vector2 start = Position(game.Invoke(typeof(HomeProbe), "Balloon"));
                game.Run("wait 1");
                Vector2 moved = Position(game.Invoke(typeof(HomeProbe), "Balloon"));
                // At most 200 units a second (less if it turned at a wall), a frame either side.
                Assert.InRange((moved - start).magnitude, 50f, 205f);
                // 15 s is a longer path than the screen's diagonal, so it meets a wall at least once.
                bool bounced = false;
                for (int i = 0; i < 15; i++)
                {
                    game.Run("wait 1");
                    Vector2 pos = Position(game.Invoke(typeof(HomeProbe), "Balloon"));
                    // The balloon's anchored centre must stay within these bounds.
                    Assert.InRange(pos.x, -545f, 545f);
                    Assert.InRange(pos.y, -965f, 965f);
                    Vector2 step = pos - moved, last = moved - start;
                    // A turn counts when the angle between this second's step and the last one
                    // exceeds the angle whose cosine is 0.99, about 8 degrees. In that case the
                    // dot product falls below 0.99 times the product of the two lengths.
                    bounced |= step.x * last.x + step.y * last.y < 0.99f * step.magnitude * last.magnitude;
                    start = moved;
                    moved = pos;
                }
                Assert.True(bounced);
                Assert.Contains("host <- onClickBubble()", game.Run("tap BalloonRect"));
                Assert.DoesNotContain("BalloonRect", game.Run("send OnRefreshBubbleEvent {\"visible\":false}\nshow"));
            }
        }

        [Fact]
        public void LanternRisesAndIsTappedOrGoesAtTheTop()
        {
            using (var game = Started())
            {
                string output = game.Run("send OnShowBalloonRedPacketEvent {}\nshow");
                Assert.Contains("host <- onCreateBalloonRedPacketSuccess()", output);
                Assert.Contains("UICtrlLantern(Clone)/SelfRect", output);
                float low = Position(game.Invoke(typeof(HomeProbe), "Lantern")).y;
                // One already flying is not restarted nor reported again.
                Assert.DoesNotContain("onCreateBalloonRedPacketSuccess", game.Run("wait 1\nsend OnShowBalloonRedPacketEvent {}"));
                // The lantern rises about 180 units a second. Being 170 to 190 higher one second
                // later shows that the repeated event did not reset it.
                Assert.InRange(Position(game.Invoke(typeof(HomeProbe), "Lantern")).y - low, 170f, 190f);
                output = game.Run("tap SelfRect\nshow");
                Assert.Contains("host <- onClickBalloonRedPacket()", output);
                Assert.DoesNotContain("UICtrlLantern(Clone)", output);

                // A new lantern left alone reaches the top within 12 s, is reported gone and is
                // removed without any tap.
                output = game.Run("send OnShowBalloonRedPacketEvent {}\nwait 12\nshow");
                Assert.Contains("host <- onCreateBalloonRedPacketSuccess()", output);
                Assert.Contains("host <- onBalloonRedPacketGone()", output);
                Assert.DoesNotContain("onClickBalloonRedPacket", output);
                Assert.DoesNotContain("UICtrlLantern(Clone)", output);
            }
        }

        [Fact]
        public void PlayGuideOpensOnStartButtonAndItsTapClosesIt()
        {
            using (var game = Started())
            {
                string output = game.Run("send OnShowPlayGuideEvent {}\nshow");
                Assert.Contains("host <- onShowPlayGuideSuccess()", output);
                Assert.Contains("UICtrlGuide(Clone)/Tips text=\"让我们开始挑战吧\"", output);
                // The guide puts its tip up and a hand on the start button. One tap on the button
                // both starts play and closes the guide.
                Assert.Contains(Home + "StartGameBtn/Hand", output);
                output = game.Run("tap StartGameBtn\nshow");
                Assert.Contains("host <- onClickStartPlay()", output);
                Assert.DoesNotContain("UICtrlGuide(Clone)", output);
                Assert.DoesNotContain("StartGameBtn/Hand", output);
            }
        }

        [Fact]
        public void MalformedGuardedMessageIsReportedAndTheGameGoesOn()
        {
            using (var game = Started())
            {
                string output = game.Run("send OnRefreshWithdrawBubbleEvent {bad\ntap StartGameBtn");
                // The guarded handler catches the bad JSON and reports it to the host with the
                // event name and the raw text. The next tap still reaches the host.
                Assert.Contains("host <- onUnityCrash(OnRefreshWithdrawBubbleEvent error , [message]", output);
                Assert.Contains("[jsonData]{bad)", output);
                Assert.Contains("host <- onClickStartPlay()", output);

                // An unguarded handler's error is only logged, and the old status stays.
                output = game.Run("send OnGetGameStatusSuccessEvent {bad\ntap StartGameBtn\nshow");
                Assert.Contains("Exception: Newtonsoft.Json.JsonReaderException", output);
                Assert.DoesNotContain("onUnityCrash", output);
                Assert.Contains("host <- onClickStartPlay()", output);
                Assert.Contains(Home + "RoleLevelTxt text=\"Lv2\"", output);
            }
        }

        [Fact]
        public void FullLivesShowTheFullMarkAndTheUnlockTextFollowsTheRewardLevelAndType()
        {
            // Lives at the maximum of 10 show the full mark with no timer, and a first reward
            // level of 0 hides the unlock text.
            using (var game = Started(Status.Replace("\"current_power\":5", "\"current_power\":10").Replace("\"future_first_reward_level\":5", "\"future_first_reward_level\":0")))
            {
                string output = game.Run("wait 2\nshow");
                Assert.Contains(Top + "LifeCount text=\"10\"", output);
                Assert.Contains(Top + "FullLifeObj", output);
                Assert.DoesNotContain(Top + "LifeRemindTime", output);
                Assert.DoesNotContain(Home + "UnLockTxt", output);
                // The plain status brings back 5 lives and the timer. With reward type 4, the
                // unlock text takes the mount's wording instead of the title's (type 1), as
                // RefreshUnLockTxt does for SkinType.Mount.
                output = game.Run(Status.Replace("\"future_first_reward_type\":1", "\"future_first_reward_type\":4") + "\nshow");
                Assert.Contains(Home + "UnLockTxt text=\"还差<color=#d53a26>3</color>关解锁新座驾\"", output);
                Assert.DoesNotContain(Top + "FullLifeObj", output);
            }
        }

        [Fact]
        public void TreeSkinUpgradeWithAdButtonAndButtonGoneWhenNoUpgrade()
        {
            // Skin type 2 is the tree. need_watch_ad switches the button's image to its ad
            // variant.
            const string button = "send OnRefreshSkinUpgradeButtonEvent {\"can_upgrade\":true,\"upgrade_skin_type\":2,\"upgrade_skin_level\":2,\"need_watch_ad\":true}";
            using (var game = Started())
            {
                string output = game.Run(button + "\nshow\ntap Update_Button");
                Assert.Contains(Home + "UpdateImg sprite=Images/FlashUI/ui_home_button_shengji2", output);
                Assert.Contains("host <- onClickSkinUpgrade(2, 2)", output);
                // Replace turns every true in the button event to false, so can_upgrade and
                // need_watch_ad are both off and the button goes. Only the tree changes, and the
                // role keeps its level-2 sprite.
                output = game.Run("send OnSkinUpgradeResultEvent {\"success\":true,\"upgrade_skin_type\":2,\"upgrade_skin_level\":2}\nwait 2\n" + button.Replace("true", "false") + "\nshow");
                Assert.Contains(Home + "Tree sprite=Images/TreeSkin/ui_tree_2", output);
                Assert.Contains(Home + "RoleImg sprite=Images/RoleSkin/ui_role_2", output);
                Assert.DoesNotContain(Home + "Update_Button", output);
            }
        }

        [Fact]
        public void RedPacketTapsCountOnlyWithActivityAndEachRoundOfTheLimitPopsOnce()
        {
            using (var game = Started())
            {
                // Before any cash entry event, taps are reported but not counted toward a pop. The
                // pattern below therefore starts from zero.
                string output = game.Run("tap RedPacketBtn\ntap RedPacketBtn");
                Assert.Equal(2, Lines(output).Count(line => line == "host <- onClickReceiveCash()"));
                Assert.DoesNotContain("onShowReceiveCashDialog", output);
                game.Run("send OnShowReceiveCashEnterEvent {\"full_click_num\":1,\"show_popup_round_min\":2,\"show_popup_round_max\":2,\"popup_daily_limit\":2}");
                // With one tap per round and a pop every two rounds, taps 2 and 4 pop. The daily
                // limit of 2 then holds back taps 5 and 6.
                string[] pops = Enumerable.Range(0, 6).Select(i => game.Run("tap RedPacketBtn")).ToArray();
                Assert.Equal(new[] { false, true, false, true, false, false }, pops.Select(tap => tap.Contains("host <- onShowReceiveCashDialog()")));
            }
        }

        [Fact]
        public void TreeWithNoShakesLeftNeverPops()
        {
            using (var game = Started())
            {
                // With no shakes left, the pop button stays hidden even though no countdown runs.
                string output = game.Run("send OnRefreshTreeTipEvent {\"last_times\":0,\"count_down_second\":0}\nwait 1\nshow\ntap Tree");
                Assert.DoesNotContain(Home + "TreePopBtn", output);
                Assert.Contains("host <- onClickTree(False)", output);
            }
        }
    }

    /// <summary>Run inside the game's domain: prints the anchored position of the first active object of a name.</summary>
    public static class HomeProbe
    {
        private static void Print(string name)
        {
            // GameObject.Find returns only an active object, so call this while the object is
            // shown. The position is written with the invariant culture so that Position can parse
            // it back.
            var rect = (RectTransform)GameObject.Find(name).transform;
            Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "pos {0} {1}", rect.anchoredPosition.x, rect.anchoredPosition.y));
        }

        /// <summary>
        /// Seed 4 fixes UnityEngine.Random inside the game's domain, so the balloon takes the same
        /// path in every run.
        /// </summary>
        public static void Seed() { UnityEngine.Random.InitState(4); }

        public static void Balloon() { Print("BalloonRect"); }

        public static void Lantern() { Print("SelfRect"); }
    }
}
