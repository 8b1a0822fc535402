/*
 * Exercises the framework's Android bridges, hall data migration, batch zip extraction and asset
 * loader pool. Each test starts with TestEnv.Reset, drives the code under test, and compares the
 * results with an exact expected list. Those results are what EngineHost recorded in JavaCalls,
 * Calls or Logs, or what is left in the file system. Java turns recorded Java calls into
 * comparable strings, Migrate and Zip build folders and archives, and Wait polls an extractor
 * until it finishes.
 */
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using Blaze.Framework;
using Blaze.Framework.Loaders;
using Blaze.Utilities;
using Blaze.Utilities.AppImplements;
using Fenralia.Hall;
using Fenralia.Hall.LuaExtensions;
using Fenralia.Sdk;
using UnityEngine;
using Xunit;

public class FrameworkJobsTests
{
    /// <summary>
    /// An empty subclass that shows the pool keys loaders by exact type: the same URL asked for
    /// with this type gives a different loader.
    /// </summary>
    private class OtherLoader : AssetLoaderBase
    {
    }

    /// <summary>
    /// Formats each call as an optional "static ", then class, dot, method and comma-joined
    /// arguments, for example "static com.fenralia.sdk.SdkFacade.pay(obj)". Java object arguments
    /// print as obj so the expected strings need not depend on their text.
    /// </summary>
    private static string[] Java()
    {
        return EngineHost.JavaCalls.Select(c => (c.IsStatic ? "static " : "") + c.ClassName + "." + c.Method + "("
            + string.Join(",", c.Args.Select(a => a is AndroidJavaObject ? "obj" : a)) + ")").ToArray();
    }

    [Fact]
    public void SdkCallsReachSdkFacadeWithABundle()
    {
        TestEnv.Reset();
        // This SDK is initialized before the platform becomes Android, and the expected list
        // starts with the second SDK's Bundle, so it makes no Java call.
        new GameObject("desktop").AddComponent<FenraliaSdk>().Initialize(new SdkParameters { ["appId"] = "1" });
        EngineHost.SetPlatform(RuntimePlatform.Android);
        var sdk = new GameObject("sdk").AddComponent<FenraliaSdk>();
        // Each parameter becomes one putString on a fresh Bundle, in insertion order, and that
        // Bundle is passed to the static init.
        sdk.Initialize(new SdkParameters { ["appId"] = "42", ["channel"] = "x" });
        sdk.Pay(new SdkParameters { ["order"] = "7" });
        // Neither Logout, through the component or directly through the Android SdkImp, appears in
        // the expected list, so neither reaches Java.
        sdk.Logout(new SdkParameters { ["a"] = "b" });
        new Fenralia.Sdk.Android.SdkImp().Logout(new SdkParameters { ["a"] = "b" });
        Assert.Equal(new[]
        {
            "android.os.Bundle.new()", "android.os.Bundle.putString(appId,42)", "android.os.Bundle.putString(channel,x)",
            "com.fenralia.sdk.SdkFacade.new()", "static com.fenralia.sdk.SdkFacade.init(obj)",
            "android.os.Bundle.new()", "android.os.Bundle.putString(order,7)", "static com.fenralia.sdk.SdkFacade.pay(obj)"
        }, Java());

        // The editor SdkImp only logs, and Setup logs under the name Initialize.
        var editor = new Fenralia.Sdk.EditorOnly.SdkImp();
        editor.Setup(new SdkParameters());
        editor.Login(new SdkParameters());
        editor.ShareUrl(new SdkParameters());
        Assert.Equal(new[] { "Log: [SdkImp]Initialize", "Log: [SdkImp]Login", "Log: [SdkImp]ShareUrl" }, EngineHost.Logs);
    }

    [Fact]
    public void AppUtilityCallsReachTheJavaPlugin()
    {
        TestEnv.Reset();
        var app = AppUtility.Instance;
        Assert.IsType<AndroidImplement>(app);
        // The Java side answers null and false here, and the test checks they come back unchanged.
        Assert.Null(app.GetClipboardText());
        app.SetClipboardText("hi");
        app.Install("/a.apk");
        Assert.False(app.IsInstalled("com.x"));
        app.Start("com.y");
        app.OpenUrl("http://u");
        // Constructor calls are filtered out below, so only the plugin's static methods are
        // compared, in call order.
        const string c = "static com.blaze.unityplugin.AppUtility.";
        Assert.Equal(new[]
        {
            c + "getClipboardText()", c + "setClipboardText(hi)", c + "install(/a.apk)", c + "isAppInstalled(com.x)",
            c + "startActivity(com.y)", c + "openUrl(http://u)"
        }, Java().Where(s => !s.EndsWith(".new()")));
    }

