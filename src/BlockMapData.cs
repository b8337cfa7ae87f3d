/*
 * Unity component holding a map's width and height as public integers.
 */
using UnityEngine;

public class BlockMapData : MonoBehaviour
{
	public int width;
	public int height;
}
