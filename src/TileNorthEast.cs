/*
 * A curve joining the north and east edges. A ball moving SOUTH enters at the north edge and turns
 * EAST; a ball moving WEST enters at the east edge and turns NORTH. Other directions are refused,
 * map to NONE, and give the zero vector.
 */
using UnityEngine;

public class TileNorthEast : Tile
{
	public TileNorthEast() : base()
	{
	}
	
	public TileNorthEast(bool isFixed) : base(isFixed)
	{
	}

	public override bool IsCurvedTile()
	{
		return true;
	}
	
	public override bool CanEnterFromDirection(Ball.RollDirection ballDirection)
	{
		if (ballDirection == Ball.RollDirection.SOUTH || ballDirection == Ball.RollDirection.WEST)
		{
			return true;
		}
		
		return false;
	}
	
	public override Ball.RollDirection GetNewRollDirection(Ball.RollDirection entryDirection)
	{
		if (entryDirection == Ball.RollDirection.SOUTH)
		{
			return Ball.RollDirection.EAST;
		}
		else if (entryDirection == Ball.RollDirection.WEST) 
		{
			return Ball.RollDirection.NORTH;
		}
		
		return Ball.RollDirection.NONE;
	}
	
	/// <summary>
	/// Takes the entry direction. For example, SOUTH with x = 0 and width 2 gives x = 2, past the
	/// east edge.
	/// </summary>
	public override Vector3 GetNextWaypoint(Ball.RollDirection ballDirection, Vector3 tilePos, float tileWidth, float tileHeight)
	{
		if (ballDirection == Ball.RollDirection.SOUTH)
		{
			return new Vector3(tilePos.x + tileWidth / 2 + transitionBuffer, 
				tilePos.y,
				tilePos.z);
		}
		else if (ballDirection == Ball.RollDirection.WEST)
		{
			return new Vector3(tilePos.x, 
				tilePos.y + tileHeight / 2 + transitionBuffer,
				tilePos.z);
		}
		
		return new Vector3(0, 0, 0);
	}
}
