/// <summary>
/// A single atlas sprite image, reached through Container.ImageObject.
/// </summary>
public abstract class ImageObject : ImageBase
{
}
