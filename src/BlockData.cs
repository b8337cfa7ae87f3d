/*
 * Describes one serializable map cell: its grid coordinates and block type, parsed from a single
 * map character, plus the fill color shown for that type.
 */
using UnityEngine;

[System.Serializable]
public class BlockData
{
	public int x, y;
	public eBlockType blockType = eBlockType.Normal;

	/// <summary>
	/// Only 'N', 'O' and 'H' change the type; any other token sets just the coordinates, so a fresh
	/// instance keeps Normal, e.g. Init('X', 2, 3).
	/// </summary>
	public void Init(char token, int x, int y)
	{
		this.x = x;
		this.y = y;
		
		if (token == 'N')
		{
			this.blockType = eBlockType.Normal;
		}
		else if (token == 'O')
		{
			this.blockType = eBlockType.Object;
		}
		else if (token == 'H')
		{
			this.blockType = eBlockType.Hero;
		}
		
	}

	public Color GetBlockColor()
	{
		Color blockColor;

		switch (blockType)
		{
			case eBlockType.Normal:		blockColor = new Color32(200, 189, 162, 255);	break;
			case eBlockType.Object:		blockColor = new Color32(111, 111, 111, 255);	break;
			case eBlockType.Hero:		blockColor = new Color32(31, 213, 149, 255);	break;
			// None, or any value outside the three cases, falls back to black.
			default:													return Color.black;
		}
		return blockColor;
	}
	
}
