/*
 * Moves a ball across a tile grid from waypoint to waypoint. A caller sets a target with
 * SetNextWaypoint, calls StartRolling, and then calls UpdateBall every frame. UpdateBall moves
 * progress from 0 to 1 at `rate`, 30 times faster on a finish tile, and moves the ball either
 * straight or along a bowed curve whose offset depends on grid size. Getting within 0.2 units of
 * the target on a finish tile, or touching a ball that has finished, puts the ball into its
 * finished state and plays the finish sound. ShiftWithTile moves the position and both waypoints
 * together, so that when the tile under the ball moves, the ball keeps moving along the moved
 * segment.
 */
using UnityEngine;

public class Ball : MonoBehaviour {

    private Vector3 velocity = new Vector3(0f, 0f, 0f);
    public int prevBallTileXPos = -1;
    public int prevBallTileYPos = -1;
    public int currentBallTileXPos = -1;
    public int currentBallTileYPos = -1;
    
    /// <summary>
    /// GetRollSpeed returns this fixed value; SetRollSpeed changes `rate` instead.
    /// </summary>
    private float rollSpeed = 2.0f;
    private RollDirection currentRollDirection;
    private bool isRolling = false;
    private bool crashed = false;
    private bool finishTile = false;
    private bool isReachedFinish = false;

    /// <summary>
    /// Progress along the current segment, clamped to the range 0 to 1 and reset by
    /// SetNextWaypoint.
    /// </summary>
    private float lerpAmount = 0;
    /// <summary>
    /// Segment fraction per second: with a rate of 2, a normal segment takes 0.5 s.
    /// </summary>
    private float rate = 0;
    private bool reachedWaypoint = false;
    private bool curveWayPointTransition = false;
    private Vector3 nextWaypoint;
    private Vector3 prevWaypoint;
    private GameGridDimension gridDimension;
    private bool isOnFinishTile = false;
    public float ballStartTimer;
    public GameObject soundFinish;
    public int prevBallStartCountDownCheck;
    public bool hasClearPathToFinish;

    private bool collided = false;
    /// <summary>
    /// Ensures UpdateBall applies the finish state only once.
    /// </summary>
    private bool ballFinishSet = false;
    void  Start()
	{
        nextWaypoint = transform.position;
        prevWaypoint = transform.position;
	}

    public float GetRollSpeed()
    {
        return rollSpeed;
    }

    public bool GetHasReachedFinish()
    {
        return isReachedFinish;
    }
    
    public bool GetBallOnFinishTile()
    {
        return finishTile;
    }

    public bool GetHasCrashed()
    {
        return crashed;
    }

    public bool GetHasCollided()
    {
        return collided;
    }
    
    /// <summary>
    /// The new segment starts from the ball's current position, so a redirect in the middle of a
    /// segment begins where the ball is and not at the old waypoint.
    /// </summary>
    public void SetNextWaypoint(Vector3 waypoint, bool curveTransition, GameGridDimension currentGridDimension)
    {        
        lerpAmount = 0;
        prevWaypoint = transform.position;
        nextWaypoint = waypoint;    
        curveWayPointTransition = curveTransition;
        gridDimension = currentGridDimension;
    }

    public void SetHasCrashed(bool hasCrashed)
    {
        crashed = hasCrashed;
    }

    public enum RollDirection
    {
        NONE = 0,
        NORTH,
        SOUTH,
        EAST,
        WEST,
        NORTH_EAST,
        NORTH_WEST,
        SOUTH_EAST,
        SOUTH_WEST
    }

    public static bool IsNortherlyDirection(RollDirection actualDirection)
    {
        return (
            actualDirection == RollDirection.NORTH ||
            actualDirection == RollDirection.NORTH_EAST ||
            actualDirection == RollDirection.NORTH_WEST
        );
    }

    public static bool IsSoutherlyDirection(RollDirection actualDirection)
    {
        return (
            actualDirection == RollDirection.SOUTH ||
            actualDirection == RollDirection.SOUTH_EAST ||
            actualDirection == RollDirection.SOUTH_WEST
        );
    }

    public static bool IsWesterlyDirection(RollDirection actualDirection)
    {
        return (
            actualDirection == RollDirection.WEST ||
            actualDirection == RollDirection.NORTH_WEST ||
            actualDirection == RollDirection.SOUTH_WEST
        );
    }

    public void SetFinishTile(bool finish)
    {
        finishTile = finish;
    }

    public static bool IsEasterlyDirection(RollDirection actualDirection)
    {
        return (
            actualDirection == RollDirection.EAST ||
            actualDirection == RollDirection.NORTH_EAST ||
            actualDirection == RollDirection.SOUTH_EAST
        );
    }

    public Transform GetTransform()
    {
        return transform;
    }

    public void StartRolling()
    {
        isRolling = true;
    }

    public Vector3 GetPosition()
    {
        return transform.position;
    }

    public bool IsRolling()
    {
        return isRolling;
    }

    public RollDirection GetRollDirection()
    {
        return currentRollDirection;
    }

    public void SetRollDirection(RollDirection newDirection)
    {
        currentRollDirection = newDirection;
    }

