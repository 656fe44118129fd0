/*
 * A straight horizontal tile. Only a ball moving EAST or WEST may enter, and it keeps its
 * direction. The waypoint lies half a width plus transitionBuffer ahead along x.
 */
using UnityEngine;

public class TileEastWest : Tile
{
	public TileEastWest() : base()
	{
	}
	
	public TileEastWest(bool isFixed) : base(isFixed)
	{
	}
	
	public override bool CanEnterFromDirection(Ball.RollDirection ballDirection)
	{
		if (ballDirection == Ball.RollDirection.EAST || ballDirection == Ball.RollDirection.WEST)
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
	/// Example: x = 5 and width 2 moving EAST give 5 + 1 + 1 = 7. Vertical directions give the zero
	/// vector.
	/// </summary>
	public override Vector3 GetNextWaypoint(Ball.RollDirection ballDirection, Vector3 tilePos, float tileWidth, float tileHeight)
	{
		if (ballDirection == Ball.RollDirection.EAST)
		{
			return new Vector3(tilePos.x + tileWidth / 2 + transitionBuffer, 
				tilePos.y,
				tilePos.z);
		}
		else if (ballDirection == Ball.RollDirection.WEST)
		{
			return new Vector3(tilePos.x - tileWidth / 2 - transitionBuffer, 
				tilePos.y,
				tilePos.z);
		}
		
		return new Vector3(0, 0, 0);
	}
}
