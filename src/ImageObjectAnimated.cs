using UnityEngine;

/// <summary>
/// An image whose frames lie in one atlas row: frame n starts n rect widths right of
/// UvCoordinates. It shows DefaultFrame when made and again after every hibernate, until
/// SetFrame picks another.
/// </summary>
public class ImageObjectAnimated : ImageObject
{
	[SerializeField]
	private int defaultFrame;

	private int frame;

	public int DefaultFrame
	{
		get { return this.defaultFrame; }
		set { this.defaultFrame = value; }
	}

	protected override int LeftPixel
	{
		get { return (int)(this.UvCoordinates.x + this.frame * this.UvCoordinates.width); }
	}

	public void SetFrame(int frame)
	{
		this.frame = frame;
		this.Apply();
	}

	public override void Init_DontCallMeManually()
	{
		this.frame = this.defaultFrame;
		base.Init_DontCallMeManually();
	}

	public override void Hibernate_DontCallMeManually()
	{
		base.Hibernate_DontCallMeManually();
		this.frame = this.defaultFrame;
	}
}
