// The example host: plays Unity's part for the hall, creating the start's GameObject and stepping frames.
using System.IO;
using System.Linq;
using System.Reflection;
using Fenralia.Hall;
using UnityEngine;

public static class Program
{
    private const int mDefaultFrames = 300;

    /// <summary>
    /// Arguments: the persistent data folder (else a fresh temporary one), the frame count.
    /// </summary>
    public static int Main(string[] args)
    {
        var persistent = args.Length > 0 ? args[0] : Directory.CreateTempSubdirectory("hall").FullName;
        var frames = args.Length > 1 ? int.Parse(args[1]) : mDefaultFrames;
        Directory.CreateDirectory(persistent);
        EngineHost.SetPaths(FindSrc(), persistent);

        new GameObject("Bootstrap").AddComponent<Bootstrap>();
        for (var i = 0; i < frames && !EngineHost.QuitRequested; i++)
        {
            EngineHost.Step();
        }

        EngineHost.Quit();
        return 0;
    }

    /// <summary>
    /// The src folder of this checkout, which holds Resources and StreamingAssets.
    /// </summary>
    public static string FindSrc()
    {
        return typeof(Program).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>().First(a => a.Key == "Src").Value;
    }
}
