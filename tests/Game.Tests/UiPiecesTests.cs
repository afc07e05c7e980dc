/*
 * Tests of single UI components, each built by hand without calling StartApp. Ui makes an object
 * with a RectTransform, optionally under a parent. Set writes a private or public instance field
 * through reflection, so a test can fill serialized references before the component starts.
 * Objects are mostly created inactive, configured, then activated, so that the component's
 * start-up code sees the configured values. Engine.Step then runs a frame. Pointer input goes
 * through ExecuteEvents or direct handler calls, and Drag packs a whole press, drag and release
 * into one call.
 */
using System.Linq;
using System.Reflection;
using CYDAVIK.Core.V1.Input;
using CYDAVIK.Core.V1.UI;
using CYDAVIK.Core.V1.Utils;
using Player;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>The UI pieces and the tool scenes' components, each as a scene or prefab holds it.</summary>
    public class UiPiecesTests : StartupTest
    {
        static GameObject Ui(string name, Transform parent = null)
        {
            var go = new GameObject(name, typeof(RectTransform));
            // With worldPositionStays false the RectTransform keeps its local values under the
            // parent.
            if (parent != null) go.transform.SetParent(parent, false);
            return go;
        }

        static void Set(object target, string field, object value)
        {
            // GetField returns null for an unknown name, so a renamed field ends in an exception
            // here and fails the test at this line.
            target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
        }

        [Fact]
        public void J54_Signal_SendsToItsHandlerOnlyWithTheExpectedType()
        {
            var door = new GameObject("Door").AddComponent<Door>();
            var button = new GameObject("Button").AddComponent<MyButton>();
            // onPress names the door object and its Open method as the target; the pointer up
            // sends the signal, which the door logs.
            button.onPress.target = door.gameObject;
            button.onPress.method = "Open";
            button.OnPointerUp(new PointerEventData(null));
            Assert.True(Logged("Opening door..."));

            // Invoking with the Door as argument instead of the button only logs the type
            // mismatch.
            button.onPress.Invoke(door);
            Assert.True(Logged("Incorrect parameter type, expected [MyButton], got [Door]."));
        }

        [Fact]
        public void J54_Layout_GridCellsFitTheParentAMaximumHoldsAndACurveDrivesThePosition()
        {
            var parent = Ui("Parent");
            ((RectTransform)parent.transform).sizeDelta = new Vector2(1000, 500);
            var gridObject = Ui("Grid", parent.transform);
            // The grid is configured while inactive, so the fitter sees the column count, spacing
            // and padding once it is enabled.
            gridObject.SetActive(false);
            var grid = gridObject.AddComponent<GridLayoutGroup>();
            grid.constraint = GridLayoutGroup.Constraint.FixedColumnCount;
            grid.constraintCount = 4;
            grid.spacing = new Vector2(10, 10);
            grid.padding = new RectOffset(20, 20, 0, 0);
            gridObject.AddComponent<GridElementsFitter>();
            gridObject.SetActive(true);
            Engine.Step();
            // After one frame the fitter has sized the four columns to the 1000-wide parent, and
            // the cells stay square.
            Assert.Equal(234.25f, grid.cellSize.x, 2);
            Assert.Equal(grid.cellSize.x, grid.cellSize.y);

            // A content fitter with a maximum keeps the size within it.
            var label = Ui("Label");
            ((RectTransform)label.transform).sizeDelta = new Vector2(300, 80);
            var fitter = label.AddComponent<Assets.PA.UI.MaxSizeFitter>();
            fitter.maxWidth = 200;
            fitter.isMaxSizeUse = true;
            // Checked with no Step: setting maxWidth 200 with isMaxSizeUse clamps the 300 width
            // straight away and leaves the height at 80.
            Assert.Equal(new Vector2(200, 80), ((RectTransform)label.transform).sizeDelta);

            var moving = Ui("Moving");
            moving.SetActive(false);
            var animation = moving.AddComponent<CurveDrivenAnimation>();
            var slider = Ui("Slider").AddComponent<Slider>();
            // The curve runs from 0 at time 0 to 200 at time 1. At slider value 0.25 the test
            // expects y 50, with x staying 0.
            Set(animation, "m_curve", new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 200)));
            Set(animation, "m_slider", slider);
            moving.SetActive(true);
            slider.value = 0.25f;
            Engine.Step();
            Assert.Equal(new Vector2(0, 50), ((RectTransform)moving.transform).anchoredPosition);
        }

        [Fact]
        public void J54_Dots_APathFollowedDotToDotAndALeavingDragFails()
        {
            UiPiecePrefabs.Register();
            // Points and currentIndex are static on Dot, so they are cleared before this test's
            // three dots are made.
            Dot.ClearPoints();
            var dots = new[] { 0f, 100f, 200f }.Select(x => Dot.Create(new Vector3(x, 0, 0))).ToArray();
            foreach (var d in dots) d.Initialize();
            // Labels count from one, so the third dot shows 3.
            Assert.Equal("3", dots[2].GetComponentInChildren<Text>().text);
            int reached = 0, failed = 0;
            dots[0].DragSuccess += p => reached++;
            dots[0].DragFail += () => failed++;

            // One drag along the path reaches both dots.
            dots[0].OnBeginDrag(new PointerEventData(null));
            // The drag passes x 100 and 200, the second and third dots. DragSuccess fires twice
            // and currentIndex ends at 2.
            foreach (var x in new[] { 50f, 100f, 150f, 200f })
                dots[0].OnDrag(new PointerEventData(null) { position = new Vector2(x, 0) });
            Assert.Equal(2, reached);
            Assert.Equal(2, Dot.currentIndex);

            // Turning away from the next dot fails the drag.
            Dot.currentIndex = 0;
            // currentIndex is reset by hand to the first dot before the next drag.
            dots[0].OnBeginDrag(new PointerEventData(null));
            // A move to -80 heads away from the next dot at 100, so the drag fails.
            dots[0].OnDrag(new PointerEventData(null) { position = new Vector2(-80, 0) });
            Assert.Equal(1, failed);
        }

        [Fact]
        public void J54_RotationGizmo_TurnsMovesAndHidesOnATapElsewhere()
        {
            UiPiecePrefabs.Register();
            // The camera and the EventSystem must exist before the gizmo turns and hides by
            // pointer and selection.
            new GameObject("Camera").AddComponent<Camera>();
            new GameObject("EventSystem").AddComponent<EventSystem>();
            var canvas = Ui("Canvas");
            var piece = Ui("Piece", canvas.transform);
            var gizmo = RotationGizmo.Create();
            int turns = 0, moves = 0, ends = 0, deselected = 0;
            // Set takes the turn callback, the piece, the canvas and the starting rotation; turns
            // counts the callback's calls.
            gizmo.Set(t => turns++, (RectTransform)piece.transform, canvas.transform, Quaternion.identity);
            gizmo.Move += p => moves++;
            gizmo.RotationEnd += t => ends++;
            gizmo.Deselected += () => deselected++;
            Engine.Step();
            // The drags below are given as offsets from the screen centre.
            var centre = new Vector2(Screen.width / 2f, Screen.height / 2f);

            // A drag on the ring, a quarter turn around the centre.
            Drag(gizmo.gameObject, centre + new Vector2(300, 0), centre + new Vector2(0, 300));
            // Going from (300, 0) to (0, 300) around the centre is 90 degrees. One drag calls the
            // turn callback twice and ends the rotation once.
            Assert.Equal(90f, gizmo.transform.rotation.eulerAngles.z, 1);
            Assert.Equal(2, turns);
            Assert.Equal(1, ends);

            // A tap with no drag leaves the rotation as it is.
            var tap = new PointerEventData(EventSystem.current) { position = centre + new Vector2(0, -300) };
            ExecuteEvents.Execute(gizmo.gameObject, tap, ExecuteEvents.pointerDownHandler);
            ExecuteEvents.Execute(gizmo.gameObject, tap, ExecuteEvents.pointerUpHandler);
            Assert.Equal(90f, gizmo.transform.rotation.eulerAngles.z, 1);
            // A down and up with no drag events does not call the turn callback.
            Assert.Equal(2, turns);

            // Outside the open radius, even near the middle, a drag turns.
            Drag(gizmo.gameObject, centre + new Vector2(30, 0), centre + new Vector2(0, 30));
            // From (30, 0) to (0, 30) is another 90 degrees, giving 180; the turn count grows by 2
            // again.
            Assert.Equal(180f, gizmo.transform.rotation.eulerAngles.z, 1);
            Assert.Equal(4, turns);

            // A drag from the middle moves the piece and leaves the rotation.
            Drag(gizmo.gameObject, centre + new Vector2(5, 0), centre + new Vector2(200, 0));
            // Starting 5 pixels from the centre counts as the middle, so Move is counted twice and
            // the turn count stays at 4.
            Assert.Equal(2, moves);
            Assert.Equal(4, turns);
            Assert.True(gizmo.GetComponentInChildren<Image>().enabled);

            // A tap elsewhere takes the selection away: the gizmo hides.
            EventSystem.current.SetSelectedGameObject(null, new PointerEventData(EventSystem.current));
            // Clearing the EventSystem's selection raises Deselected once and deactivates the
            // gizmo.
            Assert.Equal(1, deselected);
            Assert.False(gizmo.gameObject.activeSelf);
        }

        static void Drag(GameObject target, Vector2 from, Vector2 to)
        {
            // Both position and pressPosition start at from, so the handlers see the press where
            // the drag begins.
            var data = new PointerEventData(EventSystem.current) { position = from, pressPosition = from };
            ExecuteEvents.Execute(target, data, ExecuteEvents.pointerDownHandler);
            ExecuteEvents.Execute(target, data, ExecuteEvents.beginDragHandler);
            // dragging is set before the single drag event that jumps straight to to, then up and
            // end-drag follow.
            data.dragging = true;
            data.position = to;
            ExecuteEvents.Execute(target, data, ExecuteEvents.dragHandler);
            ExecuteEvents.Execute(target, data, ExecuteEvents.pointerUpHandler);
            ExecuteEvents.Execute(target, data, ExecuteEvents.endDragHandler);
        }

        [Fact]
        public void J54_ScrollableItem_ASwipeMovesItAndAPinchScalesIt()
        {
            // The EasyTouch object is created before the scrollable item is enabled.
            new GameObject("EasyTouch").AddComponent<EasyTouch>();
            var map = new GameObject("Map");
            map.SetActive(false);
            // Horizontal scrolling is set while the map is inactive, before the component starts.
            Set(map.AddComponent<ScrollableItem>(), "m_scrollType", ScrollableItem.ScrollType.Horizontal);
            map.SetActive(true);
            Engine.Step();
            // Input.touches is static, so the finally clears it even when an assertion throws.
            try
            {
                // One finger moves by (-30, 2). The item moves -0.04 on x and not at all on y, as
                // the horizontal type allows.
                Input.touches = new[] { new Touch { phase = TouchPhase.Moved, position = new Vector2(500, 500), deltaPosition = new Vector2(-30, 2) } };
                Engine.Step();
                Assert.Equal(-0.04f, map.transform.position.x, 3);
                Assert.Equal(0f, map.transform.position.y);

                // Two fingers opening: a pinch out scales the item up.
                Input.touches = new[]
                {
                    new Touch { phase = TouchPhase.Moved, position = new Vector2(400, 500), deltaPosition = new Vector2(-20, 0) },
                    new Touch { phase = TouchPhase.Moved, position = new Vector2(600, 500), deltaPosition = new Vector2(20, 0) },
                };
                Engine.Step();
                // Two fingers move 20 apart each. The scale reaches 1.02 while the x position
                // stays where the swipe left it.
                Assert.Equal(1.02f, map.transform.localScale.x, 3);
                Assert.Equal(-0.04f, map.transform.position.x, 3);
            }
            finally { Input.touches = new Touch[0]; }
        }

        [Fact]
        public void J55_ABButton_OpensTheSwitcherScene()
        {
            new GameObject("Button").AddComponent<ABButton>();
            Engine.Step();
            // PressGUI presses the control labelled A/B that the ABButton draws, and the next Step
            // loads ABSwitcher.
            PressGUI("A/B");
            Engine.Step();
            Assert.Equal("ABSwitcher", Engine.SceneName);
        }

        [Fact]
        public void J54_NavigationScrollList_NextAndPreviousWrapOrStopByMode()
        {
            var list = Ui("List");
            list.SetActive(false);
            var content = Ui("Content", list.transform);
            // Three items under Content are the entries the list steps through.
            for (int i = 0; i < 3; i++) Ui("Item" + i, content.transform);
            // Each arrow is a Button with an Image, placed under the list and handed in by Set.
            Button MakeButton(string name) { var b = Ui(name, list.transform); b.AddComponent<Image>(); return b.AddComponent<Button>(); }
            var previous = MakeButton("Previous");
            var next = MakeButton("Next");
            var navigation = list.AddComponent<NavigationScrollList>();
            navigation.content = (RectTransform)content.transform;
            Set(navigation, "m_previousButton", previous);
            Set(navigation, "m_nextButton", next);
            // The mode is set while the list is inactive, before the component starts.
            Set(navigation, "m_NavigationMode", NavigationScrollList.NavigationMode.INFINITE);
            list.SetActive(true);
            Engine.Step();

            var click = new PointerEventData(null);
            next.OnPointerClick(click);
            next.OnPointerClick(click);
            // Starting on Item0, two Next clicks reach Item2, and a third wraps back to Item0 in
            // INFINITE mode.
            Assert.Equal("Item2", navigation.itemSelected.name);
            next.OnPointerClick(click);
            Assert.Equal("Item0", navigation.itemSelected.name);
            navigation.navigationMode = NavigationScrollList.NavigationMode.CLAMPED;
            previous.OnPointerClick(click);
            // In CLAMPED mode, Previous on Item0 stays on Item0 instead of wrapping.
            Assert.Equal("Item0", navigation.itemSelected.name);
        }

        [Fact]
        public void J55_BundleLoadTest_PutsTheLayoutBundlesPanelOnTheCanvas()
        {
            var canvas = new GameObject("Canvas");
            var tool = new GameObject("BundleLoadTest");
            tool.SetActive(false);
            // The URL points at the running server's bundle; the tool starts loading when
            // activated.
            tool.AddComponent<CYDAVIK.Core.V1.Bundles.BundleLoadTest>().url = Server.Url + "/cdn/bundles/android/TestLayout.unity3d";
            tool.SetActive(true);
            // Waits, within 300, for anything to appear under the object named Canvas, then checks
            // that it is the Panel clone.
            Engine.RunUntil(() => canvas.transform.childCount > 0, 300);
            Assert.Equal("Panel(Clone)", canvas.transform.GetChild(0).name);
        }

        [Fact]
        public void J55_ToolScenes_VersionDisplaySizeAndFrameRateLabels()
        {
            var tools = new GameObject("Tools");
            tools.SetActive(false);
            var version = tools.AddComponent<VersionController>();
            // All three components sit on one inactive object with their labels filled in first,
            // so the single activation starts them together.
            version.m_version = Ui("Version").AddComponent<Text>();
            var display = tools.AddComponent<TestDisplaySize>();
            display.screenSizeLabel = Ui("Size").AddComponent<TMPro.TextMeshProUGUI>();
            display.deviceTypeLabel = Ui("Type").AddComponent<TMPro.TextMeshProUGUI>();
            var fps = tools.AddComponent<FPSCounter>();
            var fpsLabel = Ui("Fps").AddComponent<Text>();
            // The FPS label is private, so Set fills it through reflection.
            Set(fps, "m_fpsLabel", fpsLabel);
            tools.SetActive(true);
            Engine.Step();

            Assert.Equal("v0.0.3", version.m_version.text);
            Assert.EndsWith(" @" + Screen.dpi + " DPI", display.screenSizeLabel.text);
            // The device type label is one of two fixed strings, depending on the screen.
            Assert.Contains(display.deviceTypeLabel.text, new[] { "Phone", "Tablet (or Larger)" });
            // The first frame's average of 2 ms shows as 500 frames a second, in green.
            Assert.StartsWith("FPS: 500.00", fpsLabel.text);
            Assert.Equal(Color.green, fpsLabel.color);
        }
    }
}
