/*
 * A curve joining the south and east edges. A ball moving NORTH enters at the south edge and turns
 * EAST; a ball moving WEST enters at the east edge and turns SOUTH. Other directions are refused,
 * map to NONE, and give the zero vector.
 */
using UnityEngine;

public class TileSouthEast : Tile
{
	public TileSouthEast() : base()
	{
	}
	
	public TileSouthEast(bool isFixed) : base(isFixed)
	{
	}
	
	public override bool IsCurvedTile()
	{
		return true;
	}
	
	public override bool CanEnterFromDirection(Ball.RollDirection ballDirection)
	{
		if (ballDirection == Ball.RollDirection.NORTH || ballDirection == Ball.RollDirection.WEST)
		{
			return true;
		}
		
		return false;
	}
	
	public override Ball.RollDirection GetNewRollDirection(Ball.RollDirection entryDirection)
	{
		if (entryDirection == Ball.RollDirection.NORTH)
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
	/// Takes the entry direction. For example, WEST with y = 0 and height 2 gives y = −2, past the
	/// south edge.
	/// </summary>
	public override Vector3 GetNextWaypoint(Ball.RollDirection ballDirection, Vector3 tilePos, float tileWidth, float tileHeight)
	{
		if (ballDirection == Ball.RollDirection.NORTH)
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
