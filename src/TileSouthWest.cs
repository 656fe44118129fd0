/*
 * A curved tile that turns a ball rolling east to roll south and a ball rolling north to roll
 * west, refusing any other direction.
 */
using UnityEngine;

public class TileSouthWest : Tile 
{
    public TileSouthWest()
        : base()
    {
    }

    public TileSouthWest(bool isFixed)
        : base(isFixed)
    {
    }

    public override bool IsCurvedTile()
    {
        return true;
    }

    public override bool CanEnterFromDirection(Ball.RollDirection entryDirection)
    {
        // Only east or north fits this curve; any other direction, NONE included, is refused.
        if (entryDirection == Ball.RollDirection.EAST || entryDirection == Ball.RollDirection.NORTH)
            return true;
        return false;
    }

    public override Ball.RollDirection GetNewRollDirection(Ball.RollDirection entryDirection)
    {
        if (entryDirection == Ball.RollDirection.EAST)
            return Ball.RollDirection.SOUTH;
        else if (entryDirection == Ball.RollDirection.NORTH)
            return Ball.RollDirection.WEST;

        // Directions the tile refuses get NONE instead of a turn.
        return Ball.RollDirection.NONE;
    }

    public override Vector3 GetNextWaypoint(Ball.RollDirection ballDirection, Vector3 tilePos, float tileWidth, float tileHeight)
    {
        if (ballDirection == Ball.RollDirection.EAST)
        {
            // A ball rolling east leaves through the bottom edge: half a tile below centre plus
            // one unit, so height 10 at y 0 gives y -6.
            return new Vector3(tilePos.x, tilePos.y - tileHeight / 2f - 1f, tilePos.z);
        }
        else if (ballDirection == Ball.RollDirection.NORTH)
        {
            return new Vector3(tilePos.x - tileWidth / 2f - 1f, tilePos.y, tilePos.z);
        }
        // Any other direction yields the origin.
        return new Vector3(0f, 0f, 0f);
    }
}
