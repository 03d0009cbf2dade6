using UnityEngine;

/// <summary>
/// A single atlas sprite image, reached through Container.ImageObject. The sprite is made at
/// Init, so the size can be read right after ObjectPool.Get; it shows while the container is
/// awake. With an anchor set, the image follows that 3-D object every frame.
/// </summary>
public class ImageObject : ImageBase
{
	public bool billboarded;
	public Transform anchor;				// 3-D object the image follows, or null
	public Vector3 worldAnchorOffset;		// added to the anchor's position

	private SpriteManager spriteManager;
	private Sprite sprite;

	/// <summary>
	/// Left edge in the atlas of the pixels shown.
	/// </summary>
	protected virtual int LeftPixel
	{
		get { return (int)this.UvCoordinates.x; }
	}

	/// <summary>
	/// Re-places the sprite after the object was moved or rotated by hand.
	/// </summary>
	public void RequestTransform()
	{
		this.sprite.RequestTransform();
	}

	protected override void Apply()
	{
		this.sprite.SetSizeXY(this.width, this.height);
		this.sprite.lowerLeftUV = this.spriteManager.PixelCoordToUVCoord(this.LeftPixel, (int)this.UvCoordinates.y);
		this.sprite.billboarded = this.billboarded;
		this.sprite.SetDrawLayer((int)this.ImageLayer);
		this.sprite.SetColor(this.ImageColor);
	}

	public override void Init_DontCallMeManually()
	{
		this.spriteManager = Sprites.Get(this.Material);
		this.sprite = this.spriteManager.AddSprite(this.gameObject, this.width, this.height,
			this.LeftPixel, (int)this.UvCoordinates.y, (int)this.UvCoordinates.width, (int)this.UvCoordinates.height,
			this.billboarded);
		this.sprite.SetDrawLayer((int)this.ImageLayer);
		this.sprite.SetColor(this.ImageColor);
		this.sprite.hidden = true;
	}

	public override void WakeUp_DontCallMeManually()
	{
		// Values set between Get and WakeUp (size, rect, layer, billboarding) are taken here.
		this.Apply();
		this.sprite.hidden = false;
		this.sprite.RequestTransform();
	}

	public override void Hibernate_DontCallMeManually()
	{
		this.sprite.hidden = true;
	}

	private void LateUpdate()
	{
		if (this.anchor == null)
			return;

		Vector3 position = this.anchor.position + this.worldAnchorOffset;
		// Interface sprites (layer 8) are placed where the game camera sees the anchor.
		if (this.spriteManager.gameObject.layer == 8)
		{
			position = CameraGUI.Get().ViewportToWorldPoint(CameraGame.Get().WorldToViewportPoint(position));
			position.z = this.myTransform.position.z;
		}
		this.myTransform.position = position;
		this.sprite.RequestTransform();
	}
}
