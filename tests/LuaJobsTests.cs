/*
 * Tests the Lua side of the hall: XLua module search order and reload, and the listeners that pass
 * hall, voice, ad and SDK events to a Lua table. Listeners mostly get the table from Recorder,
 * whose method calls append lines to the Lua global log, and Log reads them back joined by |.
 * Several tests show that callbacks from engines or other threads are held and reach Lua only
 * after EngineHost.Step advances a frame.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Blaze.Framework;
using Blaze.Framework.Loaders;
using Blaze.UI;
using ByteDance.Union;
using Fenralia.Hall;
using Fenralia.Sdk;
using gcloud_voice;
using UnityEngine;
using UnityEngine.EventSystems;
using XLua;
using Xunit;

public class LuaJobsTests
{
    /// <summary>A table t whose every function records "name args" in log, and its arguments in last.</summary>
    private static LuaTable Recorder(LuaEnv env)
    {
        // The __index function makes any field of t a function. With t as self it logs the bare
        // name, with any other self the name plus !, then each argument through tostring.
        // select('#') counts trailing nils, so nil arguments are logged too.
        env.DoString("log = {} t = setmetatable({}, { __index = function(_, n) return function(self, ...) last = { ... } "
            + "local s = { self == t and n or n .. '!' } for i = 1, select('#', ...) do s[#s + 1] = tostring((select(i, ...))) end "
            + "log[#log + 1] = table.concat(s, ' ') end end })");
        return env.Global.Get<LuaTable>("t");
    }

    private static string Log(LuaEnv env)
    {
        // Gives the empty string while nothing has been logged.
        return (string)env.DoString("return table.concat(log, '|')")[0];
    }

    /// <summary>Module "x" in each folder returns { from = folder }; Main counts its runs.</summary>
    private static XLuaModule Module(out string[] dirs)
    {
        var persistent = TestEnv.Reset();
        var streaming = Directory.CreateTempSubdirectory("sa").FullName;
        EngineHost.SetPaths(TestEnv.Src, persistent, streaming);
        // Four search folders in the order the module is expected to try them: persistent/lua,
        // persistent, streaming/lua, streaming.
        dirs = new[] { Path.Combine(persistent, "lua"), persistent, Path.Combine(streaming, "lua"), streaming };
        // Folder k gets the names in modules[k]. a is in all four, b in the last three, c in the
        // last two, and d/e and Main only in streaming, so each require shows which folder won.
        var modules = new[] { "a", "a b", "a b c", "a b c d/e Main" };
        for (int k = 0; k < dirs.Length; k++)
        {
            foreach (var name in modules[k].Split(' '))
            {
                var file = Path.Combine(dirs[k], name + ".lua");
                Directory.CreateDirectory(Path.GetDirectoryName(file));
                // Main increments the global runs on every call; every other module returns the
                // folder it was written to.
                File.WriteAllText(file, name == "Main" ? "function Main() runs = (runs or 0) + 1 end" : $"return {{ from = '{dirs[k]}' }}");
            }
        }
        var module = new XLuaModule();
        module.Initialize();
        return module;
    }

    [Fact]
    public void HallEnvironmentLoadsRunsMainAndReloads()
    {
        var module = Module(out var dirs);
        // a exists everywhere, so the first folder wins.
        Assert.Equal(dirs[0], module.Require("a").Get<string>("from"));
        module.DoString("runs = 10");
        int reloading = 0;
        module.Reloading += () => reloading++;
        var old = module.Env;

        // Reloading fires at once, but the new Env is checked only after two frames have run.
        module.Reload();
        Assert.Equal(1, reloading);
        EngineHost.Step(2);

        Assert.NotSame(old, module.Env);
        // runs was 10 in the old Env; reading 1 shows the new Env's Main ran once in a fresh
        // environment.
        Assert.Equal(1L, module.DoString("return runs")[0]);

        // A Main that fails in the reload's coroutine is logged, and the frames go on.
        File.WriteAllText(Path.Combine(dirs[3], "Main.lua"), "function Main() error('again') end");
        module.Reload();
        EngineHost.Step(3);
        Assert.Contains(EngineHost.Logs, l => l.StartsWith("Error: LuaException") && l.EndsWith("again"));
    }

    [Fact]
    public void LoaderOrderAndErrorsReachTheCaller()
    {
        var module = Module(out var dirs);
        // b, c and d.e each come from the first folder that holds them; the dot in d.e maps to the
        // subfolder d.
        Assert.Equal(new[] { dirs[1], dirs[2], dirs[3] }, new[] { "b", "c", "d.e" }.Select(m => module.Require(m).Get<string>("from")));
        // A missing module raises a LuaException whose message quotes the name.
        Assert.Contains("'nope'", Assert.Throws<LuaException>(() => module.Require("nope")).Message);
        Assert.Contains("boom", Assert.Throws<LuaException>(() => module.DoString("error('boom')")).Message);

        // A Lua error inside a C# call made from Lua, and a C# exception, come back to Lua's pcall.
        var r = module.DoString("local e = CS.UnityEngine.Events.UnityEvent() e:AddListener(function() error('deep') end) "
            + "local a, b = pcall(e.Invoke, e) local c, d = pcall(CS.System.Int32.Parse, 'x') return a, b, c, d");
        Assert.Equal(false, r[0]);
        Assert.Contains("deep", (string)r[1]);
        Assert.Equal(false, r[2]);
        // Int32.Parse("x") throws FormatException, and its name appears in the message pcall
        // returns.
        Assert.Contains("FormatException", (string)r[3]);
    }

    [Fact]
    public void HallMessagesWaitForInitAndSkipAThrowingHandler()
    {
        TestEnv.Reset();
        using var env = new LuaEnv();
        var t = Recorder(env);
        // Replaces FromHall so the payload 'bad' throws and any other payload is logged as the
        // bare text.
        env.DoString("function t.FenraliaHall_FromHall(self, j) if j == 'bad' then error('bad json') end log[#log + 1] = self == t and j end");
        var hall = new GameObject("hall").AddComponent<HallListener>();
        // Messages sent before Init are held, so nothing is logged yet.
        hall.FromHall("a");
        hall.FromHall("bad");
        hall.FromHall("b");
        Assert.Equal("", Log(env));

        // Init replays the held messages in order; 'bad' is logged as an error and skipped, and a
        // and b still arrive.
        hall.Init(t);
        Assert.Equal("a|b", Log(env));
        Assert.Contains(EngineHost.Logs, l => l.StartsWith("Error:") && l.Contains("bad json"));

        // After Clear, messages are held again until the next Init.
        hall.Clear();
        hall.FromHall("c");
        Assert.Equal("a|b", Log(env));
        hall.Init(t);
        Assert.Equal("a|b|c", Log(env));
    }

    [Fact]
    public void VoiceCallbacksReachLuaOnTheNextFrame()
    {
        TestEnv.Reset();
        var engine = GCloudVoice.GetEngine();
        // GetEngine hands out one shared engine.
        Assert.Same(engine, GCloudVoice.GetEngine());
        foreach (var f in typeof(IGCloudVoice).GetFields())
        {
            f.SetValue(engine, null); // handlers of listeners from earlier tests
        }
        using var env = new LuaEnv();
        Singleton.GetInstance<MainThreadFiber>();
        var voice = new GameObject("voice").AddComponent<GCloudVoiceListener>();
        EngineHost.Step();
        // Init calls SetAppInfo with app, key and user and then Init, and the following Step makes
        // one Poll.
        voice.Init(Recorder(env), "app", "key", "me");
        EngineHost.Step();
        // Substring(18) removes the 18-character prefix "GCloudVoiceEngine.".
        Assert.Equal(new[] { "SetAppInfo app key me", "Init", "Poll" },
            EngineHost.Calls.Where(c => c.StartsWith("GCloudVoiceEngine.")).Select(c => c.Substring(18)));

        engine.OnJoinRoomComplete((IGCloudVoice.GCloudVoiceCompleteCode)1, "room", 7);
        engine.OnRoomMemberVoice("room", 3, 1);
        // One callback comes from a pool thread; all three are still held until the next Step,
        // then logged in arrival order.
        Task.Run(() => engine.OnEvent((GCloudVoiceEvent)6, "info")).Wait();
        Assert.Equal("", Log(env));
        EngineHost.Step();
        Assert.Equal("GCloudVoice_JoinRoomComplete 1 room 7|GCloudVoice_RoomMemberVoice room 3 1|GCloudVoice_Event 6 info", Log(env));
    }

    [Fact]
    public void RewardVideoSlotFromJsonAndCallbacksReachLua()
    {
        TestEnv.Reset();
        // Bootstrap supplies the Lua environment and the ToutiaoListener used below.
        new GameObject("Bootstrap").AddComponent<Bootstrap>();
        var env = Bootstrap.Instance.LuaModule.Env;
        Recorder(env);
        env.DoString(@"loaded = {} function t.Toutiao_OnRewardVideoAdLoad(self, ad) loaded[#loaded + 1] = ad end
            local ads = CS.Fenralia.Hall.ToutiaoListener.Instance
            ads:Init(t, '{""appId"":""5""}')
            ads:LoadRewardVideoAd('{""codeId"":""901"",""imageWidth"":1080,""deepLink"":true,""nativeAdType"":7,""rewardName"":""gold"",""orientation"":2}')
            ads:LoadRewardVideoAd('{""codeId"":""902"",""imageHeight"":9,""adCount"":3,""rewardAmount"":4,""userId"":""u"",""extra"":""x""}')");
        var ads = Bootstrap.Instance.GetComponent<ToutiaoListener>();
        // Init passes the JSON text unchanged as the only argument to the static initToutiao.
        Assert.Contains(EngineHost.JavaCalls, c => c.ClassName == "com.fenralia.hall.AppUtility" && c.Method == "initToutiao"
            && c.IsStatic && (string)c.Args.Single() == "{\"appId\":\"5\"}");

        EngineHost.Step();
        var loaded = env.Global.Get<RewardVideoAd[]>("loaded");
        var slots = loaded.Select(ad => ad.AdSlot).Select(s => (s.CodeId, s.ImageWidth, s.ImageHeight, s.SupportDeepLink, s.AdCount,
            s.NativeAdType, s.RewardName, s.RewardAmount, s.UserID, s.Orientation, s.MediaExtra));
        // deepLink maps to SupportDeepLink and extra to MediaExtra, enum fields take their numeric
        // values, and fields missing from the JSON read as 0, false or null.
        Assert.Equal(new[] { ("901", 1080, 0, true, 0, (AdSlotType)7, "gold", 0, (string)null, (AdOrientation)2, (string)null),
            ("902", 0, 9, false, 3, (AdSlotType)0, null, 4, "u", (AdOrientation)0, "x") }, slots);
        // Every loaded ad reports the listener component as its InteractionListener.
        Assert.All(loaded, ad => Assert.Same(ads, ad.InteractionListener));

        // These six callbacks are held until the next Step and then logged in order, with the
        // arguments of OnRewardVerify.
        var i = loaded[0].InteractionListener;
        i.OnAdShow();
        i.OnAdVideoBarClick();
        i.OnRewardVerify(true, 5, "gold");
        i.OnVideoComplete();
        i.OnVideoError();
        i.OnAdClose();
        Assert.Equal("", Log(env));
        EngineHost.Step();
        Assert.Equal("Toutiao_OnAdShow|Toutiao_OnAdVideoBarClick"
            + "|Toutiao_OnRewardVerify true 5 gold|Toutiao_OnVideoComplete|Toutiao_OnVideoError|Toutiao_OnAdClose", Log(env));
    }

    [Fact]
    public void SdkListenerAddsTheSdkAndHandsJsonToLua()
    {
        TestEnv.Reset();
        using var env = new LuaEnv();
        var go = new GameObject("sdk");
        var listener = go.AddComponent<FenraliaSdkListener>();
        // Adding the listener also adds a FenraliaSdk to the same object, which the listener
        // exposes.
        Assert.Same(go.GetComponent<FenraliaSdk>(), listener.FenraliaSdk);
        listener.Init(Recorder(env));
        // FromSdk reaches Lua at once, without waiting for a frame.
        listener.FromSdk("{\"a\":1}");
        Assert.Equal("FenraliaSdk_FromSdk {\"a\":1}", Log(env));
    }

    [Fact]
    public void WrapsServeTheFrameworkToLua()
    {
        TestEnv.Reset();
        using var env = new LuaEnv();
        var go = new GameObject("go");
        var prefab = new GameObject("prefab");
        var mat = new Material((Shader)null);
        env.Global.Set("go", go);
        env.Global.Set("prefab", prefab);
        env.Global.Set("img", new GameObject("img").AddComponent<FastImage>());
        env.Global.Set("mat", mat);
        // The script shows the wrapped members work from Lua. CleanupInterval round-trips 2.5 and
        // is restored, a drag listener is added, and FastImage flags and material are set. A pool
        // of two prefab copies hands out an object that is active, becomes inactive when returned,
        // and is destroyed with the pool. Each New fails, since these types have no constructor.
        var r = env.DoString(@"
            local P, T = CS.Blaze.Framework.Loaders.AssetLoaderPool, typeof(CS.Blaze.Framework.Loaders.AssetLoaderBase)
            local old = P.CleanupInterval
            P.CleanupInterval = 2.5
            local interval = P.CleanupInterval
            P.CleanupInterval = old
            CS.Blaze.UI.EventTriggerListener.Get(go).Drag:AddListener(function(e) dragged = e end)
            img.IsAlphaSplitEnabled, img.IsAutoETC1Enabled, img.IsMaskEnabled, img.IsPolygonEnabled, img.material = false, false, true, true, mat
            local G = CS.Blaze.Framework.GameObjectExtension
            local n = G.CreatePool(prefab, 2)
            local c = G.GetFromPool(prefab)
            local active = c.activeSelf
            G.ReturnToPool(c)
            local back = c.activeSelf
            G.DeletePool(prefab)
            local errs = {}
            for _, k in ipairs { G, CS.Blaze.Framework.LayerExtension, CS.Blaze.Framework.Loaders.AssetLoaderFluentExtension, CS.Blaze.UI.FastImage } do
                local ok, e = pcall(k.New)
                errs[#errs + 1] = tostring(ok) .. ' ' .. e
            end
            return P.Get(T, 'lua-wrap'), P.Get(T, 'lua-wrap'), P.Locker, interval, img.IsAlphaSplitEnabled, img.IsAutoETC1Enabled,
                img.IsMaskEnabled, img.IsPolygonEnabled, img.material, n, active, back, c, table.concat(errs, '|')");
        // The drag goes through the listener's IDragHandler, and the Lua callback must get that
        // same event object.
        var drag = new PointerEventData();
        ((IDragHandler)go.GetComponent<EventTriggerListener>()).OnDrag(drag);

        Assert.Same(drag, env.Global.Get<object>("dragged"));
        Assert.IsType<AssetLoaderBase>(r[0]);
        Assert.Same(r[0], r[1]);
        Assert.Same(AssetLoaderPool.Locker, r[2]);
        // r[3..12] holds interval, the four flags, the material, the pool size 2 (a Lua integer,
        // hence long), and c's activeSelf before and after ReturnToPool.
        Assert.Equal(new object[] { 2.5, false, false, true, true, mat, 2L, true, false }, r[3..12]);
        // c compares equal to null through UnityEngine.Object's == once DeletePool has destroyed
        // it, yet is a distinct object from the prefab.
        Assert.True((GameObject)r[12] == null && !ReferenceEquals(r[12], prefab));
        Assert.Equal(string.Join("|", new[] { "Blaze.Framework.GameObjectExtension", "Blaze.Framework.LayerExtension",
            "Blaze.Framework.Loaders.AssetLoaderFluentExtension", "Blaze.UI.FastImage" }.Select(n => "false " + n + " does not have a constructor!")), r[13]);
    }
}
