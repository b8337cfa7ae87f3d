/*
 * Holds game-wide data access in one persistent object. The first read of Instance creates it
 * through Util.LoadInstantiate from "GameData/Access", and Awake keeps it alive across scene
 * loads. Server path and player name are stored in PlayerPrefs. mapDatas turns the serialized map
 * asset into a name-keyed dictionary on first use and caches it. LoadResourceJsonContext reads
 * text assets from Resources.
 */
using System.Collections.Generic;
using UnityEngine;

public class Access : SingletonMono_Destroyable<Access>
{
    #region Fields
    /// <summary>
    /// Prefixes are relative to a Resources folder and are meant to be joined with a file name for
    /// LoadResourceJsonContext.
    /// </summary>
    public const string PATH_RESOURCE_JSON = "Json/";
    public const string PATH_RESOURCE_JSONROUND = "Json/Round/";

    [SerializeField]
    public GameData_MapManager mapDataManager;

    private Dictionary<string, GameData_Map> _mapDatas = new Dictionary<string, GameData_Map>();

    #endregion Fields

    #region Properties
    static Access mInstance = null;
    public static Access Instance
    {
        get
        {
            // Awake does not assign mInstance, so an Access that already exists in a scene is not
            // seen here and a second one is loaded.
            if (mInstance == null)
            {
                mInstance = Util.LoadInstantiate<Access>("GameData/Access");
            }
            return mInstance;
        }
    }

    public static string SERVER_PATH
    {
        set { PlayerPrefs.SetString("SERVER_PATH", value); }
        get
        {
            string name = PlayerPrefs.GetString("SERVER_PATH");
            // PlayerPrefs.GetString returns an empty string for a missing key, so an unset value
            // reads as string.Empty.
            if(string.IsNullOrEmpty(name))
            {
                return string.Empty;
            }
            return name;
        }
    }

    public static string PLAYER_NAME
    {
        set { PlayerPrefs.SetString("PLAYER_NAME", value); }
        get
        {
            string name = PlayerPrefs.GetString("PLAYER_NAME");
            if(string.IsNullOrEmpty(name))
            {
                return string.Empty;
            }
            return name;
        }
    }

    public Dictionary<string, GameData_Map> mapDatas
    {
        get
        {
            // The cache is rebuilt whenever it is empty. If the asset yields nothing, this logs
            // and returns null, and callers must handle that; the next read tries again.
            if (Util.IsNullOrEmpty(_mapDatas))
            {
                _mapDatas = mapDataManager.ToDictionary();
                if (Util.IsNullOrEmpty(_mapDatas))
                {
                    Debug.LogError("stageDatas is Null Or Empty");
                    return null;
                }
            }
            return _mapDatas;
        }
    }

    #endregion Properties

    #region MonoBehaviour

    private void Awake()
    {
        // Keeps this object alive across scene loads so the cached map data survives.
        DontDestroyOnLoad(this);
    }

    #endregion MonoBehaviour

    #region Public Methods

    public string LoadResourceJsonContext(string path)
    {
        TextAsset txt = Resources.Load<TextAsset>(path);
        // A missing asset gives an empty string instead of null.
        if(txt == null) return string.Empty;
        return txt.text;
    }

    #endregion Public Methods
}
