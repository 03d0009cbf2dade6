/// <summary>
/// Common base of the image parts (ImageObject, ImageBlock), reached through Container.Image.
/// </summary>
public abstract class ImageBase : ContainerComponent
{
}
