/*
 * A fixed start tile that launches the ball in a preset direction and admits no entry. Its
 * waypoint lies just beyond the edge it faces.
 */
using UnityEngine;

public class TileStart : Tile 
{
    public TileStart(Ball.RollDirection startRollDirection) 
        : base()
    {
        // Always marked fixed, while StartRollDirection stays publicly settable after
        // construction.
        IsFixed = true;
        StartRollDirection = startRollDirection;
    }

    public Ball.RollDirection StartRollDirection { get; set; }

    public override bool CanEnterFromDirection(Ball.RollDirection ballDirection)
    {
        // Every direction is refused, so no ball can enter the start tile.
        return false;
    }

    public override Ball.RollDirection GetNewRollDirection(Ball.RollDirection entryDirection)
    {
        // Entry direction is ignored; the ball always leaves in StartRollDirection.
        return StartRollDirection;
    }

    public override Vector3 GetNextWaypoint(Ball.RollDirection ballDirection, Vector3 tilePos, float tileWidth, float tileHeight)
    {
        if (StartRollDirection == Ball.RollDirection.NORTH)
        {
            // Half a tile past the facing edge plus transitionBuffer, so north with height 10 at y
            // 0 gives y 5 plus transitionBuffer.
            return new Vector3(tilePos.x, tilePos.y + tileHeight / 2f + transitionBuffer, tilePos.z);
        }
        else if (StartRollDirection == Ball.RollDirection.SOUTH)
        {
            return new Vector3(tilePos.x, tilePos.y - tileHeight / 2f - transitionBuffer, tilePos.z);
        }
        else if (StartRollDirection == Ball.RollDirection.EAST)
        {
            return new Vector3(tilePos.x + tileWidth / 2f + transitionBuffer, tilePos.y, tilePos.z);
        }
        else if (StartRollDirection == Ball.RollDirection.WEST)
        {
            return new Vector3(tilePos.x - tileWidth / 2f - transitionBuffer, tilePos.y, tilePos.z);
        }
        // NONE or any unlisted start direction yields the origin.
        return new Vector3(0f, 0f, 0f);
    }
}
