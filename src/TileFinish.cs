/*
 * The goal tile. A ball is accepted only when it moves opposite to FinishEnterDirection.
 * GetNewRollDirection ignores its argument and returns that same opposite direction, so an
 * accepted ball keeps its heading. The tile is always fixed, and its waypoint is its own position.
 */
using UnityEngine;

public class TileFinish : Tile
{
	// the direction the ball needs to be traveling to reach finish
	public Ball.RollDirection FinishEnterDirection{ get; set; }
	
	public TileFinish(Ball.RollDirection finishEnterDirection) : base()
	{
		this.IsFixed = true;
		this.FinishEnterDirection = finishEnterDirection;
	}
	
	/// <summary>
	/// Example: with FinishEnterDirection set to SOUTH, a ball moving NORTH returns true and any
	/// other direction returns false. NONE as the stored direction accepts nothing.
	/// </summary>
	public override bool CanEnterFromDirection(Ball.RollDirection ballDirection)
	{
		if (ballDirection == Ball.RollDirection.NORTH && 
			this.FinishEnterDirection == Ball.RollDirection.SOUTH)
		{
			return true;
		}
		else if (ballDirection == Ball.RollDirection.SOUTH && 
			this.FinishEnterDirection == Ball.RollDirection.NORTH)
		{
			return true;
		}
		else if (ballDirection == Ball.RollDirection.EAST && 
			this.FinishEnterDirection == Ball.RollDirection.WEST)
		{
			return true;
		}
		else if (ballDirection == Ball.RollDirection.WEST && 
			this.FinishEnterDirection == Ball.RollDirection.EAST)
		{
			return true;
		}
		
		return false;
	}

	/// <summary>
	/// Returns the opposite of FinishEnterDirection, which is the only direction
	/// CanEnterFromDirection accepts; NONE maps to NONE.
	/// </summary>
	public override Ball.RollDirection GetNewRollDirection(Ball.RollDirection entryDirection)
	{
		if (this.FinishEnterDirection == Ball.RollDirection.NORTH)
		{
			return Ball.RollDirection.SOUTH;
		}
		else if (this.FinishEnterDirection == Ball.RollDirection.SOUTH)
		{
			return Ball.RollDirection.NORTH;
		}
		else if (this.FinishEnterDirection == Ball.RollDirection.EAST)
		{
			return Ball.RollDirection.WEST;
		}
		else if (this.FinishEnterDirection == Ball.RollDirection.WEST)
		{
			return Ball.RollDirection.EAST;
		}
		
		return Ball.RollDirection.NONE;
	}
	
	public override bool IsFinishTile()
	{
		return true;
	}

	public override Vector3 GetNextWaypoint(Ball.RollDirection ballDirection, Vector3 tilePos, float tileWidth, float tileHeight)
	{
		// Shouldn't be called for finish tile, but
		// returns the original position anyway
		return new Vector3(tilePos.x, tilePos.y, tilePos.z);
	}
}
