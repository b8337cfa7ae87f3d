/*
 * Base for ScriptableObject data assets. IGameData declares version, name and day metadata.
 * BaseGameDataList<T> adds lookup, add, remove and dictionary building by Name over whatever list
 * a subclass returns from GetList. Every operation calls GetList again, so that list is the only
 * storage.
 */
using UnityEngine;
using System.Collections.Generic;
using JsonFx.Json;

public abstract class IGameData : ScriptableObject
{
    public abstract string Ver { get; set; }
    public abstract string Name { get; set; }
    public abstract string Day { get; set; }
}

public abstract class BaseGameDataList<T> : IGameData where T : IGameDataProperty
{
    /// <summary>
    /// Defaults return empty and ignore sets until a subclass backs them with fields.
    /// </summary>
    public override string Ver { get { return string.Empty; } set { } }
    public override string Name { get { return string.Empty; } set { } }
    public override string Day { get { return string.Empty; } set { } }
    public abstract List<T> GetList();

    public virtual void Add( T item )
    {
        List<T> list = GetList();
        // Add skips an item whose Name is already present, which keeps names unique for
        // ToDictionary.
        if(Contains(item.Name)) return;
        list.Add( item );
    }

    public virtual T Find( string name )
    {
        List<T> list = GetList();
        // Returns default(T), which is null for classes, when the list is empty or no Name
        // matches.
        if(Util.IsNullOrEmpty(list)) return default( T );
        return list.Find( data => data.Name == name );
    }

    public virtual bool Contains( string name )
    {
        List<T> list = GetList();
        if(Util.IsNullOrEmpty(list)) return false;

        return list.Exists( data => data.Name == name );
    }

    public virtual void Remove( string name )
    {
        List<T> list = GetList();
        if(Util.IsNullOrEmpty(list)) return;
        list.RemoveAll( data => data.Name == name );
    }

    public virtual void Clear()
    {
        List<T> list = GetList();
        if(Util.IsNullOrEmpty(list)) return;
        list.Clear();
    }

    public virtual Dictionary<string, T> ToDictionary()
    {
        List<T> list = GetList();
        // An empty list gives null instead of an empty dictionary; Access.mapDatas checks for
        // this. Dictionary.Add throws on a null or repeated Name.
        if(Util.IsNullOrEmpty(list)) return null;
        Dictionary<string, T> dics = new Dictionary<string, T>();
        foreach(var data in list)
        {
            dics.Add( data.Name, data );
        }
        return dics;

    }
}
