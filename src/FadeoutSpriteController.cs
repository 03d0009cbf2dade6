/*
 * Shows a pooled sprite that fades in from transparent to opaque at FadeinSpeed alpha per second,
 * then fades out at FadeoutSpeed and returns itself to the pool at zero alpha. With the defaults 2
 * and 0.25, that is 0.5 seconds in and 4 seconds out.
 */
using UnityEngine;

public class FadeoutSpriteController : ContainerComponent {
	private Sprite sprite;
	public SpriteMaterials SpriteMaterial = SpriteMaterials.Fx_Alphablend;
	public Vector2 LeftBottomPixelCoord = Vector2.zero;
	public Vector2 FramePixelSize = Vector2.zero;
	private Color color = Color.white;
	public float FadeinSpeed = 2f;
	public float FadeoutSpeed = 0.25f;
	private bool fadein = true;


	public override void Init_DontCallMeManually () {
		// Sprite width is 1 and its height follows the frame's aspect, so a 64x32 pixel frame
		// gives height 0.5.
		float framePixelSizeHeightRatio = FramePixelSize.y / FramePixelSize.x;
		sprite = Sprites.Get (SpriteMaterial).AddSprite (gameObject, 1f, framePixelSizeHeightRatio,
		                                                                                  (int)LeftBottomPixelCoord.x, (int)LeftBottomPixelCoord.y,  (int)FramePixelSize.x,  (int)FramePixelSize.y, false);
		sprite.SetDrawLayer(0);
		sprite.hidden = true;
	}

	public override void WakeUp_DontCallMeManually () {
		sprite.hidden = false;
		color = new Color(1, 1, 1 ,0);
		sprite.SetColor(color);
		sprite.RequestTransform();
		fadein = true;
	}

	public override void Hibernate_DontCallMeManually () {
		sprite.hidden = true;
	}

	public void Update () {
		if (fadein) {
			color.a += Time.deltaTime * FadeinSpeed;
			if (color.a < 1) {
				sprite.SetColor(color);
			} else {
				// Clamping makes the last color sent exactly opaque, since the step may overshoot
				// 1.
				color.a = 1;
				sprite.SetColor(color);
				fadein = false;
			}
		} else {
			color.a -= Time.deltaTime * FadeoutSpeed;
			if (color.a > 0) {
				sprite.SetColor(color);
			} else {
				color.a = 0;
				sprite.SetColor(color);
				ReturnToPool();
			}
		}
	}
}
