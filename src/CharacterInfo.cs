/*
 * Plain data record pairing an index and a width with two rectangles, one for UV and one for
 * vertices.
 */
using UnityEngine;

public class CharacterInfo
{
	public int index;
	public float width;
	public Rect uv;
	public Rect vert;
}
