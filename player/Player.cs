/*
 * Drives the game from text. Main finds the data folder, and Start builds the chosen scene through
 * Engine and Scenes. Do turns each input line into a key press, a drag, a reflected method call, a
 * tile click or a wait. After every command, Settle steps the engine in fixed frames of game time
 * until the wait is over and the engine is no longer busy. Screen then reads the live objects back
 * as text, and the scene name kept by Start decides whether it prints the editor's tiles or the
 * game's board, HP, popups and sound icons.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Does Unity's part: loads a scene, runs the frame loop on game time, takes commands and shows the screen.
/// </summary>
public static class Player
{
    /// <summary>
    /// Every Engine.Frame call gets this fixed step of 1/30 s rather than a measured one.
    /// </summary>
    const float FrameTime = 1f / 30f;
    /// <summary>
    /// The name given to Start. Any value other than "editor" loads the game scene, and Screen
    /// reads it to choose its layout.
    /// </summary>
    static string scene;

    public static void Start(string sceneName, string dataPath, string persistentDataPath)
    {
        Engine.Reset();
        Application.dataPath = dataPath;
        Application.persistentDataPath = persistentDataPath;
        scene = sceneName;
        // The scene builder is handed to Engine.Load as a delegate, and only "editor" picks
        // Scenes.Editor.
        Engine.Load(scene == "editor" ? (Action)Scenes.Editor : Scenes.Game);
        // Even with no wait, Settle keeps stepping frames while Engine.Busy holds, so the first
        // screen is read once the engine reports it is idle.
        Settle(0);
    }

    static void Settle(float seconds)
    {
        // Frames run until both the wait is over and the engine is idle, but never past 120 s of
        // game time beyond the wait. For example, Settle(2) at Time.time 10 gives end 12 and limit
        // 132, so about 60 frames run if the engine is idle by then, and more while it stays busy,
        // up to time 132. The extra frame before and after the loop means even Settle(0) on an
        // idle engine steps twice after the command's input.
        float end = Time.time + seconds, limit = end + 120f;
        Engine.Frame(FrameTime);
        while ((Time.time < end || Engine.Busy) && Time.time < limit && !Engine.QuitRequested) Engine.Frame(FrameTime);
        Engine.Frame(FrameTime);
    }

    /// <summary>Runs one command, lets the frames run until the animations end, and returns the screen.</summary>
    public static string Do(string command)
    {
        // Empty entries are dropped, so "tile  2 3" still gives three words. Later words are read
        // by position, and an empty line falls through to the help text.
        string[] words = command.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        float wait = 0;
        switch (words.Length == 0 ? "" : words[0])
        {
            case "right": Engine.PressKey(KeyCode.RightArrow); break;
            case "left": Engine.PressKey(KeyCode.LeftArrow); break;
            case "up": Engine.PressKey(KeyCode.UpArrow); break;
            case "down": Engine.PressKey(KeyCode.DownArrow); break;
            case "escape": Engine.PressKey(KeyCode.Escape); break;
            // The drag goes to the first UICharacterController found, as one begin, one drag
            // carrying the whole DX, DY delta, and one end.
            case "swipe":
                var drag = (UICharacterController)UnityEngine.Object.FindObjectOfType(typeof(UICharacterController));
                drag.OnBeginDrag(new PointerEventData());
                drag.OnDrag(new PointerEventData { delta = new Vector2(Number(words[1]), Number(words[2])) });
                drag.OnEndDrag(new PointerEventData());
                break;
            // Every word after the handler is passed as a separate string argument.
            case "click": Click(words[1], words.Skip(2).ToArray()); break;
            // The button text keeps its inner spaces, because the remaining words are joined back
            // with one space each.
            case "button": Engine.ClickButton(string.Join(" ", words.Skip(1))); break;
            case "tile":
                var tile = UnityEngine.Object.FindObjectsOfType(typeof(UIBlockEditor)).Cast<UIBlockEditor>()
                    .FirstOrDefault(t => t.blockData.x == (int)Number(words[1]) && t.blockData.y == (int)Number(words[2]));
                if (tile != null) tile.OnBlockClick(); else Debug.Log("No tile at " + words[1] + " " + words[2]);
                break;
            // wait sends no input; it only makes the Settle below run for that many seconds.
            case "wait": wait = Number(words[1]); break;
            case "pause": Engine.Pause(true); Engine.Pause(false); break;
            case "quit": Application.Quit(); break;
            default: Debug.Log("Commands: right, left, up, down, escape, swipe DX DY, click Type.Method [ARG...], button TEXT, tile X Y, wait SECONDS, pause, quit"); break;
        }
        Settle(wait);
        return Screen();
    }

    /// <summary>
    /// The invariant culture makes "0.5" parse the same whatever the machine's locale.
    /// </summary>
    static float Number(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

    // A handler of a live scene object, or a static one, with its arguments converted to the parameters' types.
    static void Click(string handler, string[] args)
    {
        // The split is at the last dot, so a handler written A.B.C looks for method C on type A.B,
        // searched in the assembly that defines MapManager.
        int dot = handler.LastIndexOf('.');
        Type type = typeof(MapManager).Assembly.GetType(handler.Substring(0, dot));
        MethodInfo method = type == null ? null : type.GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static)
            .FirstOrDefault(m => m.Name == handler.Substring(dot + 1) && m.GetParameters().Length >= args.Length && m.GetParameters().Skip(args.Length).All(p => p.IsOptional));
        // An instance method runs on the first live object of its type that FindObjectOfType
        // returns; a static method needs no object.
        object target = method == null || method.IsStatic ? null : UnityEngine.Object.FindObjectOfType(type);
        if (method == null || (!method.IsStatic && target == null))
        {
            Debug.Log("Nothing to click: " + handler);
            return;
        }
        var parameters = method.GetParameters();
        // Each word is converted to its parameter's type with the invariant culture, so "3"
        // becomes 3 for an int parameter. Optional parameters left unfilled get Type.Missing, so
        // Invoke uses their default values.
        object[] values = parameters.Select((p, i) => i < args.Length ? Convert.ChangeType(args[i], p.ParameterType, CultureInfo.InvariantCulture) : Type.Missing).ToArray();
        object result = method.Invoke(target, values);
        // Invoke gives null for void methods, so only a non-null return value is logged.
        if (result != null) Debug.Log(handler + ": " + result);
    }

    /// <summary>What the screen shows: the labels, the HP fill, the board or the editor's tiles, the open popup and the sound icon.</summary>
    public static string Screen()
    {
        var text = new StringBuilder();
        // Every Text in the scene is printed as "name: text", in the order FindObjectsOfType
        // returns them, in either scene.
        foreach (Text label in UnityEngine.Object.FindObjectsOfType(typeof(Text)))
            text.AppendLine(label.name + ": " + label.text);
        if (scene == "editor")
        {
            var editor = (UIMapEditor)UnityEngine.Object.FindObjectOfType(typeof(UIMapEditor));
            text.AppendLine("editor: name " + editor.name + ", " + editor.width + " x " + editor.height + ", count " + editor.count + ", tool " + editor.curBlockType);
            // Tiles without blockData are left out, since both the grid size and the cell lookup
            // read their coordinates.
            var tiles = UnityEngine.Object.FindObjectsOfType(typeof(UIBlockEditor)).Cast<UIBlockEditor>().Where(t => t.blockData != null).ToList();
            Grid(text, tiles.Select(t => t.blockData.x), tiles.Select(t => t.blockData.y), (x, y) =>
            {
                var tile = tiles.FirstOrDefault(t => t.blockData.x == x && t.blockData.y == y);
                // Editor cells show N, O or H by the tile's Image colour, ? for any other colour,
                // and a space where there is no tile.
                return tile == null ? ' ' : Letter(tile.GetComponent<Image>().color, 'N', 'O', 'H', '?');
            });
            return text.ToString();
        }
        var ui = UIManager.Instance;
        // One number is printed per HP image: its fill amount with at most two decimals, so half a
        // fill prints as 0.5.
        text.AppendLine("HP: " + string.Join(" ", ui.hp.images.Select(i => i.fillAmount.ToString("0.##", CultureInfo.InvariantCulture))));
        // Only Block components under the board rect are drawn.
        var blocks = ui.rectTransform_boardSize.gameObject.GetComponentsInChildren<Block>().ToList();
        Grid(text, blocks.Select(b => b.blockData.x), blocks.Select(b => b.blockData.y), (x, y) =>
        {
            var block = blocks.FirstOrDefault(b => b.blockData.x == x && b.blockData.y == y);
            if (block == null) return ' ';
            // H overrides the cell's colour when the current character is active and lies within 1
            // unit of the block, that is, at a squared distance under 1.
            if (ui.curCharacter && ui.curCharacter.gameObject.activeSelf && (ui.curCharacter.transform.position - block.transform.position).sqrMagnitude < 1f) return 'H';
            // Game cells use S both for the hero colour and for any colour that matches no kind.
            return Letter(block.image.color, 'N', 'O', 'S', 'S');
        });
        var popups = PopupManager.Instance;
        // Lists the names of whichever of these four popups are active, in this order, or "none".
        var open = new BasePopup[] { popups.popup_option, popups.popup_continue, popups.popup_review, popups.popup_success }.Where(p => p.gameObject.activeSelf);
        text.AppendLine("popup: " + (open.Any() ? string.Join(", ", open.Select(p => p.name)) : "none"));
        // The option popup's own sound icon is added only while that popup is open.
        text.AppendLine("sound icon: " + Icon(ui.sprite_Sound) + (popups.popup_option.gameObject.activeSelf ? ", option popup's " + Icon(popups.popup_option.sprite_Sound) : ""));
        return text.ToString();
    }

    /// <summary>
    /// An image with no sprite prints "none".
    /// </summary>
    static string Icon(Image image) { return image.sprite != null ? image.sprite.name : "none"; }

    static void Grid(StringBuilder text, System.Collections.Generic.IEnumerable<int> xs, System.Collections.Generic.IEnumerable<int> ys, Func<int, int, char> cell)
    {
        // The size is the largest x and y plus one, with cells counted from 0; with no tiles, the
        // -1 default gives 0 rows. Rows are printed from the top y down, so tiles reaching (4, 2)
        // give three rows of five cells, the first row being y 2.
        int width = xs.DefaultIfEmpty(-1).Max() + 1, height = ys.DefaultIfEmpty(-1).Max() + 1;
        for (int y = height - 1; y >= 0; y--)
            text.AppendLine("  " + new string(Enumerable.Range(0, width).Select(x => cell(x, y)).ToArray()));
    }

    // Normal, object and hero cells show their BlockData colours; any other colour is the last letter.
    static char Letter(Color color, char normal, char obj, char hero, char other)
    {
        // The reference colours come from BlockData.GetBlockColor for each kind, so they follow
        // whatever that method returns.
        var kinds = new[] { eBlockType.Normal, eBlockType.Object, eBlockType.Hero };
        var letters = new[] { normal, obj, hero };
        for (int i = 0; i < 3; i++)
        {
            Color c = new BlockData { blockType = kinds[i] }.GetBlockColor();
            // Alpha is ignored, and the red, green and blue differences must sum to under 0.01. A
            // colour off by 0.004 in each channel sums to 0.012 and falls to the other letter.
            if (Math.Abs(c.r - color.r) + Math.Abs(c.g - color.g) + Math.Abs(c.b - color.b) < 0.01f) return letters[i];
        }
        return other;
    }

    static int Main(string[] args)
    {
        // With no argument, the game scene is played.
        string sceneName = args.Length > 0 ? args[0] : "game";
        // The loop below walks up from the build folder to the first folder holding Assets. The
        // trailing '/' is trimmed because GetDirectoryName of a path ending in '/' returns the
        // same folder. If no folder is found, root ends as null and "./Assets" is used.
        string root = AppContext.BaseDirectory;
        while (root != null && !Directory.Exists(Path.Combine(root, "Assets"))) root = Path.GetDirectoryName(root.TrimEnd('/'));
        // The environment variables, when set, override both paths.
        string dataPath = Environment.GetEnvironmentVariable("PLAYER_DATA_PATH") ?? Path.Combine(root ?? ".", "Assets");
        string savePath = Environment.GetEnvironmentVariable("PLAYER_SAVE_PATH") ?? Path.Combine(Path.GetTempPath(), "grid-puzzle-player");
        Start(sceneName, dataPath, savePath);
        Console.Write(Screen());
        string line;
        // Reading stops at end of input or once the engine reports a quit request.
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
        {
            // Each line is echoed with "> " ahead of the screen it produced, so the output reads
            // as a transcript.
            Console.WriteLine("> " + line);
            Console.Write(Do(line));
        }
        Engine.Quit();
        return 0;
    }
}