    /// <summary>
    /// The waypoints are shifted along with the position, so the lerp keeps going along the moved
    /// segment instead of pulling the ball back.
    /// </summary>
    public void ShiftWithTile(float shiftX, float shiftY)
    {
        transform.position = new Vector3(transform.position.x + shiftX, transform.position.y + shiftY, transform.position.z);

        prevWaypoint = new Vector3(prevWaypoint.x + shiftX, prevWaypoint.y + shiftY, prevWaypoint.z);
        nextWaypoint = new Vector3(nextWaypoint.x + shiftX, nextWaypoint.y + shiftY, nextWaypoint.z);
    }

    public void SetIsOnFinishTile(bool finishTile)
    {
        isOnFinishTile = finishTile;
    }

    public void SetRollSpeed(float rollSpeed)
    {
        // Ignored once finishTile is set, so the current rate is kept.
        if (!finishTile)
        {
            rate = rollSpeed;
        }
    }

    public void UpdateBall()
    {	
        if (!isRolling)
        {
            return;
        }
        
        if (isOnFinishTile)
        {
            // On a finish tile, a rate of 2 at 60 fps adds 2 × 30 / 60 = 1.0 per frame, so the
            // segment ends in a single frame.
            lerpAmount += (Time.deltaTime * rate * 30);   
        }
        else
        {
            lerpAmount += (Time.deltaTime * rate);
        }

        // Clamping keeps the lerp from going past the target waypoint.
        if (lerpAmount > 1.0f)
        {
            lerpAmount = 1.0f;
        }
        
        if (!curveWayPointTransition)
        {
            transform.position = Vector3.Lerp(prevWaypoint, nextWaypoint, lerpAmount);
        }
        else
        {
            
            // The curve's control point is the segment midpoint pushed sideways. Grid sizes not
            // listed keep both scales at 0, so the control point stays on the segment.
            float midWayPointX = (prevWaypoint.x + nextWaypoint.x) / 2f;
            float midWayPointY = (prevWaypoint.y + nextWaypoint.y) / 2f;
            float scaleX = 0f;
            float scaleY = 0f;

            // Each grid dimension has its own offsets.
            if (gridDimension == GameGridDimension.Grid6x6)
            {
                scaleX = 7f;
                scaleY = 1.5f;
            }
            else if (gridDimension == GameGridDimension.Grid5x5)
            {
                scaleX = 10f;
                scaleY = 1.5f;
            }
            else if (gridDimension == GameGridDimension.Grid4x4)
            {
                scaleX = 10f;
                scaleY = 3.5f;
            }
            // East and west rolls push X by scaleX and Y by scaleY; other directions swap the two
            // offsets. For example, on the 6x6 grid an east roll from (0,0) to (2,-2) gets a
            // midpoint of (1,-1), pushed to (-6,-2.5).
            if (currentRollDirection == RollDirection.EAST || currentRollDirection == RollDirection.WEST)
            {
                if (nextWaypoint.x > prevWaypoint.x)
                {
                    
                    midWayPointX -= 1 * scaleX;
                }
                else
                {
                    midWayPointX += 1 * scaleX;
                }
                if (nextWaypoint.y < prevWaypoint.y)
                {
                    
                    midWayPointY -= 1 * scaleY;
                }
                else
                {
                    midWayPointY += 1 * scaleY;
                }

            }
            else
            {
                if (nextWaypoint.x > prevWaypoint.x)
                {
                    
                    midWayPointX += 1 * scaleY;
                }
                else
                {
                    midWayPointX -= 1 * scaleY;
                }

                if (nextWaypoint.y < prevWaypoint.y)
                {
                    
                    midWayPointY += 1 * scaleX;
                }
                else
                {
                    midWayPointY -= 1 * scaleX;
                }
            }


            Vector3 midWayPoint = new Vector3(midWayPointX, midWayPointY, prevWaypoint.z);

            // Nesting the lerps gives (1-t)²·prev + t(1-t)·mid + t·next, which starts at prev,
            // ends exactly at next and bows toward mid. At t = 0.5 the result is 0.25·prev +
            // 0.25·mid + 0.5·next.
            Vector3 transitionWayPoint = Vector3.Lerp(prevWaypoint, midWayPoint, lerpAmount);
            transform.position = Vector3.Lerp(transitionWayPoint, nextWaypoint, lerpAmount);
        }

        if (finishTile && Vector3.Distance(transform.position, nextWaypoint) < 0.2f && !ballFinishSet)
        {
            SetToFinishState();
        }
    }
    /// <summary>
    /// Stops the ball and marks it as finished; UpdateBall returns early from then on because
    /// isRolling is false.
    /// </summary>
    void SetToFinishState()
    {
        SetRollSpeed(0f);
        ballFinishSet = true;
        isRolling = false;
        isReachedFinish = true;
        Helpers.PlaySound(soundFinish.audio);
    }
	void OnTriggerEnter (Collider other) {
        // If this ball is on a finish tile, or the other ball has already finished, this ball
        // finishes too. Otherwise the contact is only recorded, for callers to read through
        // GetHasCollided.
        if (other.gameObject.tag == "Ball")
        {
            if (finishTile || other.gameObject.GetComponent<Ball>().GetHasReachedFinish())
            {
                SetToFinishState();
                
            }
            else
            {
                collided = true;   
            }
        }
	}

}
