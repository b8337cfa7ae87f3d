/*
 * Fixes Arrangement to GameObject, giving Unity a non-generic serializable type for the array.
 */
using UnityEngine;

[System.Serializable]
public class GameObjectArrangement : Arrangement<GameObject>
{

    public GameObjectArrangement()
    {

    }
}
