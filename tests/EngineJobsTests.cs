using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Blaze.Framework;
using Blaze.Framework.UI;
using Blaze.Framework.Utilities;
using Blaze.UI;
using FishGame;
using IXSAVEX.MahjongGames;
using Spine;
using UnityEngine;
using Xunit;
using Animation = UnityEngine.Animation;
using Object = UnityEngine.Object;

/// <summary>The jobs that need only the stand-in engine.</summary>
public class EngineJobsTests
{
    private static RectTransformLayer[] layers(UILayerGroup group, params string[] names)
    {
        // Adds the layers in the order of the names, so the first test sees orders 0, 1 and 2 for
        // a, b and c.
        var result = names.Select(n => new RectTransformLayer(new GameObject(n).AddComponent<RectTransform>())).ToArray();
        Array.ForEach(result, group.Add);
        return result;
    }

    private static int[] orders(params RectTransformLayer[] layers)
    {
        return layers.Select(l => l.Order).ToArray();
    }

    [Fact]
    public void UiLayerGroupsFillTheCanvasAndOrderTheirLayers()
    {
        TestEnv.Reset();
        var canvas = new GameObject("canvas").AddComponent<Canvas>();
        // The group's RectTransform becomes the canvas's first child and takes the group's name,
        // which the next two lines rely on.
        var group = new CanvasLayerRoot(canvas).CreateGroup(100, "popups");
        var l = layers(group, "a", "b", "c");
        var groupRect = (RectTransform)canvas.transform.GetChild(0);
        Assert.Equal("popups", groupRect.name);
        EngineHost.SetScreenSize(800, 600);
        // At 800 by 600 the group's rect runs from (-400, -300), so it is centred on its pivot and
        // covers the whole screen.
        Assert.Equal(new Rect(-400, -300, 800, 600), groupRect.rect);
        Assert.Equal(new[] { 0, 1, 2 }, orders(l));
        l[0].BringToFront();
        // Bringing a to the front gives it the top order, 2, and b and c each move down one, from
        // 1 and 2 to 0 and 1.
        Assert.Equal(new[] { 2, 0, 1 }, orders(l));
        // After a moved to the front, b's object is the group's first child. It is fetched here,
        // before the Destroy, so the check below can see it go.
        var bRoot = groupRect.GetChild(0);
        l[1].Destroy();
        Assert.True(bRoot == null);
        // Destroying b closes the gap: a drops from 2 to 1 and c stays at 0.
        Assert.Equal(new[] { 1, 0 }, orders(l[0], l[2]));
        group.Remove(l[2]);
        l[2].BringToFront();
        // Once c is removed from the group, BringToFront leaves both orders unchanged.
        Assert.Equal(new[] { 1, 0 }, orders(l[0], l[2]));
        canvas.gameObject.SetActive(false);
        Assert.False(l[0].IsActive);
        // IsActive follows the deactivated canvas, but IsVisible stays true.
        Assert.True(l[0].IsVisible);
    }

    [Fact]
    public void LayersAddedOrBroughtForwardAfterARemoveGoInFront()
    {
        TestEnv.Reset();
        var group = new CanvasLayerRoot(new GameObject("canvas").AddComponent<Canvas>()).CreateGroup(0, "g");
        var l = layers(group, "a", "b");
        group.Remove(l[0]);
        var c = layers(group, "c")[0];
        // Removing a leaves its order at 0 and b's at 1, and the newly added c takes 2 rather than
        // reusing a freed slot.
        Assert.Equal(new[] { 0, 1, 2 }, orders(l[0], l[1], c));
        l[1].BringToFront();
        group.BringToFront(l[0]);
        // b moves to the front ahead of c, and a, no longer in the group, keeps 0 even when the
        // group is asked to bring it forward.
        Assert.Equal(new[] { 0, 2, 1 }, orders(l[0], l[1], c));
    }

