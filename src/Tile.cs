/*
 * Base class for tiles a ball rolls through. Every query returns a closed default (no entry, not
 * finish or curved, direction NONE, zero waypoint), so each subclass overrides only what it
 * supports.
 */
using UnityEngine;

public class Tile : MonoBehaviour
{
	/// <summary>
	/// Added past the tile's half-width or half-height, so waypoints lie beyond the tile edge.
	/// </summary>
	public const float transitionBuffer = 1.0f;
	
	public bool IsFixed { get; set; }
	
	public Tile()
	{
	}
	
	public Tile(bool isFixed)
	{
		this.IsFixed = isFixed;
	}
	
	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
	
	public virtual bool CanEnterFromDirection(Ball.RollDirection ballDirection) 
	{
		return false;
	}
	
	public virtual bool IsFinishTile()
	{
		return false;
	}
	
	public virtual bool IsCurvedTile()
	{
		return false;
	}
	
	public virtual Ball.RollDirection GetNewRollDirection(Ball.RollDirection entryDirection)
	{
		return Ball.RollDirection.NONE;
	}
	
	public virtual Vector3 GetNextWaypoint(Ball.RollDirection ballDirection, Vector3 tilePos, float tileWidth, float tileHeight)
	{
		return new Vector3(0, 0, 0);
	}
}
