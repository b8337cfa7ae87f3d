/*
 * Returns t unchanged when it is set, otherwise loads and instantiates the prefab at _fullName;
 * callers must store the returned value.
 */
using UnityEngine;

public static class ExtensionMethods
{
    public static T CreateInstanceLoadPrefab<T>(this T t, string _fullName) where T : MonoBehaviour
    {
        if (t == null)
        {
            t = Util.LoadInstantiate<T>(_fullName);
        }

        return t;
    }

}