    [Fact]
    public void ForceUpdateAnimatorUpdatesAtStartAndOnLaterEnables()
    {
        TestEnv.Reset();
        var animator = new GameObject("anim").AddComponent<ForceUpdateAnimator>();
        Assert.Empty(EngineHost.Calls);
        EngineHost.Step(2);
        // Adding the component records nothing. Two steps then yield exactly one update.
        Assert.Equal(new[] { "Animator.Update 0" }, EngineHost.Calls);
        animator.gameObject.SetActive(false);
        animator.gameObject.SetActive(true);
        animator.enabled = false;
        animator.enabled = true;
        // Re-activating the object and re-enabling the component each add one update, three in
        // all.
        Assert.Equal(Enumerable.Repeat("Animator.Update 0", 3), EngineHost.Calls);
    }

    [Fact]
    public void SmallComponentsDoWhatTheirCodeSays()
    {
        TestEnv.Reset();
        var root = new GameObject("root");
        root.AddComponent<DontDestroyOnLoad>();
        var child = new GameObject("child");
        child.transform.SetParent(root.transform);
        child.AddComponent<DontDestroyOnLoad>();
        // Only the child logs the warning. The root is accepted silently.
        Assert.Equal(new[] { "Warning: DontDestroyOnLoad keeps root objects only: this one is a child." }, EngineHost.Logs);
        root.AddComponent<ShaderList>().List = new[] { Shader.Find("UI/Default") };
        var copy = (GameObject)Object.Instantiate(root);
        // The copy's list holds the same Shader object, not a duplicate.
        Assert.Same(Shader.Find("UI/Default"), copy.GetComponent<ShaderList>().List.Single());
        // UnityPath caches its result in this private static field. Clearing it before each read
        // makes the next read recompute, so the platform change takes effect.
        var cache = typeof(UnityPath).GetField("mStreamingAssets", BindingFlags.NonPublic | BindingFlags.Static);
        cache.SetValue(null, null);
        Assert.Equal(Path.Combine(TestEnv.Src, "StreamingAssets"), UnityPath.StreamingAssets);
        cache.SetValue(null, null);
        EngineHost.SetPlatform(RuntimePlatform.Android);
        Assert.Equal("jar:file://" + TestEnv.Src + "!/assets", UnityPath.StreamingAssets);
        var animation = root.AddComponent<Animation>();
        animation.AddClip("walk");
        Assert.Equal("walk", animation.GetAnimationStateByName("walk").name);
        // A clip name that was never added gives null.
        Assert.Null(animation.GetAnimationStateByName("run"));
    }

    [Fact]
    public void YielderFactoryCachesPerDurationWhileEnabled()
    {
        TestEnv.Reset();
        var counter = YielderFactory.Counter;
        try
        {
            Assert.Same(YielderFactory.WaitForSeconds(0.5f), YielderFactory.WaitForSeconds(0.5f));
            Assert.NotSame(YielderFactory.WaitForSeconds(0.5f), YielderFactory.WaitForSeconds(1f));
            Assert.Same(YielderFactory.WaitForEndOfFrame(), YielderFactory.WaitForEndOfFrame());
            YielderFactory.Enabled = false;
            Assert.NotSame(YielderFactory.WaitForSeconds(0.5f), YielderFactory.WaitForSeconds(0.5f));
            Assert.NotSame(YielderFactory.WaitForFixedUpdate(), YielderFactory.WaitForFixedUpdate());
            // Counter rises once per call, whether or not the result was cached: five asserts of
            // two calls each add 10.
            Assert.Equal(counter + 10, YielderFactory.Counter);
        }
        finally
        {
            // Enabled is static, so it is restored even if an assert fails, and later tests still
            // see caching.
            YielderFactory.Enabled = true;
        }
    }

