/*
 * A curve joining the north and west edges. A ball moving SOUTH enters at the north edge and turns
 * WEST; a ball moving EAST enters at the west edge and turns NORTH. Other directions are refused,
 * map to NONE, and give the zero vector.
 */
using UnityEngine;

public class TileNorthWest : Tile
{
	public TileNorthWest() : base()
	{
	}
	
	public TileNorthWest(bool isFixed) : base(isFixed)
	{
	}
	
	public override bool IsCurvedTile()
	{
		return true;
	}
	
	public override bool CanEnterFromDirection(Ball.RollDirection ballDirection)
	{
		if (ballDirection == Ball.RollDirection.SOUTH || ballDirection == Ball.RollDirection.EAST)
		{
			return true;
		}
		
		return false;
	}
	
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
		
		return Ball.RollDirection.NONE;
	}
	
	/// <summary>
	/// Takes the entry direction. For example, EAST with y = 0 and height 2 gives y = 2, past the
	/// north edge.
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
		
		return new Vector3(0, 0, 0);
	}
}
