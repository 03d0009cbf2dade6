/*
 * Plain data for a touch event: finger id, screen position, movement delta and drag time.
 */
using UnityEngine;

public class TouchEventArgs
{
	public TouchEventArgs()
	{
	}
	public float DragTime
	{
		get;
		set;
	}
	public int FingerId
	{
		get;
		set;
	}
	public Vector3 DeltaPosition
	{
		get;
		set;
	}
	public Vector2 Position
	{
		get;
		set;
	}
}
