using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A fresh engine for each test: data path src, persistent data in a new temporary folder.
/// </summary>
public static class TestEnv
{
    public static readonly string Src = Program.FindSrc();

    public static string Reset()
    {
        EngineHost.Reset();
        var persistent = Directory.CreateTempSubdirectory("hall").FullName;
        EngineHost.SetPaths(Src, persistent);
        return persistent;
    }
}
