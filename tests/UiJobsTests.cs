/*
 * Tests for UI components run against a scripted engine host. Each test starts with TestEnv.Reset,
 * builds GameObjects through the Ui and Loop helpers, and then checks meshes, materials, visible
 * item ranges, or the strings the host records in EngineHost.Calls and EngineHost.Logs. Items,
 * Indexed and Names read a loop scroll view back in two ways: as the index range it reports, and
 * as the names its cells give themselves.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Blaze.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class UiJobsTests
{
    /// <summary>
    /// Adds "canvas on" and "canvas off" to the call log, so the blur test can see the canvas being
    /// switched off before the screen capture and on again afterwards.
    /// </summary>
    private class SpyCanvas : Canvas
    {
        private void OnEnable()
        {
            EngineHost.Calls.Add("canvas on");
        }

        private void OnDisable()
        {
            EngineHost.Calls.Add("canvas off");
        }
    }

    /// <summary>
    /// Scroll delta defaults to zero, so drag and press events carry only a position.
    /// </summary>
    private static PointerEventData P(float x, float y, float sx = 0, float sy = 0)
    {
        return new PointerEventData { position = new Vector2(x, y), scrollDelta = new Vector2(sx, sy) };
    }

    /// <summary>
    /// AddComponent&lt;RectTransform&gt; hands back the transform itself, which is why the Loop
    /// helper can parent through the result.
    /// </summary>
    private static T Ui<T>(string name = "ui") where T : Component
    {
        return new GameObject(name).AddComponent<T>();
    }

    /// <summary>A 250 x 250 view over count items of 100 x 100, filled; with cells, each item names itself by its index.</summary>
    private static T Loop<T>(int count = 20, GridLayoutGroup.Constraint? grid = null, bool cells = false) where T : LoopScrollRect
    {
        var view = new GameObject("view");
        view.SetActive(false);
        // A view 250 high over 100-high items shows parts of three items at offset 0 (0–100,
        // 100–200, 200–250), so a fresh loop holds items 0 to 3.
        view.AddComponent<RectTransform>().sizeDelta = new Vector2(250, 250);
        var content = Ui<RectTransform>("content");
        content.SetParent(view.transform, false);
        if (grid != null)
        {
            content.gameObject.AddComponent<GridLayoutGroup>().constraint = grid.Value;
        }
        var item = Ui<RectTransform>("item");
        // The inactive template is kept outside content, so content.childCount counts only the
        // live cells.
        item.gameObject.SetActive(false);
        if (cells)
        {
            // Cell renames every copy to its item index, which Indexed and Names read back.
            item.gameObject.AddComponent<Cell>();
        }
        var loop = view.AddComponent<T>();
        loop.content = content;
        loop.prefab = item.gameObject;
        loop.totalCount = count;
        view.SetActive(true);
        loop.RefillCells();
        return loop;
    }

    private static void Items(LoopScrollRect loop, int start, int end)
    {
        // The item range is half-open, and the child count must equal its length: any extra child
        // left in content would fail this check.
        Assert.Equal((start, end), (loop.itemTypeStart, loop.itemTypeEnd));
        Assert.Equal(end - start, loop.content.childCount);
    }

    /// <summary>Asserts that the cell at content child k holds item itemTypeStart + k.</summary>
    private static void Indexed(LoopScrollRect loop)
    {
        // For itemTypeStart 1 and itemTypeEnd 5 the expected string is "1 2 3 4", compared against
        // the cell names in child order.
        Assert.Equal(string.Join(" ", Enumerable.Range(loop.itemTypeStart, loop.itemTypeEnd - loop.itemTypeStart)), Names(loop));
    }

    private static string Names(LoopScrollRect loop)
    {
        return string.Join(" ", Enumerable.Range(0, loop.content.childCount).Select(i => loop.content.GetChild(i).name));
    }

    /// <summary>A 200 x 200 picture of a QR code.</summary>
    private static Color32[] Qr(string text)
    {
        // The margin of 2 modules leaves a quiet zone around the code, inside the 200 x 200
        // picture.
        var writer = new ZXing.BarcodeWriterPixelData
        {
            Format = ZXing.BarcodeFormat.QR_CODE,
            Options = new ZXing.Common.EncodingOptions { Width = 200, Height = 200, Margin = 2 }
        };
        var data = writer.Write(text);
        var pixels = new Color32[200 * 200];
        for (var i = 0; i < pixels.Length; i++)
        {
            // Either row order decodes: ZXing also tries the mirrored code.
            var b = data.Pixels[4 * i];
            pixels[i] = new Color32(b, b, b, 255);
        }
        return pixels;
    }

    [Fact]
    public void FastImageMaterialFollowsFlagsAndClearColourGivesNoMesh()
    {
        TestEnv.Reset();
        var image = Ui<FastImage>();
        image.Rebuild();
        Assert.Same(UIMaterialUtility.FastStand, image.RenderedMaterial);
        // A plain quad has two triangles that share corners 0 and 2.
        Assert.Equal(new[] { 0, 1, 2, 2, 3, 0 }, image.Mesh.Indices);

        image.sprite = new Sprite();
        // Mask picks Standard over FastStandard. Split turns on the alpha-split keyword, and ETC1
        // adds its keyword only together with split: the row (false, true, true) still gets Stand
        // with no keywords.
        var cases = new (bool split, bool mask, bool etc1, Material expected, string shader, int keywords)[]
        {
            (true, true, true, UIMaterialUtility.Stand_AplhaSplit_AutoETC1, "Blaze/UI/Standard", 2),
            (true, true, false, UIMaterialUtility.Stand_AlphaSplit, "Blaze/UI/Standard", 1),
            (true, false, true, UIMaterialUtility.FastStand_AlphaSplit_AutoETC1, "Blaze/UI/FastStandard", 2),
            (true, false, false, UIMaterialUtility.FastStand_AlphaSplit, "Blaze/UI/FastStandard", 1),
            (false, true, true, UIMaterialUtility.Stand, "Blaze/UI/Standard", 0),
            (false, false, false, UIMaterialUtility.FastStand, "Blaze/UI/FastStandard", 0),
        };
        foreach (var c in cases)
        {
            image.IsAlphaSplitEnabled = c.split;
            image.IsMaskEnabled = c.mask;
            image.IsAutoETC1Enabled = c.etc1;
            // Each flag change must still give a full mesh, because the sprite is opaque.
            Assert.NotEmpty(image.Mesh.Vertices);
            Assert.Same(c.expected, image.RenderedMaterial);
            Assert.Equal(c.shader, c.expected.shader.name);
            Assert.Equal(c.keywords > 0, c.expected.IsKeywordEnabled("BLAZE_UI_ALPHASPLIT"));
            Assert.Equal(c.keywords > 1, c.expected.IsKeywordEnabled("BLAZE_UI_ETC1COMPRESS"));
        }

        image.rectTransform.sizeDelta = new Vector2(100, 200);
        image.IsPolygonEnabled = true;
        Assert.Equal(4, image.Mesh.Vertices.Count);
        var polygon = new Sprite
        {
            vertices = new[] { new Vector2(1, -2), new Vector2(-1, 2), new Vector2(0, 0), new Vector2(-1, -2), new Vector2(1, 2) },
            uv = new[] { new Vector2(1, 0), new Vector2(0, 1), new Vector2(0.5f, 0.5f), new Vector2(0, 0), new Vector2(1, 1) },
            triangles = new ushort[] { 0, 2, 1, 2, 3, 4 },
            bounds = new Bounds(Vector3.zero, new Vector3(2, 4, 0))
        };
        image.overrideSprite = polygon;
        // The sprite bounds of 2 x 4 units are stretched over the 100 x 200 rect, 50 per unit, so
        // (1, -2) becomes (50, -100).
        Assert.Equal(new Vector3[] { new(50, -100, 0), new(-50, 100, 0), Vector3.zero, new(-50, -100, 0), new(50, 100, 0) },
            image.Mesh.Vertices.Select(v => v.position));
        Assert.Equal(polygon.uv, image.Mesh.Vertices.Select(v => v.uv0));
        Assert.Equal(new[] { 0, 2, 1, 2, 3, 4 }, image.Mesh.Indices);
        image.type = Image.Type.Sliced;
        // A sliced image ignores the polygon and falls back to a quad, even though polygon mode is
        // on.
        Assert.Equal(4, image.Mesh.Vertices.Count);
        image.type = Image.Type.Simple;
        image.IsPolygonEnabled = false;
        Assert.Equal(4, image.Mesh.Vertices.Count);

        var own = new Material(Shader.Find("Own"));
        image.material = own;
        image.color = new Color(1, 1, 1, 0);
        // With alpha 0 the mesh is empty, but the own material still counts as the rendered one.
        Assert.Empty(image.Mesh.Vertices);
        Assert.Same(own, image.RenderedMaterial);
    }

    [Fact]
    public void FXImageMapsThePolygonIntoTheRectAndPicksItsMaterial()
    {
        TestEnv.Reset();
        var image = Ui<FXImage>();
        image.rectTransform.sizeDelta = new Vector2(100, 200);
        image.Material = new Material(Shader.Find("Plain"));
        image.ETC1Material = new Material(Shader.Find("Etc1"));
        var sprite = new Sprite
        {
            vertices = new[] { new Vector2(1, -2), new Vector2(-1, 2), new Vector2(0, 0) },
            uv = new[] { new Vector2(1, 0), new Vector2(0, 1), new Vector2(0.5f, 0.5f) },
            triangles = new ushort[] { 0, 2, 1 },
            bounds = new Bounds(Vector3.zero, new Vector3(2, 4, 0))
        };
        image.overrideSprite = sprite;

        var mesh = image.Mesh;
        // The same mapping as FastImage applies: 2 x 4 bounds into 100 x 200, so (-1, 2) becomes
        // (-50, 100).
        Assert.Equal(new Vector3[] { new Vector3(50, -100, 0), new Vector3(-50, 100, 0), Vector3.zero },
            mesh.Vertices.Select(v => v.position));
        Assert.Equal(sprite.uv, mesh.Vertices.Select(v => v.uv0));
        Assert.Equal(new[] { 0, 2, 1 }, mesh.Indices);
        Assert.Same(image.Material, image.RenderedMaterial);
        Assert.False(image.raycastTarget);

        sprite.associatedAlphaSplitTexture = new Texture2D(4, 4);
        // The sprite is changed in place, so Rebuild is called before the material choice is
        // checked again.
        image.Rebuild();
        Assert.Same(image.ETC1Material, image.RenderedMaterial);
    }

    [Fact]
    public void RaycastBlockerHasNoMesh()
    {
        TestEnv.Reset();
        Assert.Empty(Ui<RaycastBlocker>().Mesh.Vertices);
    }

    [Fact]
    public void ScreenBlurCapturesCamerasByDepthIntoAReducedTexture()
    {
        TestEnv.Reset();
        var front = Ui<Camera>("front");
        // The depths are chosen so that the creation order (front first) is the reverse of the
        // render order checked below.
        front.depth = 2;
        var own = front.targetTexture = new RenderTexture(64, 64, 24);
        Ui<Camera>("back").depth = -1;
        var source = ScreenBlurSource.Instance;
        source.MaxIteration = 2;
        source.Prewarm();
        // Prewarm takes two temporary textures at a quarter of each screen side, 480 x 270, before
        // any capture.
        Assert.Equal(new[] { "RenderTexture.GetTemporary 480x270", "RenderTexture.GetTemporary 480x270" }, EngineHost.Calls);

        var panel = Ui<RectTransform>("panel");
        panel.SetParent(Ui<SpyCanvas>("root").transform, false);
        EngineHost.Calls.Clear();
        var blur = panel.gameObject.AddComponent<ScreenBlurGraphic>();
        // The capture renders cameras in ascending depth, back (-1) before front (2). It then
        // makes a plain blit and a blur blit, and the canvas is off for the whole of it.
        Assert.Equal(new[]
        {
            "canvas off", "Camera.Render back", "Camera.Render front", "RenderTexture.DiscardContents",
            "Graphics.Blit", "RenderTexture.DiscardContents", "Graphics.Blit Hidden/Blaze/SimpleBlur", "canvas on"
        }, EngineHost.Calls);
        Assert.Same(source.BlurredScreen, blur.mainTexture);
        // The camera's own target texture must be restored after the capture.
        Assert.Same(own, front.targetTexture);

        EngineHost.Calls.Clear();
        // No blur happens in the first two frames, one happens by the third, and across these 23
        // frames there are exactly two, with MaxIteration set to 2.
        EngineHost.Step(2);
        Assert.Empty(EngineHost.Calls);
        EngineHost.Step(1);
        Assert.Contains("Graphics.Blit Hidden/Blaze/SimpleBlur", EngineHost.Calls);
        EngineHost.Step(20);
        Assert.Equal(2, EngineHost.Calls.Count(c => c == "Graphics.Blit Hidden/Blaze/SimpleBlur"));

        // At 1280 x 720 the quarter size is 320 x 180. The next capture releases both old
        // temporaries before it takes new ones.
        EngineHost.SetScreenSize(1280, 720);
        EngineHost.Step();
        EngineHost.Calls.Clear();
        source.Capture();
        Assert.Equal(new[]
        {
            "RenderTexture.ReleaseTemporary 480x270", "RenderTexture.ReleaseTemporary 480x270",
            "RenderTexture.GetTemporary 320x180", "RenderTexture.GetTemporary 320x180"
        }, EngineHost.Calls.Take(4));
        Assert.Equal(320, source.BlurredScreen.width);
    }

    [Fact]
    public void ScrollRectEventPasserHandsDragAndScrollToTarget()
    {
        TestEnv.Reset();
        var loop = Loop<LoopVerticalScrollRect>();
        var passer = Ui<ScrollRectEventPasser>("passer");
        passer.Target = loop.gameObject;
        var listener = EventTriggerListener.Get(passer.gameObject);
        listener.OnBeginDrag(P(0, 0));
        // Dragging 150 upward moves the view to 150–400, which spans items 1 to 4, so the range is
        // 1 to 5.
        listener.OnDrag(P(0, 150));
        Items(loop, 1, 5);
        EngineHost.Step();
        listener.OnEndDrag(P(0, 150));
        // A new potential drag stops the motion left over from the drag, so the position holds for
        // the next five frames.
        listener.OnInitializePotentialDrag(P(0, 150));
        var at = loop.content.anchoredPosition;
        EngineHost.Step(5);
        Assert.Equal(at, loop.content.anchoredPosition);
        listener.OnScroll(P(0, 0, 0, -200));
        // A scroll of -200 moves on to 350–600, which covers items 3 to 6.
        Items(loop, 3, 7);

        passer.enabled = false;
        // A disabled passer, or one with no target, must drop the events and log nothing.
        listener.OnScroll(P(0, 0, 0, -200));
        Items(loop, 3, 7);
        passer.Target = null;
        passer.enabled = true;
        listener.OnScroll(P(0, 0, 0, -200));
        listener.OnBeginDrag(P(0, 0));
        Items(loop, 3, 7);
        Assert.Empty(EngineHost.Logs);
    }

    [Fact]
    public void UIBehaviourEventListenerRaisesDimensionsChanged()
    {
        TestEnv.Reset();
        var rect = Ui<RectTransform>();
        var listener = UIBehaviourEventListener.Get(rect.gameObject);
        // Get returns the listener already attached instead of adding a second one.
        Assert.Same(listener, UIBehaviourEventListener.Get(rect.gameObject));
        var raised = 0;
        listener.DimensionsChanged.AddListener(() => raised++);
        rect.sizeDelta = new Vector2(30, 40);
        Assert.Equal(1, raised);
    }

    [Fact]
    public void PressGroupReportsButtonsEnteredWhilePressed()
    {
        TestEnv.Reset();
        var group = new GameObject("group");
        group.SetActive(false);
        var buttons = new[] { "a", "b", "c", "last" }.Select(n => Ui<PressButton>(n)).ToArray();
        foreach (var b in buttons)
        {
            b.transform.SetParent(group.transform, false);
        }
        var entered = new List<string>();
        group.AddComponent<PressGroup>().OnEnterCallback = o => entered.Add(o.name);
        // The group is activated only after all four buttons are parented and the callback is set.
        group.SetActive(true);

        // Entering before any press is not reported.
        buttons[1].OnPointerEnter(P(0, 0));
        // The pressed button reports itself, then every interactable button entered while it is
        // held. The non-interactable c is skipped, and entering after release is ignored.
        buttons[0].OnPointerDown(P(0, 0));
        buttons[1].OnPointerEnter(P(0, 0));
        buttons[3].OnPointerEnter(P(0, 0));
        buttons[2].interactable = false;
        buttons[2].OnPointerEnter(P(0, 0));
        buttons[0].OnPointerUp(P(0, 0));
        buttons[1].OnPointerEnter(P(0, 0));
        Assert.Equal(new[] { "a", "b", "last" }, entered);
    }

    [Fact]
    public void QRScannerDecodesTheCodeBeforeTheCamera()
    {
        TestEnv.Reset();
        EngineHost.PutPicture("cam", new Color32[200 * 200], 200, 200);
        var scanner = Ui<QRScanner>("scanner");
        scanner.StartCapture();
        var camera = (WebCamTexture)typeof(QRScanner).GetField("mCamera", BindingFlags.NonPublic | BindingFlags.Instance)
            .GetValue(scanner);
        // The camera is asked for a portrait 480 x 640 size.
        Assert.Equal((480, 640), (camera.requestedWidth, camera.requestedHeight));
        EngineHost.Step(10);
        // Blank frames give no result.
        Assert.Null(scanner.Result);

        EngineHost.PutPicture("cam", Qr("hello"), 200, 200);
        EngineHost.Step(50);
        Assert.Equal("hello", scanner.Result);
        EngineHost.PutPicture("cam", Qr("other"), 200, 200);
        EngineHost.Step(2);
        // A new code replaces the result within two frames.
        Assert.Equal("other", scanner.Result);

        scanner.StopCapture();
        EngineHost.PutPicture("cam", Qr("hello"), 200, 200);
        EngineHost.Step(5);
        // After StopCapture no frames are decoded, and the last result is kept.
        Assert.Equal("other", scanner.Result);
    }

    [Fact]
    public void LoopScrollRectsKeepOnlyTheItemsInView()
    {
        TestEnv.Reset();
        // With 50 items the content is 5000 high. The furthest scroll is 4750, where items 47 to
        // 49 fill the view.
        var vertical = Loop<LoopVerticalScrollRect>(50, null, true);
        var horizontal = Loop<LoopHorizontalScrollRect>(50, null, true);
        foreach (var loop in new LoopScrollRect[] { vertical, horizontal })
        {
            Items(loop, 0, 3);
            Indexed(loop);
            var axis = loop == vertical ? new Vector2(0, -160) : new Vector2(-160, 0);
            loop.OnScroll(P(0, 0, axis.x, axis.y));
            // Scrolling 160 shows 160–410, which spans items 1 to 4.
            Items(loop, 1, 5);
            Assert.Equal("1 2 3 4", Names(loop));
            var ends = 0;
            for (var i = 0; i < 40; i++)
            {
                // Thirty steps of 160 would reach 4800, past the 4750 limit, so the end is
                // reached. Ten steps back then leave it, which keeps the count of frames at the
                // end strictly between 0 and 40.
                loop.OnScroll(i < 30 ? P(0, 0, axis.x, axis.y) : P(0, 0, -axis.x, -axis.y));
                EngineHost.Step();
                Indexed(loop);
                ends += loop.itemTypeEnd == 50 ? 1 : 0;
            }
            Assert.InRange(ends, 1, 39);
            // One scroll 30 times as large returns to the top, at items 0 to 3.
            loop.OnScroll(P(0, 0, -axis.x * 30, -axis.y * 30));
            Items(loop, 0, 3);
            Indexed(loop);
        }

        // A grid fixed by rows is rejected for vertical loops, and a grid fixed by columns for
        // horizontal ones. Each rejection is logged as an error.
        Loop<LoopVerticalScrollRect>(20, GridLayoutGroup.Constraint.FixedRowCount);
        Loop<LoopHorizontalScrollRect>(20, GridLayoutGroup.Constraint.FixedColumnCount);
        Assert.Equal(new[]
        {
            "Error: [LoopVerticalScrollRect] unsupported GridLayoutGroup constraint",
            "Error: [LoopHorizontalScrollRect] unsupported GridLayoutGroup constraint"
        }, EngineHost.Logs);
    }
}

/// <summary>A loop scroll cell that names itself by the item index it is told.</summary>
public class Cell : MonoBehaviour
{
    /// <summary>
    /// Sets the GameObject name to the given index, which Names and Indexed use as the cell's
    /// identity.
    /// </summary>
    private void ScrollCellIndex(int index)
    {
        name = index.ToString();
    }
}
