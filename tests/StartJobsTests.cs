/*
 * Runs the start-up path end to end: Program.Main on a prepared persistent folder, and a Bootstrap
 * whose hall loads a game and its Lua behaviours. start resets the environment and, when given
 * source, writes it as lua/Main.lua under the persistent folder, returning that folder's path.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using Blaze.Framework;
using Fenralia.Hall;
using UnityEngine;
using Xunit;

public class StartJobsTests
{
    private static string start(string mainLua)
    {
        var persistent = TestEnv.Reset();
        if (mainLua != null)
        {
            Directory.CreateDirectory(Path.Combine(persistent, "lua"));
            File.WriteAllText(Path.Combine(persistent, "lua", "Main.lua"), mainLua);
        }

        return persistent;
    }

    [Fact]
    public void ExampleHostStartsTheHallAfterTheMigration()
    {
        var persistent = start(null);
        Directory.CreateDirectory(Path.Combine(persistent, "save"));
        // A config of 9/1 plus an extra folder and a loose file; after Main only save is expected
        // to remain.
        File.WriteAllText(Path.Combine(persistent, "save", "BlazeConfig.json"), "{\"AppVersionCode\":9,\"ResVersionCode\":1}");
        Directory.CreateDirectory(Path.Combine(persistent, "old"));
        File.WriteAllText(Path.Combine(persistent, "loose.txt"), "x");

        // Main receives the persistent folder and "2", and returns 0 when the run succeeds.
        Assert.Equal(0, Program.Main(new[] { persistent, "2" }));

        var go = Bootstrap.Instance.gameObject;
        Assert.NotNull(go.GetComponent<HallListener>());
        Assert.NotNull(go.GetComponent<GCloudVoiceListener>());
        Assert.NotNull(go.GetComponent<ToutiaoListener>());
        Assert.NotNull(go.GetComponent<FenraliaSdkListener>().FenraliaSdk);
        Assert.NotNull(go.GetComponent<UmengManager>());
        Assert.Contains("Log: Hall started", EngineHost.Logs);
        // The run also records Analytics.onKillProcess.
        Assert.Contains("Analytics.onKillProcess", EngineHost.Calls);
        Assert.Equal(new[] { "save" }, Directory.GetFileSystemEntries(persistent, "*").Select(Path.GetFileName));
    }

    [Fact]
    public void GameCallsTheHallAndRunsItsBehaviours()
    {
        // The hall's Main fails by design, and FenraliaHall_FromGame collects each request's JSON
        // so the game's calls can be read back.
        var persistent = start("Requests = {} function Main() error('nomain') end function FenraliaHall_FromGame(json) Requests[#Requests + 1] = json end");
        var gameLua = Path.Combine(persistent, "games", "chess", "lua");
        Directory.CreateDirectory(gameLua);
        // Two Hall.Shop.Buy calls, expected as JSON requests with ids 1 and 2, service Shop,
        // method Buy and the argument table.
        File.WriteAllText(Path.Combine(gameLua, "Buyer.lua"), "Hall.Shop.Buy({item = 7}) Hall.Shop.Buy({item = 7}) return {}");
        File.WriteAllText(Path.Combine(gameLua, "Piece.lua"), "local M = {} function M:Start(b) Started = b end "
            + "function M:Update() Ticks = (Ticks or 0) + 1 error('tick') end return M");
        new GameObject("Bootstrap").AddComponent<Bootstrap>();

        // The game is loaded as Chess while its files sit in games/chess.
        Bootstrap.Instance.LuaModule.DoString("CS.Fenralia.Hall.Bootstrap.Instance.LuaModule:LoadGame('Chess'):Require('Buyer')");
        var requests = Bootstrap.Instance.LuaModule.Env.Global.Get<XLua.LuaTable>("Requests");
        for (var id = 1; id <= 2; id++)
        {
            var request = JsonDocument.Parse(requests.Get<string>(id)).RootElement;
            Assert.Equal(id, request.GetProperty("id").GetInt32());
            Assert.Equal("Shop", request.GetProperty("service").GetString());
            Assert.Equal("Buy", request.GetProperty("method").GetString());
            Assert.Equal(7, request.GetProperty("args").GetProperty("item").GetInt32());
        }

        var piece = new GameObject("Piece");
        // ScriptName is set while the object is inactive, so it is in place before Start runs.
        piece.SetActive(false);
        var behaviour = piece.AddComponent<GameLuaBehaviour>();
        behaviour.ScriptName = "Piece";
        piece.SetActive(true);
        // Over two frames, Start receives the behaviour itself and Update runs twice, counting
        // Ticks and throwing each time.
        EngineHost.Step(2);
        var game = Bootstrap.Instance.LuaModule.Game.Env.Global;
        Assert.Same(behaviour, game.Get<GameLuaBehaviour>("Started"));
        Assert.Equal(2, game.Get<int>("Ticks"));
        // Errors are logged while frames go on: one from the hall's Main, then one per Update.
        Assert.Equal(new[] { "nomain", "tick", "tick" }, EngineHost.Logs.Where(l => l.StartsWith("Error: LuaException")).Select(l => l.Split(' ').Last()));
        // Game globals stay in the game's own environment, not the hall's.
        Assert.Null(Bootstrap.Instance.LuaModule.Env.Global.Get<object>("Started"));
        var chess = Bootstrap.Instance.LuaModule.Game;
        // Loading a game again disposes the previous game module.
        Bootstrap.Instance.LuaModule.LoadGame("Chess");
        Assert.Throws<System.ObjectDisposedException>(() => chess.DoString("return 1"));
    }
}
