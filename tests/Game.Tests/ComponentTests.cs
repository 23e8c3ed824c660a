/*
 * Drives the game's UI components inside a live game session and checks what they print, one
 * public static scenario method per Fact. Play gives each scenario a fresh session, runs any
 * console commands first, then invokes the scenario and returns its printed output with the host
 * call lines and carriage returns removed. Scenarios build GameObjects, add components and feed
 * them input through EngineLoop taps or ExecuteEvents pointer events. Wait advances time in whole
 * 60 Hz frames, so animations and delays are read after a known number of steps. Each expected
 * string records both the order of callbacks and the values the components computed.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The UI components added to an object and driven as Unity drives them: each test runs a static
    /// method in a game of its own, which prints what it saw (the game's own host calls left out).
    /// </summary>
#pragma warning disable xUnit1013 // the public static methods run inside the game (GameSession.Invoke)
    public class ComponentTests
    {
        /// <summary>
        /// The using block disposes the session, so components, listeners and sound settings do not
        /// carry into the next test. The commands run before the method, as with ButtonRun's "wait
        /// 1" and its sound-enable event. The regex drops each whole "host &lt;- ..." line and
        /// every carriage return, so the expected strings use bare \n.
        /// </summary>
        private static string Play(string method, string commands = "")
        {
            using (var game = GameSession.Start())
            {
                game.Run(commands);
                return Regex.Replace(game.Invoke(typeof(ComponentTests), method), "host <- .*\n|\r", "");
            }
        }

        /// <summary>
        /// Converts seconds into 60 Hz frames and steps the engine once per frame: 0.5 s is 30
        /// steps, 0.05 s is 3 and 2 s is 120. Math.Round covers a product such as 0.45 * 60 landing
        /// a hair under 27, which a plain cast would cut to 26.
        /// </summary>
        private static void Wait(float seconds)
        {
            for (int i = (int)Math.Round(seconds * 60); i > 0; i--)
            {
                EngineLoop.Step(1f / 60f);
            }
        }

        /// <summary>
        /// Everything a scenario prints becomes part of the string that Play returns and the Fact
        /// compares.
        /// </summary>
        private static void Print(string text) => Console.WriteLine(text);

        public static void ButtonRun()
        {
            var button = new GameObject("Btn").AddComponent<GUIButton>();
            // Sound plays only because the Fact's commands send the enable event; the expected
            // output has one Audio/Button_Click line before each accepted click.
            button._isPlaySound = true;
            button.Add(go => Print("clicked " + go.name));
            // Two taps in the same frame produce a single sound and a single "clicked Btn" in the
            // expected output, so the repeat is swallowed.
            EngineLoop.Tap(button.gameObject);
            EngineLoop.Tap(button.gameObject);
            Wait(0.5f);
            // Half a second later the button accepts taps again.
            EngineLoop.Tap(button.gameObject);
            Wait(0.5f);
            var other = new GameObject("Other");
            // Binds a callback to a different object's listener; the callback receives the object
            // that was tapped, so it prints Other rather than Btn.
            button.Add(UIEventListener.Get(other), go => Print("listened " + go.name));
            EngineLoop.Tap(other);
            Wait(0.5f);
            button.Remove(UIEventListener.Get(other));
            // After Remove, tapping Other prints nothing, so the next line of output is "end".
            EngineLoop.Tap(other);
            Print("end");
        }

        [Fact]
        public void ButtonClicksWithSoundAndSwallowsRepeatsForHalfASecond()
        {
            Assert.Equal("sound <- Audio/Button_Click\nclicked Btn\nsound <- Audio/Button_Click\nclicked Btn\nsound <- Audio/Button_Click\nlistened Other\nend\n",
                Play(nameof(ButtonRun), "wait 1\nsend OnSetGameSoundEnableEvent {\"enable\":true}"));
        }

        public static void ProgressRun()
        {
            var go = new GameObject("Bar");
            GUIImage image = go.AddComponent<GUIImage>();
            var bar = go.AddComponent<GUIProgress>();
            // The expected values fit fill = 0.1 + v × 0.8 and head x = -100 + v × 200. So 0.5
            // gives fill 0.5 with the head at 0, and 0.75 gives fill 0.7 with the head at 50.
            bar.MinWidth = 0.1f;
            bar.MaxWidth = 0.9f;
            bar.Head_Oripos = -100;
            bar.Head_Tarpos = 100;
            bar.Head_Ypos = 5;
            // With true the bar animates, and the callback prints during the 1.5 s wait that
            // follows.
            bar.SliderShow(0.5f, true, () => Print("filled " + image.fillAmount + " head " + bar.m_head.localPosition));
            Wait(1.5f);
            // With false the value is applied at once; the value callback prints "shown 0.75"
            // before the next line reads the bar.
            bar.SliderShow(0.75f, false, null, 0, x => Print("shown " + x));
            Print("fill " + image.fillAmount + " head " + bar.m_head.localPosition);
            // Zero is handled apart: the fill is 0 rather than MinWidth, and the head object is
            // switched off.
            bar.SliderShow(0f, false);
            Print("fill " + image.fillAmount + " head " + bar.m_head.gameObject.activeSelf);
            // Both callbacks fire during the wait, half before end, and the fill ends at 0.80.
            bar.AccumulateSliderShow(0.8f, 0.4f, () => Print("half"), () => Print("end"));
            Wait(1.5f);
            Print("fill " + image.fillAmount.ToString("F2"));
        }

        [Fact]
        public void ProgressFillsBetweenItsWidthsAndMovesTheHead()
        {
            Assert.Equal("filled 0.5 head (0.0, 5.0, 0.0)\nshown 0.75\nfill 0.7 head (50.0, 5.0, 0.0)\nfill 0 head False\nhalf\nend\nfill 0.80\n",
                Play(nameof(ProgressRun)));
        }

        public static void CircleProgressRun()
        {
            var circle = new GameObject("Circle").AddComponent<GUICircleProgress>();
            // This call comes while the Image is still Simple; the expected output opens with an
            // Error line and prints nothing else for it.
            circle.ProgressShow(new GUICircleProgress.GUICircleProgressStruct(0.5f));
            var image = circle.GetComponent<Image>();
            image.type = Image.Type.Filled;
            circle.Origin_FillAmont = 0.1f;
            circle.Destination_FillAmont = 0.9f;
            circle.Destination_Head_ZRotateValue = 180;
            // Both thresholds lie below the 0.5 target, so both fire, in ascending order.
            var steps = new Dictionary<float, Action> { { 0.2f, () => Print("at 0.2") }, { 0.4f, () => Print("at 0.4") } };
            // Right after the call the fill is 0 and the head is hidden. After 1.5 s the fill
            // reads 0.40 and the head's z rotation is 90, half of 180 for a progress of 0.5.
            circle.ProgressShow(new GUICircleProgress.GUICircleProgressStruct(0f, 0.5f, steps));
            Print("fill " + image.fillAmount + " head " + circle.Head_rect.gameObject.activeSelf);
            Wait(1.5f);
            Print("fill " + image.fillAmount.ToString("F2") + " head " + circle.Head_rect.eulerAngles);
        }

        [Fact]
        public void CircleProgressFillsItsSpanAndFiresThresholds()
        {
            Assert.Equal("Error: 请保持有且有Filled类型且Fillmethod是360度的Image\nfill 0 head False\nat 0.2\nat 0.4\nfill 0.40 head (0.0, 0.0, 90.0)\n",
                Play(nameof(CircleProgressRun)));
        }

        public static void CircleTextRun()
        {
            var text = new GameObject("Text").AddComponent<GUICircleText>();
            var mesh = new VertexHelper();
            // Two 20 by 20 quads: one centred at the origin, the second 50π to the right.
            foreach (float x in new[] { 0f, 50f * Mathf.PI })
            {
                foreach (var corner in new[] { new Vector3(-10, -10), new Vector3(-10, 10), new Vector3(10, 10), new Vector3(10, -10) })
                {
                    mesh.AddVert(new UIVertex { position = corner + new Vector3(x, 0) });
                }
            }
            // The expected output leaves the first quad unchanged. It turns each corner of the
            // second quad 90° clockwise about the quad's centre, which moves to (100, -100): (-10,
            // -10) becomes (-10, 10) from that centre, giving (90, -90).
            text.ModifyMesh(mesh);
            var vertex = new UIVertex();
            for (int i = 0; i < mesh.currentVertCount; i++)
            {
                mesh.PopulateUIVertex(ref vertex, i);
                Print(vertex.position.ToString());
            }
        }

        [Fact]
        public void CircleTextBendsEachGlyphOntoTheCircle()
        {
            Assert.Equal("(-10.0, -10.0, 0.0)\n(-10.0, 10.0, 0.0)\n(10.0, 10.0, 0.0)\n(10.0, -10.0, 0.0)\n(90.0, -90.0, 0.0)\n(110.0, -90.0, 0.0)\n(110.0, -110.0, 0.0)\n(90.0, -110.0, 0.0)\n",
                Play(nameof(CircleTextRun)));
        }

        public static void ImageRun()
        {
            var image = new GameObject("Icon").AddComponent<GUIImage>();
            // The sprite resolves only once both a name and an atlas are set, in either order.
            // Changing the name reloads it, and clearing the atlas clears it.
            Print("sprite " + (image.sprite == null));
            image.SpriteName = "coin";
            image.Atlas = Resources.Load<UnityEngine.U2D.SpriteAtlas>("Atlas/Common");
            Print("sprite " + image.sprite.name);
            image.SpriteName = "cash";
            Print("sprite " + image.sprite.name);
            image.Atlas = null;
            Print("sprite " + (image.sprite == null));
        }

        [Fact]
        public void ImageTakesItsSpriteFromTheAtlasByName()
        {
            Assert.Equal("sprite True\nsprite coin\nsprite cash\nsprite True\n",
                Play(nameof(ImageRun)));
        }

        public static void GuideImageRun()
        {
            var guide = new GameObject("Guide").AddComponent<GUIGuideImage>();
            var camera = new GameObject("Cam").AddComponent<Camera>();
            // With no target set, every point reports true: the image takes the hit.
            Print("none " + guide.IsRaycastLocationValid(new Vector2(200, 300), camera));
            var target = (RectTransform)new GameObject("Target").transform;
            target.position = new Vector3(200, 300);
            // This offsets the size by the screen size, the same convention Image.SetNativeSize
            // uses, giving a 100 by 60 rect centred on (200, 300).
            target.sizeDelta = new Vector2(100 - Screen.width, 60 - Screen.height);
            guide.SetRaycastPosition(target);
            // The centre and a point 25 right and 15 up both return false, so raycasts pass
            // through there. Points 35 right or 20 up return true, which places the box edge
            // between 25 and 35 across and between 15 and 20 up.
            foreach (var point in new[] { new Vector2(200, 300), new Vector2(225, 315), new Vector2(235, 300), new Vector2(200, 320) })
            {
                Print(point + " " + guide.IsRaycastLocationValid(point, camera));
            }
            target.position = new Vector3(500, 600);
            // Calling SetRaycastPosition again after the move carries the box with the target. A
            // second image with a null camera passes the same point.
            guide.SetRaycastPosition(target);
            var overlay = new GameObject("Overlay").AddComponent<GUIGuideImage>();
            overlay.SetRaycastPosition(target);
            Print("moved " + guide.IsRaycastLocationValid(new Vector2(500, 600), camera) + " overlay " + overlay.IsRaycastLocationValid(new Vector2(500, 600), null));
        }

        [Fact]
        public void GuideImageLetsRaycastsThroughABoxAroundItsTarget()
        {
            Assert.Equal("none True\n(200.0, 300.0) False\n(225.0, 315.0) False\n(235.0, 300.0) True\n(200.0, 320.0) True\nmoved False overlay False\n",
                Play(nameof(GuideImageRun)));
        }

        public static void ScrollRun()
        {
            var outer = new GameObject("Outer").AddComponent<GUIScrollRect>();
            // The outer list scrolls only vertically and the inner one only horizontally. Inner is
            // a child of Outer, so a drag on it can reach Outer.
            outer.horizontal = false;
            outer.content = (RectTransform)new GameObject("OuterContent").transform;
            var innerGo = new GameObject("Inner");
            innerGo.transform.SetParent(outer.transform, false);
            var inner = innerGo.AddComponent<GUIScrollRect>();
            inner.vertical = false;
            inner.content = (RectTransform)new GameObject("InnerContent").transform;
            // Counts how many BeginDrag events each drag dispatches.
            EventDispatcher.AddListener("BeginDrag", () => Print("BeginDrag"));
            foreach (var move in new[] { new Vector2(5, 30), new Vector2(40, -6) })
            {
                // The position starts at move and doubles on the drag, so the pointer travels
                // exactly move. The first drag is mostly vertical, (5, 30): the inner list can't
                // take it, Outer's content moves to (0, 30), and BeginDrag is printed twice. The
                // second drag, (40, -6), moves only the inner content, by 40, with one BeginDrag.
                var data = new PointerEventData(EventSystem.current) { delta = move, position = move };
                ExecuteEvents.Execute(innerGo, data, ExecuteEvents.beginDragHandler);
                data.position = move * 2;
                ExecuteEvents.Execute(innerGo, data, ExecuteEvents.dragHandler);
                ExecuteEvents.Execute(innerGo, data, ExecuteEvents.endDragHandler);
                Print("outer " + outer.content.anchoredPosition + " inner " + inner.content.anchoredPosition);
            }
        }

        [Fact]
        public void NestedScrollRectPassesCrossAxisDragsToItsParent()
        {
            Assert.Equal("BeginDrag\nBeginDrag\nouter (0.0, 30.0) inner (0.0, 0.0)\nBeginDrag\nouter (0.0, 30.0) inner (40.0, 0.0)\n",
                Play(nameof(ScrollRun)));
        }

        /// <summary>
        /// Prints the name of the object that receives a wheel event.
        /// </summary>
        public class WheelProbe : MonoBehaviour, IScrollHandler
        {
            public void OnScroll(PointerEventData data) => Print("wheel " + name);
        }

        public static void WheelRun()
        {
            var outer = new GameObject("Outer").AddComponent<GUIScrollRect>();
            outer.gameObject.AddComponent<WheelProbe>();
            var innerGo = new GameObject("Inner");
            // The object stays inactive while its components are added and configured, so
            // horizontal is already false when they are enabled by SetActive(true).
            innerGo.SetActive(false);
            innerGo.transform.SetParent(outer.transform, false);
            innerGo.AddComponent<GUIScrollRect>().horizontal = false;
            innerGo.AddComponent<WheelProbe>();
            innerGo.SetActive(true);
            // Only Inner's probe prints, so the wheel event stops at the nested vertical list and
            // doesn't reach Outer.
            ExecuteEvents.Execute(innerGo, new PointerEventData(EventSystem.current), ExecuteEvents.scrollHandler);
        }

        [Fact]
        public void WheelOverANestedVerticalListBeforeAnyDragScrollsThatList()
        {
            Assert.Equal("wheel Inner\n", Play(nameof(WheelRun)));
        }

        public static void TabsRun()
        {
            var root = new GameObject("Tabs").AddComponent<GUITabTriggerRoot>();
            for (int i = 0; i < 5; i++)
            {
                var tab = new GameObject("Tab" + i);
                tab.transform.SetParent(root.transform, false);
                root.Listeners.Add(tab.AddComponent<GUITabListener>());
                root.BtnAnis.Add(tab.AddComponent<Animation>());
            }
            // 1080 = 4 × 200 + 280. Tab 2 starts open at width 280, with the cursor at x 0 and y
            // -6.
            root.InitCrowdedBtn(1080, page => Print("page " + page));
            Print("cursor " + root.Cursor_rect.localPosition + " width " + root.Listeners[2].GetLayoutElement.preferredWidth);
            // Tapping tab 4 reports page 4. After 2 s tab 2 is back to 200, tab 4 is 280, and the
            // cursor sits at x 400, two 200-wide tabs along.
            EngineLoop.Tap(root.Listeners[4].gameObject);
            Wait(2f);
            Print("cursor " + root.Cursor_rect.localPosition + " widths " + root.Listeners[2].GetLayoutElement.preferredWidth + " " + root.Listeners[4].GetLayoutElement.preferredWidth);
            // The closing animation plays on tab 2 and the opening one on tab 4.
            Print("played " + string.Join(",", root.BtnAnis[2].Played) + " " + string.Join(",", root.BtnAnis[4].Played));
        }

        [Fact]
        public void TappedTabGrowsAndTheCursorMovesToIt()
        {
            Assert.Equal("cursor (0.0, -6.0, 0.0) width 280\npage 4\ncursor (400.0, -6.0, 0.0) widths 200 280\nplayed ui_anim_tab_bth_close ui_anim_tab_bth_open\n",
                Play(nameof(TabsRun)));
        }

        public class ProbeView : ui.framework.UIViewBase { }

        public class ProbeProxy : ui.framework.UIProxyBase { }

        public class ProbeCtrl : ui.framework.UICtrlBase<ProbeView, ProbeProxy>
        {
            public override void Open(ui.framework.UIDataBase data) { }
            public override void Refresh() { }
            public override void Close() { }
            /// <summary>
            /// Prints before calling the base Destroy. The expected output shows that Destroy also
            /// destroys the remaining children and unhooks the proxy.
            /// </summary>
            public override void OnDestroy() { Print("destroyed " + View.name); Destroy(); }
            public override void OnViewNotify(int state) { }
            /// <summary>
            /// Prints the view name and the state, so the order in which the proxy reaches each
            /// controller is visible.
            /// </summary>
            public override void OnProxyNotify(int state) { Print(View.name + " got " + state); }
        }

        public static void ControllerRun()
        {
            var proxy = new ProbeProxy();
            var parent = new ProbeCtrl();
            // Three ways a controller gets a view: Attach sets the shared proxy, AttachUI binds an
            // existing object, and Instantiate clones one under the parent's view, hence the name
            // Row(Clone).
            parent.Attach(proxy, new GameObject("Parent").AddComponent<ProbeView>().gameObject);
            parent.AttachUI<ProbeCtrl>(new GameObject("Bound").AddComponent<ProbeView>().gameObject);
            parent.Instantiate<ProbeCtrl>(new GameObject("Row").AddComponent<ProbeView>().gameObject, parent.View.transform);
            // All three controllers receive state 1, in the order they were attached.
            proxy.NotifyUI(1);
            // Destroying a child doesn't take it out of Childs, so the test removes it. After
            // that, Bound no longer receives notifications.
            parent.Childs[0].OnDestroy();
            parent.Childs.RemoveAt(0);
            // The null-conditional guards NotifyUI once every listener is gone. Here Parent and
            // Row(Clone) still receive state 2.
            proxy.NotifyUI?.Invoke(2);
            // The parent is destroyed before its remaining child. Afterwards Childs is empty and
            // NotifyUI is null.
            parent.OnDestroy();
            Print("children " + parent.Childs.Count + " unhooked " + (proxy.NotifyUI == null));
        }

        [Fact]
        public void ChildControllersShareTheProxyAndGoWithTheirParent()
        {
            Assert.Equal("Parent got 1\nBound got 1\nRow(Clone) got 1\ndestroyed Bound\nParent got 2\nRow(Clone) got 2\ndestroyed Parent\ndestroyed Row(Clone)\nchildren 0 unhooked True\n",
                Play(nameof(ControllerRun)));
        }

        public class Row : MonoBehaviour, IInfiniteSliderItem
        {
            /// <summary>
            /// Holds the data index the slider last passed to Init, which shows which item a
            /// recycled row now displays.
            /// </summary>
            public int Index;

            public RectTransform GetSelfRect() => (RectTransform)transform;

            public void Init(int index) { Index = index; }

            public void OnQuit() { }
        }

        /// <summary>
        /// Prints the content's y position and height, then each row as index@y.
        /// </summary>
        private static void PrintRows(GUIInfiniteSlider slider)
        {
            var rows = new List<string>();
            foreach (IInfiniteSliderItem item in slider.Items)
            {
                rows.Add(((Row)item).Index + "@" + item.GetSelfRect().localPosition.y);
            }
            Print("content " + slider.ContentRect.localPosition.y + " " + slider.ContentRect.sizeDelta.y + " rows " + string.Join(" ", rows));
        }

        public static void SliderRun()
        {
            var slider = new GameObject("List").AddComponent<GUIInfiniteSlider>();
            slider.Scroller.horizontal = false;
            slider.Scroller.content = slider.ContentRect;
            // A 600 by 500 view with 100-high rows.
            slider.ViewRect.sizeDelta = new Vector2(600 - Screen.width, 500 - Screen.height);
            slider.ItemHeight = 100;
            InfiniteSliderItemFactory.Create(slider.Type, slider);
            var rowRect = new Rect(0, 0, 600, 100);
            // GetCount decides how many row objects are built; for this view the expected output
            // shows seven.
            for (int i = slider.GetCount(rowRect); i > 0; i--)
            {
                var row = new GameObject("Row").AddComponent<Row>();
                row.transform.SetParent(slider.ContentRect, false);
                row.GetSelfRect().sizeDelta = new Vector2(600 - Screen.width, 100 - Screen.height);
                slider.Items.Add(row);
            }
            // Twenty data items. The list starts at the top, with row i at y -(i × 100 + 50) and a
            // content height of 700 for seven rows.
            slider.InitInfiniteSlider(20);
            PrintRows(slider);
            // The slide to index 10 prints "arrived" during the wait and ends with content at 800,
            // showing rows 7 to 13.
            slider.SlideByIndex(10, 0, 0, () => Print("arrived"));
            Wait(2f);
            PrintRows(slider);
            // The jump is immediate: content goes to 300 = 3 × 100, rows 3 to 9 are shown, and the
            // height is 1000, covering ten rows.
            slider.SetOriPosByIndex(3);
            PrintRows(slider);
            // Index 18 can't reach the top. Twenty rows of 100 make 2000, minus the 500 view gives
            // a content limit of 1500, so rows 13 to 19 are shown.
            slider.SetOriPosByIndex(18);
            PrintRows(slider);
        }

        [Fact]
        public void InfiniteSliderRecyclesRowsAsItSlides()
        {
            Assert.Equal("content 0 700 rows 0@-50 1@-150 2@-250 3@-350 4@-450 5@-550 6@-650\narrived\ncontent 800 1400 rows 7@-750 8@-850 9@-950 10@-1050 11@-1150 12@-1250 13@-1350\ncontent 300 1000 rows 3@-350 4@-450 5@-550 6@-650 7@-750 8@-850 9@-950\ncontent 1500 2000 rows 13@-1350 14@-1450 15@-1550 16@-1650 17@-1750 18@-1850 19@-1950\n",
                Play(nameof(SliderRun)));
        }

        public static void SideSliderRun()
        {
            var slider = new GameObject("Side").AddComponent<GUIInfiniteSlider>();
            slider.Scroller.vertical = false;
            slider.Scroller.content = slider.ContentRect;
            // A 500 by 100 view with 100-wide rows and a gap of 10 gives a stride of 110: row x =
            // 50 + index × 110, so 5 sits at 600 and 19 at 2140.
            slider.ViewRect.sizeDelta = new Vector2(500 - Screen.width, 100 - Screen.height);
            slider.ItemWidth = 100;
            slider.EachOffset = 10;
            InfiniteSliderItemFactory.Create(slider.Type, slider);
            for (int i = slider.GetCount(new Rect(0, 0, 100, 100)); i > 0; i--)
            {
                var row = new GameObject("Row").AddComponent<Row>();
                row.transform.SetParent(slider.ContentRect, false);
                row.GetSelfRect().sizeDelta = new Vector2(100 - Screen.width, 100 - Screen.height);
                slider.Items.Add(row);
            }
            slider.InitInfiniteSlider(20);
            // -1 skips repositioning, so the first line shows the starting layout of six rows.
            foreach (int index in new[] { -1, 5, 18 })
            {
                // Index 18 is held back so that row 19 stays last, which leaves rows 14 to 19 in
                // view.
                if (index >= 0) slider.SetOriPosByIndex(index);
                var rows = new List<string>();
                foreach (IInfiniteSliderItem item in slider.Items)
                {
                    rows.Add(((Row)item).Index + "@" + item.GetSelfRect().localPosition.x + "," + item.GetSelfRect().localPosition.y);
                }
                Print(string.Join(" ", rows));
            }
        }

        [Fact]
        public void HorizontalSliderPlacesEachRowAtItsIndexInsideTheView()
        {
            Assert.Equal("0@50,-50 1@160,-50 2@270,-50 3@380,-50 4@490,-50 5@600,-50\n5@600,-50 6@710,-50 7@820,-50 8@930,-50 9@1040,-50 10@1150,-50\n" +
                "14@1590,-50 15@1700,-50 16@1810,-50 17@1920,-50 18@2030,-50 19@2140,-50\n", Play(nameof(SideSliderRun)));
        }

        public static void AnyKeyRun()
        {
            var popup = new GameObject("Popup").AddComponent<AnyKeyTrigger>();
            var child = new GameObject("Panel");
            child.transform.SetParent(popup.transform, false);
            var close = new GameObject("Close");
            // Close is a separate object, not a child of the popup, registered as the ignored
            // object; Panel is a real child.
            popup.IgnoreObj = close;
            foreach (var tapped in new[] { new GameObject("Other"), close, child })
            {
                // The popup is reactivated on each pass, so every tap starts from a visible popup.
                popup.gameObject.SetActive(true);
                EngineLoop.Tap(tapped);
                // Three frames give the tap time to take effect. The expected output shows that
                // Other leaves the popup visible, while Close and Panel hide it.
                Wait(0.05f);
                Print(tapped.name + " " + popup.gameObject.activeSelf);
            }
        }

        [Fact]
        public void AnyKeyTriggerHidesOnATapOnItselfItsChildOrTheIgnoredObject()
        {
            Assert.Equal("Other True\nClose False\nPanel False\n",
                Play(nameof(AnyKeyRun)));
        }

        public static void CameraRun()
        {
            var adapter = new GameObject("Map").AddComponent<CameraAdapter>();
            // A default adapter prints size 9.6 and offset 4.6.
            Print(adapter.MapCamera.orthographicSize + " " + adapter.OffsetY);
            var wide = new GameObject("Wide");
            wide.SetActive(false);
            adapter = wide.AddComponent<CameraAdapter>();
            // A size of 12 set before activation is kept, and the offset stays 0.
            adapter.MapCamera.orthographicSize = 12;
            wide.SetActive(true);
            Print(adapter.MapCamera.orthographicSize + " " + adapter.OffsetY);
        }

        [Fact]
        public void CameraAdapterWidensANarrowViewOnly()
        {
            Assert.Equal("9.6 4.6\n12 0\n",
                Play(nameof(CameraRun)));
        }

        public static void FlyCoinRun()
        {
            var fly = new GameObject("IngotFly").AddComponent<FlyCoin>();
            var coins = new List<FlyCoin.FlyCoinsData>();
            for (int i = 0; i < 2; i++)
            {
                var coin = new GameObject("Coin" + i);
                coin.transform.SetParent(fly.transform, false);
                coin.AddComponent<FlyAnimationBase>();
                // Two coins parented to the fly object, each with its own fly animation.
                coins.Add(new FlyCoin.FlyCoinsData { obj = coin });
            }
            fly.CoinObjs = coins.ToArray();
            EventDispatcher.AddListener("OnPlaySavingPotCollectAnimEvent", () => Print("collect"));
            fly.InitAnimation(new FlyCoinsAniStruct(new Vector3(300, 400), (type, text, end) => Print(type + " " + text + " " + end), "+50"), ShowAnimType.INGOT);
            // Right after InitAnimation the effect is marked used and Anim_FlyCoin has played.
            Print("used " + fly.IsUsed + " played " + string.Join(",", fly.Animation.Played));
            Wait(0.5f);
            // After 0.5 s coin 1 is at (90, 120), which is 0.3 of the way from the origin to the
            // target (300, 400).
            Print("coin " + coins[1].obj.activeSelf + " " + coins[1].obj.transform.position);
            Wait(0.5f);
            // By 1 s each coin has raised the collect event once. The callback has received the
            // type, the text and the target, the coin is hidden, and IsUsed is false again.
            Print("coin " + coins[1].obj.activeSelf + " used " + fly.IsUsed);
        }

        [Fact]
        public void FlyCoinPlaysThenFliesEachCoinAndCallsBack()
        {
            Assert.Equal("used True played Anim_FlyCoin\ncoin True (90.0, 120.0, 0.0)\ncollect\ncollect\nINGOT +50 (300.0, 400.0, 0.0)\ncoin False used False\n",
                Play(nameof(FlyCoinRun)));
        }

        public static void TipPopRun()
        {
            var tip = new GameObject("TipPop").AddComponent<TipPopEffect>();
            // The value gets a "+" prefix, the root moves to the given position, and
            // Anim_Text_flyeffect plays.
            tip.Refresh(new Vector3(10, 20), "30");
            Print(tip.Txt.text + " " + tip.Root.transform.position + " " + string.Join(",", tip.Root.Played));
            Wait(0.45f);
            // UnityEngine.Object equality reports a destroyed object as null. The tip is alive
            // after 27 frames and gone by 33.
            Print("alive " + (tip != null));
            Wait(0.1f);
            Print("alive " + (tip != null));
        }

        [Fact]
        public void TipPopShowsTheValueAndGoesAfterHalfASecond()
        {
            Assert.Equal("+30 (10.0, 20.0, 0.0) Anim_Text_flyeffect\nalive True\nalive False\n",
                Play(nameof(TipPopRun)));
        }

        public static void ParticleRun()
        {
            var particle = new GameObject("Particle").AddComponent<ParticleSystem>();
            var other = new GameObject("Other").AddComponent<ParticleSystem>();
            var colors = new GameObject("Colors").AddComponent<CustomizeColorBehaviour>();
            foreach (CustomizeColorType type in new[] { CustomizeColorType.between, CustomizeColorType.gradient, CustomizeColorType.normalGradient, CustomizeColorType.normalColor })
            {
                // Every entry fills all four fields, so whichever one the type selects has data.
                colors.colorList.Add(new CustomizeColorArray
                {
                    type = type,
                    color = new CustomizeBetweenColor { minColor = Color.black, maxColor = Color.white },
                    gradient = new CustomizeBetweenGradient { minColor = new Gradient(), maxColor = new Gradient() },
                    normalGradient = new CustomizeGradient { color = new Gradient() },
                    normalColor = new CustomizeColor { color = Color.black },
                });
            }
            var custom = new CustomParticleColor { particle = particle, color = colors };
            for (int i = 0; i < colors.colorList.Count; i++)
            {
                // Both routes set the same start-color mode for each type: between gives
                // TwoColors, gradient gives TwoGradients, normalGradient gives Gradient, and
                // normalColor gives Color.
                custom.UpdateColor(i);
                Utils.ChangeParticleColor(colors.colorList[i], other);
                Print(particle.main.startColor.mode + " " + other.main.startColor.mode);
            }
        }

        [Fact]
        public void EachColorTypeSetsTheParticleStartColorMode()
        {
            Assert.Equal("TwoColors TwoColors\nTwoGradients TwoGradients\nGradient Gradient\nColor Color\n",
                Play(nameof(ParticleRun)));
        }
    }
}
