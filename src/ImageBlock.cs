using UnityEngine;

/// <summary>
/// A window background that stretches to any size: the atlas rect is cut into three columns and
/// three rows, the corners keep BorderSize pixels on screen, the edges stretch along their length
/// and the middle fills the rest. Each of the nine pieces is a sprite on its own child object.
/// </summary>
public class ImageBlock : ImageBase
{
	public float BorderSize = 8;		// pixels at each edge of the rect that do not stretch

	private Sprite[] pieces;			// row by row from the top left

	protected override void Apply()
	{
		float border = this.BorderSize;
		// Screen sizes and centres of the columns (left to right) and rows (top to bottom).
		float[] widths = { border, this.width - 2 * border, border };
		float[] heights = { border, this.height - 2 * border, border };
		float[] xs = { (border - this.width) / 2, 0, (this.width - border) / 2 };
		float[] ys = { (this.height - border) / 2, 0, (border - this.height) / 2 };

		for (int row = 0; row < 3; row++)
		{
			for (int column = 0; column < 3; column++)
			{
				Sprite piece = this.pieces[row * 3 + column];
				piece.clientTransform.localPosition = new Vector3(xs[column], ys[row], 0);
				piece.SetSizeXY(widths[column], heights[row]);
				piece.SetDrawLayer((int)this.ImageLayer);
				piece.SetColor(this.ImageColor);
				piece.RequestTransform();
			}
		}
	}

	public override void Init_DontCallMeManually()
	{
		float border = this.BorderSize;
		Rect rect = this.UvCoordinates;
		// Atlas left edges and widths of the columns, bottom edges (counted from the top) and
		// heights of the rows.
		float[] lefts = { rect.x, rect.x + border, rect.xMax - border };
		float[] pixelWidths = { border, rect.width - 2 * border, border };
		float[] bottoms = { rect.y - rect.height + border, rect.y - border, rect.y };
		float[] pixelHeights = { border, rect.height - 2 * border, border };

		SpriteManager spriteManager = Sprites.Get(this.Material);
		this.pieces = new Sprite[9];
		for (int row = 0; row < 3; row++)
		{
			for (int column = 0; column < 3; column++)
			{
				GameObject holder = new GameObject(this.name + " piece " + (row * 3 + column));
				holder.layer = this.gameObject.layer;
				holder.transform.parent = this.myTransform;
				Sprite piece = spriteManager.AddSprite(holder, 0, 0,
					(int)lefts[column], (int)bottoms[row], (int)pixelWidths[column], (int)pixelHeights[row], false);
				piece.hidden = true;
				this.pieces[row * 3 + column] = piece;
			}
		}
		this.Apply();
	}

	public override void WakeUp_DontCallMeManually()
	{
		// The size and layer set between Get and WakeUp are taken here.
		this.Apply();
		for (int i = 0; i < this.pieces.Length; i++)
		{
			this.pieces[i].hidden = false;
		}
	}

	public override void Hibernate_DontCallMeManually()
	{
		for (int i = 0; i < this.pieces.Length; i++)
		{
			this.pieces[i].hidden = true;
		}
	}
}
