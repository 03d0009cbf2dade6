/*
 * Builds a horizontal bar from pooled left and right end pieces, with an optional stretched middle
 * piece whose width is AdditionalWidth. AdditionalWidth must be set before waking.
 */
using UnityEngine;

public class HudMenuMextWaveBackground : ContainerComponent
{
	public GameObject LeftPartPrefab;
	public GameObject AdditionalPartPrefab;
	public GameObject RightPartPrefab;
	
	public int AdditionalWidth {get; set;}
	
	private Container _leftPart = null;
	private Container _rightPart = null;
	private Container _additionalPart = null;
	
	public override void Init_DontCallMeManually()
	{
	}
	
	public override void WakeUp_DontCallMeManually()
	{
		Vector3 leftPosition = Vector3.zero;
		Vector3 rightPosition = Vector3.zero;
		Vector3 additionalPosition = Vector3.zero;
		
		_leftPart = ObjectPool.Get(LeftPartPrefab);
		_rightPart = ObjectPool.Get(RightPartPrefab);
		if (AdditionalWidth == 0)
		{
			// Ends are placed by their centres. Example: left 40 and right 20 wide put the right
			// end at x 30.
			rightPosition.x = _leftPart.ImageObject.spriteSizeOnscreen.x / 2f + _rightPart.ImageObject.spriteSizeOnscreen.x / 2f;
		}
		else
		{
			// With the same ends and a width of 100, the right end moves to x 130 and the middle
			// centres at x 70, spanning 20 to 120.
			rightPosition.x = _leftPart.ImageObject.spriteSizeOnscreen.x / 2f + _rightPart.ImageObject.spriteSizeOnscreen.x / 2f + AdditionalWidth;
			additionalPosition.x = _leftPart.ImageObject.spriteSizeOnscreen.x / 2f + AdditionalWidth / 2f;
			_additionalPart = ObjectPool.Get(AdditionalPartPrefab);
			_additionalPart.ImageObject.SetImageSize(new Vector2(AdditionalWidth, _additionalPart.ImageObject.spriteSizeOnscreen.y));
		}
		
		_leftPart.WakeUp(this.myTransform, leftPosition);
		_rightPart.WakeUp(this.myTransform, rightPosition);
		if (additionalPosition != Vector3.zero)
			_additionalPart.WakeUp(this.myTransform, additionalPosition);
	}
	
	public override void Hibernate_DontCallMeManually()
	{
		// Every part is returned to the pool and nulled, so the next wake-up builds the bar
		// afresh.
		_leftPart.ReturnToPool();
		_rightPart.ReturnToPool();
		if (_additionalPart != null)
			_additionalPart.ReturnToPool();
		_leftPart = null;
		_additionalPart = null;
		_rightPart = null;
	}
}
