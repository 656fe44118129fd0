/*
 * Two curves in one tile, so every direction can enter. One curve matches TileNorthEast, where a
 * ball moving SOUTH turns EAST and one moving WEST turns NORTH. The other joins the west and south
 * edges: EAST turns SOUTH and NORTH turns WEST. GetNextWaypoint takes the entry direction and
 * places the point past the exit edge that GetNewRollDirection implies.
 */
using UnityEngine;

public class TileCrossNorthEast : Tile
{
	public TileCrossNorthEast() : base()
	{
	}
	
	public TileCrossNorthEast(bool isFixed) : base(isFixed)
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
		else if (entryDirection == Ball.RollDirection.EAST) 
		{
			return Ball.RollDirection.SOUTH;
		}
		else if (entryDirection == Ball.RollDirection.NORTH) 
		{
			return Ball.RollDirection.WEST;
		}
		
		return Ball.RollDirection.NONE;
	}
		
	/// <summary>
	/// Example: a tile at x = 0 with width 2, entered moving SOUTH, gives x = 0 + 1 + 1 = 2 on the
	/// east side. Any other value, such as NONE, gives the zero vector.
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
		else if (ballDirection == Ball.RollDirection.EAST)
		{
			return new Vector3(tilePos.x, 
				tilePos.y - tileHeight / 2 - transitionBuffer,
				tilePos.z);
		}
		else if (ballDirection == Ball.RollDirection.NORTH)
		{
			return new Vector3(tilePos.x - tileWidth / 2 - transitionBuffer, 
				tilePos.y,
				tilePos.z);
		}
		
		return new Vector3(0, 0, 0);
	}
}
