/*
 * The concrete map data asset. Public fields hold the metadata and the datas list, and the
 * overrides send Ver, Name, Day and GetList to those fields, so the base class's lookups work on
 * datas. JsonIgnore keeps the properties out of JSON, so only the fields are written.
 */
using JsonFx.Json;
using System.Collections.Generic;

public class GameData_MapManager : BaseGameDataList<GameData_Map>
{
    public string ver = string.Empty;
    /// <summary>
    /// Default asset name. It matches the JsonName of the item type.
    /// </summary>
    public string name = "GameData_Map";
    public string day = string.Empty;
    public List<GameData_Map> datas = new List<GameData_Map>();
    [JsonIgnore]
    public override string Ver
    {
        get { return ver; }
        set { ver = value; }
    }

    [JsonIgnore]
    public override string Name
    {
        get { return name; }
        set { name = value; }
    }

    [JsonIgnore]
    public override string Day
    {
        get { return day; }
        set { day = value; }
    }
    [JsonIgnore]
    public override List<GameData_Map> GetList()
    {
        // Returns the field itself, so the base class's Add, Remove and Clear change datas
        // directly.
        return datas;
    }
}
