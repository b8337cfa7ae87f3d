/*
 * One map definition that JsonFx reads under the name "GameData_Map": a name, a width and height,
 * and a list of strings. The constructor makes sure mapList is never null after construction, and
 * Name exposes name for lookups by name.
 */
using UnityEngine;
using JsonFx.Json;
using System.Collections.Generic;

[System.Serializable]
[JsonName("GameData_Map")]
public class GameData_Map : IGameDataProperty
{
    public string name;
    public int width;
    public int height;

    public List<string> mapList;
    public GameData_Map()
    {
        mapList = new List<string>();
    }
    public string Name
    {
        get { return name; }
    }
}
