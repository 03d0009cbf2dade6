using UnityEngine;

/// <summary>
/// Common base of the image parts (ImageObject, ImageBlock), reached through Container.Image.
/// It holds what an image shows: the atlas and the pixel rect in it, the size on screen, the
/// draw layer and the colour. The parts put these values on their sprites in Apply. The Blinker
/// and Fader are made on first use and run in Update while the image is awake.
/// </summary>
public class ImageBase : ContainerComponent, IBlinkable, IFadeable, IAlphaChangable
{
	public SpriteMaterials Material = SpriteMaterials.GUI_Sprites1;
	public Rect UvCoordinates;			// pixel rect in the atlas; y is its bottom edge counted from the top
	public Vector2 spriteSizeOnscreen;	// zero: the size of UvCoordinates
	public SpriteLayer ImageLayer = SpriteLayer.l21_MenuBackgrounds;	// applied at Init and WakeUp
	public Color ImageColor = Color.white;

	private Blinker blinker;
	private Fader fader;

	/// <summary>
	/// Width on screen: the size last set, or the atlas rect's.
	/// </summary>
	public float width
	{
		get { return this.spriteSizeOnscreen == Vector2.zero ? this.UvCoordinates.width : this.spriteSizeOnscreen.x; }
	}

	public float height
	{
		get { return this.spriteSizeOnscreen == Vector2.zero ? this.UvCoordinates.height : this.spriteSizeOnscreen.y; }
	}

	public Blinker Blinker
	{
		get { return this.blinker ?? (this.blinker = new Blinker(this)); }
	}

	public Fader Fader
	{
		get { return this.fader ?? (this.fader = new Fader(this)); }
	}

	public float CurrentAlpha
	{
		get { return this.ImageColor.a; }
	}

	/// <summary>
	/// The size is kept by this instance, also across later wake-ups.
	/// </summary>
	public void SetImageSize(Vector2 size)
	{
		this.spriteSizeOnscreen = size;
		this.Apply();
	}

	public void SetColor(Color color)
	{
		this.ImageColor = color;
		this.Apply();
	}

	public void SetAlpha(float alpha)
	{
		this.ImageColor.a = alpha;
		this.Apply();
	}

	/// <summary>
	/// Puts the values held onto the sprites; a bare image has none.
	/// </summary>
	protected virtual void Apply()
	{
	}

	public override void Init_DontCallMeManually()
	{
	}

	public override void WakeUp_DontCallMeManually()
	{
	}

	public override void Hibernate_DontCallMeManually()
	{
	}

	private void Update()
	{
		if (this.blinker != null)
			this.blinker.Update();
		if (this.fader != null)
			this.fader.Update();
	}
}
