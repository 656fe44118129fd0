/*
 * A straight vertical tile. Only a ball moving NORTH or SOUTH may enter, and it keeps its
 * direction. The waypoint lies half a height plus transitionBuffer ahead along y.
 */
using UnityEngine;

public class TileNorthSouth : Tile
{
	public TileNorthSouth() : base()
	{
	}
	
	public TileNorthSouth(bool isFixed) : base(isFixed)
	{
	}
	
	public override bool CanEnterFromDirection(Ball.RollDirection ballDirection)
	{
		if (ballDirection == Ball.RollDirection.NORTH || ballDirection == Ball.RollDirection.SOUTH)
		{
			return true;
		}
			
		return false;
	}
	
	public override Ball.RollDirection GetNewRollDirection(Ball.RollDirection entryDirection)
	{
		return entryDirection;
	}
	
	/// <summary>
	/// Example: y = 0 and height 2 moving SOUTH give 0 − 1 − 1 = −2. Horizontal directions give the
	/// zero vector.
	/// </summary>
	public override Vector3 GetNextWaypoint(Ball.RollDirection ballDirection, Vector3 tilePos, float tileWidth, float tileHeight)
	{
		if (ballDirection == Ball.RollDirection.NORTH)
		{
			return new Vector3(tilePos.x, 
				tilePos.y + tileHeight / 2 + transitionBuffer,
				tilePos.z);
		}
		else if (ballDirection == Ball.RollDirection.SOUTH)
		{
			return new Vector3(tilePos.x, 
				tilePos.y - tileHeight / 2 - transitionBuffer,
				tilePos.z);
		}
		
		return new Vector3(0, 0, 0);
	}
}
