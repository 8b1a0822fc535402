using System.IO;
using System.Reflection;
using Blaze.Framework;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A fresh engine and hall Lua for each test: data path src, persistent data in a new temporary folder.
/// </summary>
public static class TestEnv
{
    public static readonly string Src = Program.FindSrc();

    public static string Reset()
    {
        EngineHost.Reset();
        typeof(XLuaModule).GetField("mIsInitialized", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
        var persistent = Directory.CreateTempSubdirectory("hall").FullName;
        EngineHost.SetPaths(Src, persistent);
        return persistent;
    }
}
