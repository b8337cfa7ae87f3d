/*
 * Drives the map editor through text commands sent to Player ("click Class.Method arg", "button",
 * "tile x y"), then checks the screen text and the JSON files written under the data folder.
 * Editor makes a fresh data folder holding Resources/Json and Resources/MapInfo, starts the player
 * on it and stores it in the shared data field. Passing the same save folder to a second
 * Player.Start checks what survives a restart.
 */
using System;
using System.IO;
using Xunit;

public class EditorTests
{
    /// <summary>
    /// This field is static and overwritten by each Editor call, so it points at the current test's
    /// folder only while xUnit runs this class's tests one after another.
    /// </summary>
    static string data;

    /// <summary>
    /// A null savePath gets a new empty folder, so no saved editor state carries over; the returned
    /// text is the first screen.
    /// </summary>
    static string Editor(string savePath = null)
    {
        data = Scene.NewFolder();
        Directory.CreateDirectory(Path.Combine(data, "Project/Resources/Json"));
        Directory.CreateDirectory(Path.Combine(data, "Project/Resources/MapInfo"));
        Player.Start("editor", data, savePath ?? Scene.NewFolder());
        return Player.Screen();
    }

    static string Do(params string[] commands)
    {
        string screen = null;
        foreach (string command in commands) screen = Player.Do(command);
        return screen;
    }

    // Writes the layout file under a temp working folder and presses "Con" for a 2 x 2 grid.
    static string AutoCreate(int count, string layouts)
    {
        string cwd = Scene.NewFolder(), old = Environment.CurrentDirectory;
        // On Unix "D:/Map6" is not rooted, so Path.Combine nests it under cwd as a folder named
        // "D:".
        Directory.CreateDirectory(Path.Combine(cwd, "D:/Map6"));
        File.WriteAllText(Path.Combine(cwd, "D:/Map6/map_4_1.txt"), layouts);
        Editor();
        try
        {
            // The working folder is switched only around the commands and restored in finally, so
            // a throwing command doesn't leave later tests in the temp folder.
            Environment.CurrentDirectory = cwd;
            Do("click UIMapEditor.OnWidthSubmit 2", "click UIMapEditor.OnHeightSubmit 2", "click UIMapEditor.OnCountSubmit " + count, "button Con");
        }
        finally { Environment.CurrentDirectory = old; }
        // The name is built from the width and the count; for example, count 1 gives
        // map_2_1.json.txt. A null return means nothing was written.
        string file = Path.Combine(data, "Project/Resources/Json/map_2_" + count + ".json.txt");
        return File.Exists(file) ? File.ReadAllText(file) : null;
    }

    [Fact]
    public void ConWritesOneMapForEachSolvableLayoutOnly()
    {
        // 0110 leaves two open cells that do not touch, so no start covers both.
        var maps = JsonHelper.Deserialize<GameData_MapManager>(AutoCreate(1, "0000\r\n0110\r\n1000\r\n"));

        Assert.Equal("map_2_1", maps.datas[0].name);
        Assert.Equal(new[] { "HNNN", "OHNN" }, maps.datas[0].mapList);
    }

    [Fact]
    public void ConWithoutLayoutFileWritesNothing()
    {
        Assert.Null(AutoCreate(2, "0000"));
    }

    [Fact]
    public void FieldsAndToolsShowOnTheEditor()
    {
        Editor();

        Assert.Contains("editor: name m1, 3 x 2, count 4, tool Hero", Do("click UIMapEditor.OnNameSubmit m1", "click UIMapEditor.OnWidthSubmit 3",
            "click UIMapEditor.OnHeightSubmit 2", "click UIMapEditor.OnCountSubmit 4", "click UIMapEditor.OnHeroClick true"));
        Assert.Contains("tool Object", Do("click UIMapEditor.OnObjectClick true"));
        Assert.Contains("tool Normal", Do("click UIMapEditor.OnRemoveClick true", "click UIMapEditor.OnHeroClick false"));
    }

    [Fact]
    public void PaintedTilesShowTheirColoursAndIsSuccessSolvesThem()
    {
        Editor();
        var editor = UIMapEditor.Instance;

        Assert.EndsWith("\n  NNN\n", Do("click UIMapEditor.OnWidthSubmit 3", "click UIMapEditor.OnHeightSubmit 1", "click UIMapEditor.OnRenewalClick"));
        Assert.EndsWith("\n  NHN\n", Do("click UIMapEditor.OnHeroClick true", "tile 1 0"));
        Assert.Equal(UIMapEditor.eSucceddResult.Fail, editor.IsSuccess());

        Assert.EndsWith("\n  HNO\n", Do("click UIMapEditor.OnRemoveClick true", "tile 1 0", "click UIMapEditor.OnHeroClick true", "tile 0 0",
            "click UIMapEditor.OnObjectClick true", "tile 2 0"));
        Assert.Equal(UIMapEditor.eSucceddResult.Success, editor.IsSuccess());
    }

    [Fact]
    public void SaveWritesTheMapThatLoadAndStartReopen()
    {
        string save = Scene.NewFolder();
        Editor(save);
        const string painted = "\n  NO\n  HN\n";

        // The hero at tile 0 0 shows on the second line and the object at 1 1 on the first, so the
        // screen prints the highest-y row first.
        Assert.EndsWith(painted, Do("click UIMapEditor.OnNameSubmit m1", "click UIMapEditor.OnWidthSubmit 2", "click UIMapEditor.OnHeightSubmit 2",
            "click UIMapEditor.OnRenewalClick", "click UIMapEditor.OnHeroClick true", "tile 0 0", "click UIMapEditor.OnObjectClick true", "tile 1 1",
            "click UIMapEditor.OnSaveClick"));
        var map = JsonHelper.Deserialize<GameData_Map>(File.ReadAllText(Path.Combine(data, "Project/Resources/MapInfo/m1.json.txt")));
        // mapList is one string read row by row from y 0, so HN followed by NO gives HNNO.
        Assert.Equal(new[] { "HNNO" }, map.mapList);

        Assert.EndsWith("\n  NN\n  NN\n", Do("click UIMapEditor.OnRenewalClick"));
        Assert.EndsWith(painted, Do("click UIMapEditor.OnLoadClick"));

        // Restarting on the same data and save folders reopens m1 with the painted grid, a count
        // of 0 and no tool.
        Player.Start("editor", data, save);
        Assert.Equal("editor: name m1, 2 x 2, count 0, tool None" + painted, Player.Screen());
    }
}
