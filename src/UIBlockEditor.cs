/*
 * One editor cell: it shows its BlockData's colour and, when clicked, paints the editor's current
 * block type into that shared data.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIBlockEditor : MonoBehaviour
{
    public BlockData blockData;

    public UIBlockEditor()
    {
    }

    public void OnEnter(BlockData blockData)
    {
        this.blockData = blockData;
        GetComponent<Image>().color = blockData.GetBlockColor();
    }

    public void OnBlockClick()
    {
        blockData.blockType = SingletonMono_Destroyable<UIMapEditor>.Instance.curBlockType;
        OnEnter(blockData);
    }
}