    [Fact]
    public void FastTransformUploadsWorldMatricesAndParksEmptySlots()
    {
        TestEnv.Reset();
        var material = new Material(Shader.Find("Fish"));
        // The batch has three slots, and all three are uploaded on each Update.
        var batch = new FastTransform(material, 3);
        Transform a = new GameObject("a").transform, b = new GameObject("b").transform;
        batch.AddTransform(a);
        batch.AddTransform(b);
        // Adding a transform parks it at -10000 on each axis.
        Assert.Equal(new Vector3(-10000, -10000, -10000), a.localPosition);
        a.localPosition = new Vector3(1, 2, 3);
        b.localScale = new Vector3(2, 2, 2);
        batch.Update();
        var id = Shader.PropertyToID("_WorldMatrices");
        var ma = Matrix4x4.TRS(new Vector3(1, 2, 3), Quaternion.identity, Vector3.one);
        var mb = Matrix4x4.TRS(new Vector3(-10000, -10000, -10000), Quaternion.identity, new Vector3(2, 2, 2));
        var far = Matrix4x4.TRS(new Vector3(10000, 10000, 10000), Quaternion.identity, Vector3.zero);
        // Slot a holds its moved position, b is still parked but scaled by 2, and the unused third
        // slot gets the far matrix at +10000 with zero scale.
        Assert.Equal(new[] { ma, mb, far }, material.GetMatrixArray(id));
        batch.RemoveTransform(a);
        // Removing a uploads nothing; slot 0 keeps a's matrix until the next Update.
        Assert.Equal(ma, material.GetMatrixArray(id)[0]);
        batch.Update();
        // After the Update, b has moved into slot 0 and the two freed slots are far.
        Assert.Equal(new[] { mb, far, far }, material.GetMatrixArray(id));
    }

    [Fact]
    public void MahjongTilesShareTheGroupMaterialAndLightsAreWrittenWhenMoved()
    {
        TestEnv.Reset();
        var grey = new Color(0.5f, 0.5f, 0.5f);
        var template = new Material(Shader.Find("Mahjong"));
        template.SetColor("_Tint", grey);
        var lights = new GameObject("lights");
        var secondary = new GameObject("secondary").transform;
        secondary.SetParent(lights.transform);
        var group = lights.AddComponent<VirtualLightGroup>();
        group.Template = template;
        var renderer = new GameObject("tile").AddComponent<MeshRenderer>();
        var tile = renderer.gameObject.AddComponent<MahjongRenderer>();
        tile.VirtualLightGroup = group;
        // The tile renders with the group's shared material, and its Tint reads the grey copied
        // from the template.
        Assert.Same(group.Material, renderer.sharedMaterial);
        Assert.Equal(grey, tile.Tint);
        tile.Tint = new Color(1, 0, 0);
        Assert.NotSame(group.Material, renderer.material);
        Assert.Equal(new Color(1, 0, 0), renderer.material.GetColor("_Tint"));
        // Setting a tint gives the renderer a material of its own, and the group's material keeps
        // its grey.
        Assert.Equal(grey, group.Material.GetColor("_Tint"));
        tile.ResetTint();
        Assert.Same(group.Material, renderer.material);

        tile.Shadow = new GameObject("shadow").transform;
        tile.transform.position = new Vector3(1, 2, 3);
        renderer.bounds = new Bounds(new Vector3(5, 5, 5), new Vector3(2, 1, 3));
        tile.UpdateShadow();
        // The expected y of 1.5 is the tile's y of 2 less half the bounds height of 1. x and z
        // come from the tile.
        Assert.Equal(new Vector3(1, 1.5f, 3), tile.Shadow.position);
        Assert.True(tile.Shadow.forward == Vector3.up);
        Assert.Equal(2.9f, tile.Shadow.localScale.x, 5);
        Assert.Equal(4.65f, tile.Shadow.localScale.y, 5);

        lights.transform.position = new Vector3(3, 4, 5);
        secondary.localPosition = new Vector3(0, 1, 0);
        EngineHost.Step();
        // The group's world position is written as _LightDir, and the child's position as
        // _LightDir1, each with w set to 0.
        Assert.Equal(new Vector4(3, 4, 5, 0), group.Material.GetVector("_LightDir"));
        Assert.Equal(new Vector4(0, 1, 0, 0), group.Material.GetVector("_LightDir1"));
        group.Material.SetVector("_LightDir1", default(Vector4));
        EngineHost.Step();
        // With nothing moved, a step does not rewrite the zeroed vector, so the lights are written
        // only when their transforms move.
        Assert.Equal(default(Vector4), group.Material.GetVector("_LightDir1"));
        secondary.localPosition = new Vector3(0, 2, 0);
        EngineHost.Step();
        Assert.Equal(new Vector4(0, 2, 0, 0), group.Material.GetVector("_LightDir1"));
    }

