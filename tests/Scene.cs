using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts a scene the way the player does, with a save folder of its own.</summary>
static class Scene
{
    public static readonly string Assets = FindAssets();

    static string FindAssets()
    {
        string dir = AppContext.BaseDirectory;
        while (!Directory.Exists(Path.Combine(dir, "Assets"))) dir = Path.GetDirectoryName(dir.TrimEnd('/'));
        return Path.Combine(dir, "Assets");
    }

    public static string NewFolder()
    {
        string dir = Path.Combine(Path.GetTempPath(), "player-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        return dir;
    }

    public static string Game(string savePath = null)
    {
        Player.Start("game", Assets, savePath ?? NewFolder());
        return Player.Screen();
    }

    public static MapManager Map { get { return MapManager.Instance; } }
    public static GameData_Save Save { get { return MapManager.Instance.saveData; } }
}
