/*
 * Gives a bar a random height and width the first time they are read, then pulses its height up
 * and down forever. The bar's base stays at local y = 0.
 */
using System;
using UnityEngine;

public class RangeMarkerBlockAnimator : MonoBehaviour
{

	/// <summary>
	/// Zero marks the value as not yet chosen; the Height property picks it lazily.
	/// </summary>
	private float height = 0;
	
	private float width = 0;
	
	private Transform myTransform;
	
	/// <summary>
	/// +1 while growing and -1 while shrinking.
	/// </summary>
	private float scaleDirection = 1;

	public float Height {
		get { 
			if (height == 0)
			{
				// Picks a height between 0.1 and 0.8 once; later reads return the same value.
				height = UnityEngine.Random.Range(0.1f, 0.8f);
			}
			return height;
		}
	}
	
	public float Width {
		get { 
			if (width == 0)
			{
				// Picks a width between 0.05 and 0.1 once.
				width = UnityEngine.Random.Range(0.05f, 0.1f);
			}
			return width;
		}
	}
	
	/// <summary>
	/// Treats Width as half of a chord on a unit circle. For example, a width of 0.1 gives
	/// 2·asin(0.1), about 0.2 radians.
	/// </summary>
	public float Angle {
		get { 
			float halfBase = Width;
			return Mathf.Asin(halfBase) * 2;
		}
	}

	void Start ()
	{
		myTransform = transform;
		// Reading Height here fills the height field that Update later reads directly, so Start
		// must run first.
		transform.localScale = new Vector3(0, Height, Width);
	}
	
	void Update ()
	{	
		// Turns around below 0.02 going down and above the chosen height going up, so the pulse
		// overshoots each limit by up to one frame's step.
		if (myTransform.localScale.y < 0.02f && scaleDirection < 0)
		{
			scaleDirection = 1;
		}
		
		if (myTransform.localScale.y > height && scaleDirection > 0)
		{
			scaleDirection = -1;
		}
		
		myTransform.localScale += new Vector3(0, scaleDirection * Time.deltaTime * 0.4f, 0);
		// Moves the centre to half the height, so the bar grows upward from its base instead of in
		// both directions.
		myTransform.localPosition = new Vector3(myTransform.localPosition.x, myTransform.localScale.y / 2, myTransform.localPosition.z);
	}
}
