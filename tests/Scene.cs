/*
 * Shared setup for the tests: the project Assets folder, fresh temporary folders, starting the
 * game, running player commands with console output captured, and solving the current map. Tests
 * share static engine, path, console and culture state, hence the assembly-wide switch to run them
 * one at a time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts a scene the way the player does, with a save folder of its own, and plays it.</summary>
static class Scene
{
    public static readonly string Assets = FindAssets();

    static string FindAssets()
    {
        // Walks up parent directories until one holds an Assets folder; trimming '/' makes
        // GetDirectoryName climb from a path ending in a slash.
        string dir = AppContext.BaseDirectory;
        while (!Directory.Exists(Path.Combine(dir, "Assets"))) dir = Path.GetDirectoryName(dir.TrimEnd('/'));
        return Path.Combine(dir, "Assets");
    }

    public static string NewFolder()
    {
        // The GUID in "N" form gives each call its own folder under the temp directory.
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

    /// <summary>Runs player commands and returns what they logged and the screen after the last.</summary>
    public static string Run(params string[] commands)
    {
        var output = new StringWriter();
        TextWriter console = Console.Out;
        // Swaps Console.Out so anything printed while commands run is captured with their returned
        // text; finally restores it even if a command throws.
        Console.SetOut(output);
        try { foreach (var c in commands) output.Write(Player.Do(c)); }
        finally { Console.SetOut(console); }
        return output.ToString();
    }

    /// <summary>The arrow keys that step from the character over every cell of the map left to step.</summary>
    public static string[] Solution()
    {
        // Cells are indexed x * height + y; open cells are those not 'O' minus those already
        // passed, e.g. with height 3 cell (1,2) is 5.
        int width = Map.curMapData.width, height = Map.curMapData.height;
        var start = Map.PeekPassBlock().blockData;
        var open = new HashSet<int>(Enumerable.Range(0, Map.curMapContext.Length).Where(i => Map.curMapContext[i] != 'O'));
        open.ExceptWith(Map.passblockList.Select(b => b.blockData.x * height + b.blockData.y));
        return Walk(start.x, start.y, width, height, open);
    }

    static string[] Walk(int x, int y, int width, int height, HashSet<int> open)
    {
        // Backtracking depth-first: each step takes an in-bounds open cell, recurses, then puts
        // the cell back; null means a dead end, an empty array means every cell is covered.
        if (open.Count == 0) return new string[0];
        var steps = new[] { ("right", 1, 0), ("left", -1, 0), ("up", 0, 1), ("down", 0, -1) };
        foreach (var (key, dx, dy) in steps)
        {
            int nx = x + dx, ny = y + dy, cell = nx * height + ny;
            if (nx < 0 || ny < 0 || nx >= width || ny >= height || !open.Remove(cell)) continue;
            var rest = Walk(nx, ny, width, height, open);
            open.Add(cell);
            if (rest != null) return new[] { key }.Concat(rest).ToArray();
        }
        return null;
    }

    public static string ClearMap() { return Run(Solution()); }
}
