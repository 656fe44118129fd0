/*
 * Two curves in one tile, so every direction can enter. One curve matches TileNorthWest: SOUTH
 * turns WEST and EAST turns NORTH. The other matches TileSouthEast: NORTH turns EAST and WEST
 * turns SOUTH.
 */
using UnityEngine;

public class TileCrossNorthWest : Tile
{
	public TileCrossNorthWest() : base()
	{
	}
	
	public TileCrossNorthWest(bool isFixed) : base(isFixed)
	{
	}
	
	public override bool IsCurvedTile()
	{
		return true;
	}
	
	public override bool CanEnterFromDirection(Ball.RollDirection ballDirection)
	{
		return true;
	}
	
	/// <summary>
	/// Each entry maps to the exit of the curve it lies on; NONE or any other value returns NONE,
	/// which the waypoint method answers with the zero vector.
	/// </summary>
	public override Ball.RollDirection GetNewRollDirection(Ball.RollDirection entryDirection)
	{
		if (entryDirection == Ball.RollDirection.SOUTH)
		{
			return Ball.RollDirection.WEST;
		}
		else if (entryDirection == Ball.RollDirection.EAST) 
		{
			return Ball.RollDirection.NORTH;
		}
		else if (entryDirection == Ball.RollDirection.NORTH) 
		{
			return Ball.RollDirection.EAST;
		}
		else if (entryDirection == Ball.RollDirection.WEST) 
		{
			return Ball.RollDirection.SOUTH;
		}
		
		return Ball.RollDirection.NONE;
	}
		
	/// <summary>
	/// Keyed on the entry direction. For example, entering NORTH with x = 0 and width 2 gives x =
	/// 2, which is east, matching GetNewRollDirection.
	/// </summary>
	public override Vector3 GetNextWaypoint(Ball.RollDirection ballDirection, Vector3 tilePos, float tileWidth, float tileHeight)
	{
		if (ballDirection == Ball.RollDirection.SOUTH)
		{
			return new Vector3(tilePos.x - tileWidth / 2 - transitionBuffer, 
				tilePos.y,
				tilePos.z);
		}
		else if (ballDirection == Ball.RollDirection.EAST)
		{
			return new Vector3(tilePos.x, 
				tilePos.y + tileHeight / 2 + transitionBuffer,
				tilePos.z);
		}
		else if (ballDirection == Ball.RollDirection.NORTH)
		{
			return new Vector3(tilePos.x + tileWidth / 2 + transitionBuffer, 
				tilePos.y,
				tilePos.z);
		}
		else if (ballDirection == Ball.RollDirection.WEST)
		{
			return new Vector3(tilePos.x, 
				tilePos.y - tileHeight / 2 - transitionBuffer,
				tilePos.z);
		}
		
		return new Vector3(0, 0, 0);
	}
}
