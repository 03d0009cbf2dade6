/*
 * Shows a flat crater decal taken from a shared sprite sheet, with the frame picked by planet
 * type, and fades it out before returning it to the pool.
 */
using UnityEngine;
using System;

public class CraterController : ContainerComponent
{
	public Vector2 LeftBottomPixelCoord;
	public Vector2 FramePixelSize;
	
	public float AlphaDecreaseSpeed = 0.025f;
	public float Size = 15f;

	#region unity
	private Color myColor;
	private Sprite sprite;

	public override void Init_DontCallMeManually()
	{
		myTransform.eulerAngles = new Vector3(90, 0, 0);

		// Frame columns sit side by side, one per planet type: with a 64-pixel frame, planet type
		// 2 reads 128 pixels to the right of LeftBottomPixelCoord.
		sprite = Sprites.Get(SpriteMaterials.Fx_Alphablend).AddSprite(gameObject,
			1f, 1f, //size
			(int)LeftBottomPixelCoord.x + (int)FramePixelSize.x * (int)GamePlay.PlanetType, (int)LeftBottomPixelCoord.y,
			(int)FramePixelSize.x, (int)FramePixelSize.y,
			false);

		sprite.SetDrawLayer(1);

		sprite.hidden = true;
	}
	
	public override void WakeUp_DontCallMeManually()
	{
		sprite.hidden = false;
		float size = UnityEngine.Random.Range(Size * 0.8f, Size);
		sprite.SetSizeXY(size, size);
		myColor = Color.white;
		sprite.SetColor(myColor);
		sprite.RequestTransform();
	}
	
	public override void Hibernate_DontCallMeManually()
	{
		sprite.hidden = true;
	}
	#endregion


	void Update()
	{
		// Alpha drops linearly over time; at the default 0.025 per second a fresh decal lasts 40
		// seconds.
		myColor.a -= AlphaDecreaseSpeed * Time.deltaTime;
		sprite.SetColor(myColor);

		if (myColor.a <= 0f)
		{
			ReturnToPool();
		}
	}	
}