    [Fact]
    public void AndroidJavaExtensionCallsReachJava()
    {
        TestEnv.Reset();
        var cls = new AndroidJavaClass("a.C");
        var obj = new AndroidJavaObject("a.O", 1);
        // Clearing after construction leaves only the calls made through the extension methods.
        EngineHost.JavaCalls.Clear();
        Assert.Null(cls.GetStaticObjectField("F"));
        Assert.False(cls.CallForBoolean("isOk", "x", 2));
        Assert.Null(obj.CallForObject("make", 3));
        obj.GetObjectField("g");
        obj.GetStaticObjectField("S");
        // Field reads appear as calls to get_ plus the field name, static or not as the field is.
        Assert.Equal(new[] { "static a.C.get_F()", "static a.C.isOk(x,2)", "a.O.make(3)", "a.O.get_g()", "static a.O.get_S()" }, Java());
    }

    /// <summary>
    /// Builds a persistent folder with five subfolders, a loose file and an optional
    /// save/BlazeConfig.json, and runs the migrator only if Detect returns true. It returns the
    /// Detect result, the sorted names left in the folder and, if a config loads, its
    /// AppVersionCode/ResVersionCode.
    /// </summary>
    private static string Migrate(string persistent, string config)
    {
        // Puts the private static mShouldRestoreBlazeConfig back to false, since Migrate runs
        // several times in one process.
        typeof(HallDataMigrator).GetField("mShouldRestoreBlazeConfig", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
        foreach (var dir in new[] { "save", "games", "skins", "imgcache", "logs" })
        {
            // Recreated on every call because an executed migration removes some of these folders.
            Directory.CreateDirectory(Path.Combine(persistent, dir));
        }
        File.WriteAllText(Path.Combine(persistent, "loose.txt"), "x");
        var file = Path.Combine(persistent, "save", "BlazeConfig.json");
        // A null config deletes any file left by an earlier call, so Detect sees no config at all.
        if (config == null)
        {
            File.Delete(file);
        }
        else
        {
            File.WriteAllText(file, config);
        }
        var migrator = new HallDataMigrator();
        var detected = migrator.Detect();
        if (detected)
        {
            migrator.Execute();
        }
        var saved = BlazeConfig.LoadFromPersistent();
        // For example, config 2/0 gives "True imgcache,save 10/1".
        return detected + " " + string.Join(",", Directory.GetFileSystemEntries(persistent).Select(Path.GetFileName).OrderBy(n => n))
            + (saved == null ? "" : " " + saved.AppVersionCode + "/" + saved.ResVersionCode);
    }

    [Fact]
    public void MigrationKeepsTheRightFolders()
    {
        // All rows reuse folder p, which Migrate rebuilds each time.
        var p = TestEnv.Reset();
        const string all = "games,imgcache,logs,loose.txt,save,skins";
        // No config, or config 10/1, is not migrated and everything stays.
        Assert.Equal("False " + all, Migrate(p, null));
        Assert.Equal("False " + all + " 10/1", Migrate(p, "{\"AppVersionCode\":10,\"ResVersionCode\":1}"));
        // A migration always removes logs and loose.txt. Version 2 also loses games and skins.
        // Versions 2 and 5 are saved as 10/1, while 9/0 and 10/0 keep their values.
        Assert.Equal("True imgcache,save 10/1", Migrate(p, "{\"AppVersionCode\":2,\"ResVersionCode\":0}"));
        Assert.Equal("True games,imgcache,save,skins 10/1", Migrate(p, "{\"AppVersionCode\":5,\"ResVersionCode\":0}"));
        Assert.Equal("True games,imgcache,save,skins 9/0", Migrate(p, "{\"AppVersionCode\":9,\"ResVersionCode\":0}"));
        Assert.Equal("True games,imgcache,save,skins 10/0", Migrate(p, "{\"AppVersionCode\":10,\"ResVersionCode\":0}"));
    }

    /// <summary>
    /// Writes name.zip in dir with one entry per name, each holding "data of " plus that name so
    /// extracted files can be checked by content. A slash in a name makes a subfolder when
    /// extracted.
    /// </summary>
    private static string Zip(string dir, string name, CompressionLevel level, params string[] entries)
    {
        var path = Path.Combine(dir, name + ".zip");
        using (var zip = ZipFile.Open(path, ZipArchiveMode.Create))
        {
            foreach (var entry in entries)
            {
                using (var writer = new StreamWriter(zip.CreateEntry(entry, level).Open()))
                {
                    writer.Write("data of " + entry);
                }
            }
        }
        return path;
    }

    /// <summary>
    /// Samples Progress about every millisecond until IsDone or ten seconds pass, then asserts
    /// completion and appends the final value, so callers can check ordering and the last value.
    /// </summary>
    private static List<float> Wait(BatchZipExtractor extractor)
    {
        var seen = new List<float>();
        var clock = Stopwatch.StartNew();
        while (!extractor.IsDone && clock.ElapsedMilliseconds < 10000)
        {
            seen.Add(extractor.Progress);
            Thread.Sleep(1);
        }
        Assert.True(extractor.IsDone);
        seen.Add(extractor.Progress);
        return seen;
    }

    [Fact]
    public void ZipExtractorExtractsEveryArchive()
    {
        var p = TestEnv.Reset();
        var extractor = new BatchZipExtractor();
        // Archives are added b before a and go to separate targets; sub/2.txt checks that nested
        // folders are created.
        extractor.Add(Zip(p, "b", CompressionLevel.Optimal, "3.txt"), Path.Combine(p, "out", "b"));
        extractor.Add(Zip(p, "a", CompressionLevel.Optimal, "1.txt", "sub/2.txt"), Path.Combine(p, "out", "a"));
        extractor.Start();
        var seen = Wait(extractor);
        // Sorting must not change the list, meaning Progress never went down between samples.
        Assert.Equal(seen.OrderBy(v => v), seen);
        Assert.Equal(1f, seen.Last());
        Assert.Null(extractor.LastError);
        Assert.Equal("data of sub/2.txt", File.ReadAllText(Path.Combine(p, "out", "a", "sub", "2.txt")));
        Assert.Equal("data of 3.txt", File.ReadAllText(Path.Combine(p, "out", "b", "3.txt")));
    }

    [Fact]
    public void ZipExtractorEndsOnADamagedArchiveOrNone()
    {
        var p = TestEnv.Reset();
        // NoCompression keeps the entry text as written, so "data of" can be found in the archive
        // bytes.
        var path = Zip(p, "bad", CompressionLevel.NoCompression, "bad.txt");
        var bytes = File.ReadAllBytes(path);
        var data = Encoding.ASCII.GetBytes("data of");
        // Finds the first offset of that text; flipping every bit of its first byte damages the
        // entry data while its name is untouched.
        var at = Enumerable.Range(0, bytes.Length).First(i => bytes.Skip(i).Take(data.Length).SequenceEqual(data));
        bytes[at] ^= 0xFF;
        File.WriteAllBytes(path, bytes);
        var extractor = new BatchZipExtractor();
        extractor.Add(path, Path.Combine(p, "out"));
        extractor.Start();
        Wait(extractor);
        Assert.NotNull(extractor.LastError);

        // With nothing added, Start finishes at once and Progress is already 1.
        var none = new BatchZipExtractor();
        none.Start();
        Assert.True(none.IsDone);
        Assert.Equal(1f, none.Progress);
    }

    [Fact]
    public void LoaderPoolReusesExactTypeAndUrl()
    {
        TestEnv.Reset();
        ((IList)typeof(AssetLoaderPool).GetField("_loaders", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
        // The first Get creates the loader; a second Get with the same type and URL returns it and
        // raises ReferenceCount to 2.
        var a = AssetLoaderPool.Get(typeof(AssetLoaderBase), "a").WithAssetBundle(new AssetBundle()).WithOnComplete(l => { });
        Assert.Same(a, AssetLoaderPool.Get(typeof(AssetLoaderBase), "a"));
        Assert.Equal(2, a.ReferenceCount);
        var other = AssetLoaderPool.Get(typeof(OtherLoader), "a");
        Assert.IsType<OtherLoader>(other);
        Assert.NotSame(a, AssetLoaderPool.Get(typeof(AssetLoaderBase), "b"));
        // Create makes a loader that a later Get for the same URL does not return.
        var created = AssetLoaderPool.Create(typeof(AssetLoaderBase), "c");
        Assert.NotSame(created, AssetLoaderPool.Get(typeof(AssetLoaderBase), "c"));
        // Put lowers the count by one, here from 2 to 1.
        AssetLoaderPool.Put(a);
        Assert.Equal(1, a.ReferenceCount);

        // CleanupAll brings a and other to count 0, clearing a's bundle and callback, but leaves
        // the created loader at 1.
        other.ReleaseOnPool = true;
        AssetLoaderPool.CleanupAll();
        Assert.True(a.ReferenceCount == 0 && a.AssetBundle == null && a.OnComplete == null && other.ReferenceCount == 0);
        Assert.Equal(1, created.ReferenceCount);
        // After cleanup, a is handed out again with count 1, while other, marked ReleaseOnPool, is
        // not: a new OtherLoader is made.
        AssetLoaderPool.Put(a);
        Assert.Same(a, AssetLoaderPool.Get(typeof(AssetLoaderBase), "a"));
        Assert.Equal(1, a.ReferenceCount);
        Assert.NotSame(other, AssetLoaderPool.Get(typeof(OtherLoader), "a"));
    }
}
