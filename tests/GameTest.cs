// Shared set-up for the tests: a fresh engine, tables and save folder for each test, the host's scene, the rank server stand-in.
using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable
{
    RankServer server;

    protected GameTest()
    {
        ResetEngine();
        PlayerPrefs.Folder = Directory.CreateTempSubdirectory("prefs").FullName;
        UnityEngine.Random.InitState(7);
    }

    public void Dispose()
    {
        Engine.Reset();
        server?.Stop();
    }

    // The rank server stand-in on the address the game's Server_Test setting names.
    protected RankServer StartServer()
    {
        server = new RankServer();
        server.Start(9999);
        return server;
    }

    protected void StopServer()
    {
        server?.Stop();
        server = null;
    }

    // Starts the game as the host does and lets it load.
    protected void StartGame(float seconds = 3f)
    {
        Scene.Build();
        Engine.Run(seconds);
    }

    // Quits and starts again on the same save, as a player relaunching the game.
    protected void Relaunch()
    {
        ResetEngine();
        StartGame();
    }

    // Every object gone, and the tables to be loaded anew.
    static void ResetEngine()
    {
        Engine.Reset();
        typeof(Singleton<TableManager>).GetField("m_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
    }

    protected static string Run(string command) { return Program.Run(command); }

    protected static string Show(string path = null) { return Program.Run(path == null ? "show" : "show " + path); }

    protected static T Get<T>(string path) where T : Component { return Program.Find(path).GetComponent<T>(); }
}
