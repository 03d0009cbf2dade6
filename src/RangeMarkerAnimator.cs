/*
 * Grows an object's horizontal scale from zero to one after each wake-up, at growSpeed units per
 * second, with the height kept at one.
 */
using UnityEngine;

public class RangeMarkerAnimator : ContainerComponent
{
    public float growSpeed = 2.0f;


    /// <summary>
    /// Starts below zero so growth is delayed. With growSpeed 2, scale passes 0 after 0.25 s and
    /// reaches 1 at 0.75 s; until then the object stays at the zero width set in WakeUp.
    /// </summary>
    float scale = -0.5f;

    public override void Init_DontCallMeManually()
    {
    }

    public override void WakeUp_DontCallMeManually()
    {
        scale = -0.5f;
        myTransform.localScale = new Vector3(0, 1, 0);
    }
    
    public override void Hibernate_DontCallMeManually()
    {
        
    }

    void Update()
	{

		if (scale < 1)
		{
			scale += growSpeed * Time.deltaTime;
			// Negative values are not applied, which holds the zero width during the delay; values
			// past 1 are clamped to 1.
			if (scale > 0)
			{
				if (scale > 1)
				{
					scale = 1;
				}
				myTransform.localScale = new Vector3(scale, 1, scale);
			}
				
		}
	}

	/// <summary>
	/// Skips the delay: the next Update grows the scale again from zero.
	/// </summary>
	public void reset()
	{
		scale = 0;
	}
}
