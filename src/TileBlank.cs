/*
 * Uses every base default, so no direction can enter it; only the fixed flag can be set.
 */
using UnityEngine;

public class TileBlank : Tile
{
	public TileBlank() : base()
	{
	}
	
	public TileBlank(bool isFixed) : base(isFixed)
	{
	}
}
