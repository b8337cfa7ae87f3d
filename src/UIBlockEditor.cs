using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Editor tile for one grid cell; it holds the cell's BlockData for the map editor.
/// </summary>
public class UIBlockEditor : MonoBehaviour
{
    public BlockData blockData;

    public UIBlockEditor()
    {
    }

    public void OnEnter(BlockData blockData)
    {
    }

    public void OnBlockClick()
    {
    }
}
