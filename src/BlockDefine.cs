/// <summary>
/// Defines block types, four movement directions and a per-cell check record.
/// </summary>
public struct BlockCheck
{
	public eBlockType blockType;
	public bool isFill;
}

public enum eBlockType
{
	None = 0,
	Normal,
	Object,
	Hero
}

public enum eBlockDirection
{
	Right,
	Down,
	Left,
	Up,
	
	Size
};
