/*
 * Edits and generates maps on a grid of cells. Painted cells live in blockDataList, one BlockData
 * per cell, each bound to a pooled UIBlockEditor. Saving copies them into the blockCheckList grid,
 * which GetMapText turns into an x-major text of H, O and N. IsSuccessR runs a backtracking search
 * over that grid from the hero cell, and the Con button's coroutine runs it over layouts read from
 * a file to collect the layouts that pass. PlayerPrefs keep the last saved name and size so that
 * Start reloads that map.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class UIMapEditor : SingletonMono_Destroyable<UIMapEditor>
{
    public string name;
    public int width;
    public int height;
    public int count;
    public eBlockType curBlockType;
    public List<BlockData> blockDataList = new List<BlockData>();
    public SpawnPool _spawnPooll;

    public float width_space;
    public float height_space;

    private float width_space_half;
    private float height_space_half;
    private float width_half;
    private float height_half;
    /// <summary>
    /// Grid for the search and for the map text, indexed [x, y]; a width or height above 20 indexes
    /// past its bounds.
    /// </summary>
    BlockCheck[,] blockCheckList = new BlockCheck[20,20];

    private int size;
    private int combinationCount;
    /// <summary>
    /// Maps each tried layout-and-hero key to its layout string, so each key is searched at most
    /// once per run.
    /// </summary>
    private Dictionary<string, string> hashBlockCheckDic = new Dictionary<string, string>();

    /// <summary>
    /// Layouts read from the combination file, one char array per layout, with '1' for an object
    /// and '0' for an empty cell, in x-major order.
    /// </summary>
    List<char[]> resultList = new List<char[]>();
    int[] result = new int[100];
    int[] arr = new int[100];
    bool[] visited = new bool[100];
    int sizeIndex = 0;
    int[,] results = new int[500, 500];

    private int objectNumber;

    void Start()
    {
        // Without a saved file name nothing is loaded; otherwise the saved sizes are read and the
        // file is loaded, though OnLoadClick then takes width and height from the file.
        name = PlayerPrefs.GetString("fileName_key", name);

        if (string.IsNullOrEmpty(name))
            return;

        width = PlayerPrefs.GetInt("width_key", width);
        height = PlayerPrefs.GetInt("height_key", height);
        count = PlayerPrefs.GetInt("count_key", count);

        OnLoadClick();
    }

    public void OnNameSubmit(string name)
    {
        this.name = name;
    }

    public void OnWidthSubmit(string w)
    {
        // Convert.ToInt32 throws on text that is not a whole number and gives 0 for null; the same
        // holds for the height and count handlers.
        width = System.Convert.ToInt32(w);
    }

    public void OnHeightSubmit(string h)
    {
        height = System.Convert.ToInt32(h);
    }
    public void OnCountSubmit(string c)
    {
        count = System.Convert.ToInt32(c);
    }
    public void OnHeroClick(bool isEnable)
    {
        // Only a toggle turning on sets the type, so switching one off keeps the last chosen type.
        if (isEnable)
            curBlockType = eBlockType.Hero;
    }

    public void OnObjectClick(bool isEnable)
    {
        if (isEnable)
            curBlockType = eBlockType.Object;
    }

    public void OnRemoveClick(bool isEnable)
    {
        if (isEnable)
            curBlockType = eBlockType.Normal;
    }

    public void OnRenewalClick()
    {
        SpawnBlock();
    }
	public void OnLoadClick()
    {
        // Only the first map text in mapList is turned into cells.
        string jstr = DataHelper.readStringFromFile(DataHelper.pathForDocumentsFile("MapInfo/" + name + ".json.txt"));
        Debug.Log(jstr);
        GameData_Map gameDataMap = JsonHelper.Deserialize<GameData_Map>(jstr);

        if (null == gameDataMap)
        {
            Debug.LogError("gameDataMap Is Null");
            return;
        }

        name = gameDataMap.name;
        width = gameDataMap.width;
        height = gameDataMap.height;

        // The map text is x-major, so index i is cell (i / height, i % height).
        blockDataList.Clear();
        for (int i = 0; i < gameDataMap.mapList[0].Length; ++i)
        {
            BlockData blockData = new BlockData();
            blockData.Init(gameDataMap.mapList[0][i], i / height, i % height);
            blockDataList.Add(blockData);
        }

        LoadBlock();
    }

    /// <summary>
    /// Writes the map, its painted cells as one map text, to the file OnLoadClick reads, and keeps
    /// its name and size for Start.
    /// </summary>
    public void OnSaveClick()
    {
        GameData_Map gameDataMap = new GameData_Map();

        gameDataMap.name = name;
        gameDataMap.width = width;
        gameDataMap.height = height;
        // IsSuccess copies the painted cells into blockCheckList, which GetMapText reads.
        IsSuccess();
        gameDataMap.mapList.Add(GetMapText());
        DataHelper.writeStringToFile(JsonHelper.Serialize(gameDataMap, true), "MapInfo/" + name + ".json.txt");

        PlayerPrefs.SetString("fileName_key", name);
        PlayerPrefs.SetInt("width_key", width);
        PlayerPrefs.SetInt("height_key", height);
        PlayerPrefs.SetInt("count_key", count);
    }

    /// <summary>
    /// Discards all cells and builds width × height new Normal ('N') cells in x-major order, the
    /// order GetMapText writes; a spawn that returns null leaves that cell out of the list.
    /// </summary>
    public void SpawnBlock()
    {
        _spawnPooll.DespawnAll();
        blockDataList.Clear();
        Debug.Log("SpawnBlock");
        for (int x = 0; x < width; ++x)
        {
            for (int y = 0; y < height; ++y)
            {
                Transform trans = _spawnPooll.Spawn("BlockEditor", Vector3.zero, Quaternion.identity);

                if (trans != null)
                {
                    BlockData blockData = new BlockData();
                    blockData.Init('N', x, y);
                    blockDataList.Add(blockData);
                    trans.GetComponent<UIBlockEditor>().OnEnter(blockData);
                }

            }
        }
    }

    /// <summary>
    /// Spawns one cell per BlockData in list order, so the on-screen order follows the list.
    /// </summary>
    public void LoadBlock()
    {
        _spawnPooll.DespawnAll();

        foreach (BlockData blockData in blockDataList)
        {
            _spawnPooll.Spawn("BlockEditor", Vector3.zero, Quaternion.identity).GetComponent<UIBlockEditor>().OnEnter(blockData);
        }
    }

    void OnGUI()
    {
        // Debug button at the top-left of the screen; each press starts another generation run,
        // and all runs share the same fields.
        if (GUI.Button(Rect.MinMaxRect(10, 10, 100, 40), "Con"))
        {
            Debug.Log("Start");
            StartCoroutine(Cor_AutoCreateMap());
        }
    }

    /// <summary>
    /// Generates maps for the current width, height and count, keeping at most one hero start per
    /// layout, and writes every kept map into one JSON file.
    /// </summary>
    public IEnumerator Cor_AutoCreateMap()
    {

        Debug.Log("Start");
        blockCheckList.Initialize();
        size = width * height;
        GameData_Map mapData = new GameData_Map();


        mapData.width = width;
        mapData.height = height;

        resultList.Clear();
        combinationCount = 0;

        // The source name comes from size and count: a 4 × 3 grid with count 3 reads map_12_3.txt.
        // A null or empty result ends the run before anything is written.
        string str = DataHelper.readStringFromFile("D:/Map6/map_" + size + "_" + count + ".txt");

        if (string.IsNullOrEmpty(str))
        {

            yield break;
        }
        // Commas and line breaks all separate layouts; the empty pieces that a CR LF pair leaves
        // are skipped below.
        string[] strs = str.Split(new char[] { ',', '\r', '\n' });

        for (int i = 0; i < strs.Length; ++i)
        {
            if (string.IsNullOrEmpty(strs[i]))
                continue;

            resultList.Add(strs[i].ToCharArray());
        }
        combinationCount = resultList.Count;

        strs = null;
        str = null;

        hashBlockCheckDic.Clear();
        objectNumber = 1;
        sizeIndex = 0;
        int saveCount = 0;
        mapData.name = "map_" + width + "_" + count;
        mapData.width = width;
        mapData.height = height;

        int unit = combinationCount / size;

        int startIndex = 0;

        for (int i = startIndex; i < combinationCount; ++i)
        {
            sizeIndex = 0;
            blockCheckList.Initialize();

            string strhash = string.Empty;

            // Reads the layout in x-major order: with height 3, character 4 is cell (1, 1). A
            // character other than '1' or '0' sets no type and adds nothing to the key.
            for (int x = 0; x < width; ++x)
            {
                for (int y = 0; y < height; ++y)
                {
                    if (resultList[i][sizeIndex] == '1')
                    {
                        blockCheckList[x, y].blockType = eBlockType.Object;
                        strhash += "O";
                    }
                    else if (resultList[i][sizeIndex] == '0')
                    {
                        blockCheckList[x, y].blockType = eBlockType.Normal;
                        strhash += "N";
                    }


                    blockCheckList[x, y].isFill = false;
                    sizeIndex++;

                }
            }

            eSucceddResult successResult = eSucceddResult.None;

            for (int heroX = 0; heroX < width; ++heroX)
            {
                for (int heroY = 0; heroY < height; ++heroY)
                {
                    string heroHesh = strhash;

                    // Object cells cannot hold the hero. A Normal cell becomes the Hero for this
                    // try, and the key gets H plus its coordinates, for example H12 for (1, 2).
                    if (blockCheckList[heroX, heroY].blockType == eBlockType.Object)
                        continue;

                    if (blockCheckList[heroX, heroY].blockType == eBlockType.Normal)
                    {
                        blockCheckList[heroX, heroY].blockType = eBlockType.Hero;
                        heroHesh += "H" + heroX + "" + heroY;
                    }

                    // Keyed by the whole string, so only the same layout and start is skipped.
                    if (hashBlockCheckDic.ContainsKey(heroHesh))
                        continue;

                    hashBlockCheckDic.Add(heroHesh, strhash);

                    // The search runs from the hero cell as one plain call within this frame.
                    successResult = IsSuccessR(heroX, heroY);

                    while (successResult == eSucceddResult.None)
                        yield return null;

                    if (successResult == eSucceddResult.Success)
                    {
                        Print();
                        mapData.mapList.Add(GetMapText());
                    }
                    
                    // Resets the hero and any searched cells to Normal and unfilled while keeping
                    // objects, so the next start sees the bare layout.
                    for (int cleanX = 0; cleanX < width; ++cleanX)
                    {
                        for (int cleanY = 0; cleanY < height; ++cleanY)
                        {
                            if (blockCheckList[cleanX, cleanY].blockType != eBlockType.Object)
                                blockCheckList[cleanX, cleanY].blockType = eBlockType.Normal;

                            blockCheckList[cleanX, cleanY].isFill = false;
                        }
                    }

                    // Only the first successful start of a layout is kept; both loops stop and the
                    // next layout begins.
                    if(successResult == eSucceddResult.Success)
                        break;
                }

                if (successResult == eSucceddResult.Success)
                    break;
            }
        }

        GameData_MapManager gameData_Map = new GameData_MapManager()
        {
            ver = @"0",
            name = @"GameData_Map",
            day = @"0",
            datas = { mapData }

        };

        string json = JsonHelper.Serialize(gameData_Map, true);
        DataHelper.writeStringToFile(json, "Json/" + mapData.name + ".json.txt");


        yield return null;
        Debug.Log("End");

    }

    public enum eSucceddResult
    {
        None,
        Success,
        Fail,


    }

    /// <summary>
    /// Copies the painted cells into blockCheckList and searches from the hero cell. blockDataList
    /// must hold an entry for every (x, y) in range. With several heroes, the last one in x-major
    /// order is used; with none, the search starts at (0, 0).
    /// </summary>
    public eSucceddResult IsSuccess()
    {
        blockCheckList.Initialize();
        int heroX = 0;
        int heroY = 0;
       
        for (int x = 0; x < width; ++x)
        {
            for (int y = 0; y < height; ++y)
            {
                BlockData blockData = blockDataList.Find(data => data.x == x && data.y == y);

                if (blockData.blockType == eBlockType.Hero)
                {
                    heroX = x;
                    heroY = y;
                }
                
                blockCheckList[x, y].blockType = blockData.blockType;
                blockCheckList[x, y].isFill = false;


            }
        }

        return IsSuccessR(heroX, heroY);
    }

    /// <summary>
    /// Depth-first search for a path from (x, y) that fills every free cell. It marks the cell
    /// filled and succeeds once IsAllFill holds; otherwise it recurses into each in-range neighbour
    /// that is not an object, a hero, a type with value 0 or already filled. On Fail it clears the
    /// mark so that other paths can pass through the cell. Example on a 3 × 1 row with the hero at
    /// (0, 0): fill (0, 0), recurse to (1, 0), then to (2, 0), where every cell is filled and
    /// Success returns up the chain.
    /// </summary>
    public eSucceddResult IsSuccessR(int x, int y)
    {
        eSucceddResult successResult = eSucceddResult.Fail;

        blockCheckList[x, y].isFill = true;



        if (IsAllFill())
        {
            return eSucceddResult.Success;
        }

        // Once any branch succeeds, every free cell is filled, so the remaining neighbours are all
        // skipped and a later iteration cannot replace Success with Fail.
        for (int i = 0; i < 4; ++i)
        {
            int nx = x;
            int ny = y;

            switch ((eBlockDirection)i)
            {
                case eBlockDirection.Right:
                    nx++;
                    break;
                case eBlockDirection.Left:
                    nx--;
                    break;
                case eBlockDirection.Up:
                    ny++;
                    break;
                case eBlockDirection.Down:
                    ny--;
                    break;

            }

            if (nx < 0 || nx >= width || ny < 0 || ny >= height)
                continue;

            BlockCheck blockCheck = blockCheckList[nx, ny];

            if (blockCheck.blockType == eBlockType.Object)
                continue;

            if (blockCheck.blockType == eBlockType.Hero)
                continue;
            
            if ((int)blockCheck.blockType == 0)
                continue;
            
            if (blockCheck.isFill)
                continue;


            successResult = IsSuccessR(nx, ny);
        }

        if(successResult == eSucceddResult.Fail)
            blockCheckList[x, y].isFill = false;

        return successResult;
    }

    /// <summary>
    /// True when every in-range cell that is not an object, a hero or a type with value 0 is
    /// filled, so the hero cell itself never needs to be filled.
    /// </summary>
    public bool IsAllFill()
    {
        for (int y = 0; y < height; ++y)
        {
            for (int x = 0; x < width; ++x)
            {
                BlockCheck blockCheck = blockCheckList[x, y];
                if (blockCheck.blockType == eBlockType.Object)
                    continue;
                if (blockCheck.blockType == eBlockType.Hero)
                    continue;
                if ((int)blockCheck.blockType == 0)
                    continue;

                if (blockCheck.isFill == false)
                    return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Logs the grid one line per y and marks objects with the digit 0 rather than O, so its output
    /// is for the log, not the map format.
    /// </summary>
    public void Print()
    {
        string str = string.Empty;

        for (int y = 0; y < height; ++y)
        {
            for (int x = 0; x < width; ++x)
            {
                if (blockCheckList[x, y].blockType == eBlockType.Hero)
                    str += "H";
                else if (blockCheckList[x, y].blockType == eBlockType.Object)
                    str += "0";
                else if (blockCheckList[x, y].blockType == eBlockType.Normal)
                    str += "N";
            }

            str += "\n";
        }

        Debug.Log(str);
    }

    /// <summary>
    /// Writes one character per cell in x-major order, H, O or N: with height 2 the order is (0,0),
    /// (0,1), (1,0) and so on, as OnLoadClick expects. A cell of any other type adds no character
    /// and shifts everything after it.
    /// </summary>
    public string GetMapText()
    {
        string str = string.Empty;

        for (int x = 0; x < width; ++x)
        {
            for (int y = 0; y < height; ++y)
            {

                if (blockCheckList[x, y].blockType == eBlockType.Hero)
                    str += "H";
                else if (blockCheckList[x, y].blockType == eBlockType.Object)
                    str += "O";
                else if (blockCheckList[x, y].blockType == eBlockType.Normal)
                    str += "N";
            }
        }

        return str;
    }
}