    [Fact]
    public void ReflectUtilFindsBuildsAndCallsByName()
    {
        TestEnv.Reset();
        Assert.Equal(typeof(UmengManager), ReflectUtil.GetType("UmengManager"));
        var text = ReflectUtil.CreateInstance(ReflectUtil.GetType("System.Text.StringBuilder"), "ab");
        // Converts the string "12" to an int so that the Append(int) overload matches, giving
        // "ab12".
        var args = ReflectUtil.ChangeTypes(new[] { typeof(int) }, new object[] { "12" });
        ReflectUtil.InvokeInstance(text, "Append", new[] { typeof(int) }, args);
        Assert.Equal("ab12", text.ToString());
        var bone = new Bone(new BoneData());
        ReflectUtil.SetFields(bone, new[] { "x", "y" }, new object[] { 1f, 2f });
        ReflectUtil.SetField(bone, "scaleX", 3f);
        Assert.Equal(new object[] { 1f, 2f, 3f }, new[] { "x", "y", "scaleX" }.Select(f => ReflectUtil.GetField(bone, f)));
        // With a type and a null instance, GetField reads a static field.
        Assert.Equal(Shader.PropertyToID("_WorldMatrices"), ReflectUtil.GetField(typeof(FastTransform), null, "Material_WorldID"));
        Assert.Equal(7, ReflectUtil.Invoke(typeof(Math), null, "Max", new[] { typeof(int), typeof(int) }, new object[] { 3, 7 }));
        Assert.IsType<List<int>>(ReflectUtil.MakeList(typeof(int)));
        Assert.IsType<Dictionary<string, int>>(ReflectUtil.MakeDictionary(typeof(string), typeof(int)));
        using var env = new XLua.LuaEnv();
        var tinted = new Tinted();
        env.Global.Set("tinted", tinted);
        // From Lua, MakeEnum turns the name 'Dark' into a Shade for both SetField and Invoke. The
        // plain call Paint(0) passes the number 0, which becomes Shade.Light.
        var same = env.DoString(@"local R, S = CS.ReflectUtil, typeof(CS.Shade)
            R.SetField(tinted, 'Tint', R.MakeEnum(S, 'Dark'))
            R.Invoke(typeof(CS.Tinted), tinted, 'Paint', { S }, { R.MakeEnum(S, 'Dark') })
            local dark = tinted.Tint == tinted.Painted and tinted.Tint == CS.Shade.Dark
            tinted:Paint(0)
            return dark, tinted.Painted ~= tinted.Tint");
        Assert.Equal((Shade.Dark, Shade.Light), (tinted.Tint, tinted.Painted));
        // The first true shows Tint and Painted were both Dark; the second shows Paint(0) then
        // made them differ.
        Assert.Equal(new object[] { true, true }, same);
        Assert.Equal(3, ReflectUtil.InvokeDelegate(new Func<int, int, int>((x, y) => x + y), new object[] { 1, 2 }));
    }

    [Fact]
    public void SpineScaleAndShearTimelinesKeyAndBlend()
    {
        TestEnv.Reset();
        var skeleton = new Skeleton();
        var bone = new Bone(new BoneData { scaleX = 2, shearX = 10 });
        skeleton.bones.Add(bone);
        // Frames are laid out as time, x, y: at time 1 the values are (1, 1), at time 2 they are
        // (3, 5). Shear follows the same layout.
        var scale = new ScaleTimeline(2) { frames = new float[] { 1, 1, 1, 2, 3, 5 } };
        var shear = new ShearTimeline(2) { frames = new float[] { 1, 0, 0, 2, 20, 40 } };
        Func<float, float, float[]> apply = (time, alpha) =>
        {
            scale.Apply(skeleton, 0, time, null, alpha);
            shear.Apply(skeleton, 0, time, null, alpha);
            return new[] { bone.scaleX, bone.scaleY, bone.shearX, bone.shearY };
        };
        // At 0.5, before the first frame, the bone keeps its setup values.
        Assert.Equal(new[] { 2f, 1f, 10f, 0f }, apply(0.5f, 1));
        // At 1.25, a quarter of the way: scale x is 1 + 0.25 * 2 = 1.5 times setup 2, giving 3.
        // Shear x is 10 + 0.25 * 20 = 15.
        Assert.Equal(new[] { 3f, 2f, 15f, 10f }, apply(1.25f, 1));
        // Past the last frame with alpha 0.5, each value moves halfway from the bone's current
        // value: scale x from 3 toward 3 * 2 = 6 gives 4.5, and shear y from 10 toward 40 gives
        // 25.
        Assert.Equal(new[] { 4.5f, 3.5f, 22.5f, 25f }, apply(9, 0.5f));
    }

    [Fact]
    public void UmengManagerReportsPauseResumeAndQuit()
    {
        TestEnv.Reset();
        new GameObject("umeng").AddComponent<UmengManager>();
        EngineHost.Pause(true);
        EngineHost.Pause(false);
        EngineHost.Quit();
        // Pause, resume and quit each produce one analytics call, in that order.
        Assert.Equal(new[] { "Analytics.onPause", "Analytics.onResume", "Analytics.onKillProcess" }, EngineHost.Calls);
    }

    [Fact]
    public void PoolsReuseInactiveCopiesAndDestroyTheRest()
    {
        TestEnv.Reset();
        var prefab = new GameObject("bullet");
        Assert.Equal(2, GameObjectExtension.CreatePool(prefab, 2));
        var a = GameObjectExtension.GetFromPool(prefab);
        // A second, smaller request still reports 2.
        Assert.Equal(2, GameObjectExtension.CreatePool(prefab, 1));
        var b = GameObjectExtension.GetFromPool(prefab);
        GameObjectExtension.ReturnToPool(a);
        Assert.False(a.activeSelf);
        Assert.Same(a, GameObjectExtension.GetFromPool(prefab));
        // The returned copy comes back active and is the same object, still named as a clone and
        // distinct from b.
        Assert.True(a.activeSelf && a.name == "bullet(Clone)" && a != b);
        GameObjectExtension.ReturnToPool(a);
        var stranger = new GameObject("stranger");
        // An object that no pool owns is destroyed on return.
        GameObjectExtension.ReturnToPool(stranger);
        GameObjectExtension.DeletePool(prefab);
        // Deleting the pool destroys the copies parked in it and leaves b, which is still taken
        // out, alive.
        Assert.True(a == null && stranger == null && b != null);
        GameObjectExtension.ReturnToPool(b);
        // With its pool gone, returning b destroys it.
        Assert.True(b == null);
    }
}

public enum Shade
{
    /// <summary>
    /// Light is 0, which the Lua call Paint(0) relies on.
    /// </summary>
    Light,
    Dark
}

/// <summary>A field and a method of an enum type, for ReflectUtil from Lua.</summary>
public class Tinted
{
    /// <summary>
    /// Set by ReflectUtil.SetField from Lua.
    /// </summary>
    public Shade Tint;
    /// <summary>
    /// Set only by Paint.
    /// </summary>
    public Shade Painted;

    public void Paint(Shade shade)
    {
        Painted = shade;
    }
}
