/// <summary>
/// Image object mission preview.
/// </summary>
public class ImageObjectMissionPreview : ImageObject {
	private float Width = 340;
	private float Height = 340;

	/// <summary>
	/// Fixes the UV rectangle at 340 by 340 for every preview image.
	/// </summary>
	public ImageObjectMissionPreview() : base() {
		UvCoordinates.width = Width;
		UvCoordinates.height = Height;
	}
}
