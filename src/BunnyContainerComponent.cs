/*
 * Shows the bunny manager's texture as a pooled image, optionally with a pooled button of the same
 * size at the same offset, and returns both to the pool on hibernate. Wake-up does nothing when no
 * image prefab is set or the texture is missing or has zero width or height.
 */
using UnityEngine;


#pragma warning disable 0649
public class BunnyContainerComponent : FadeableContainerComponent
{
    [SerializeField]
    private GameObject _bunnyImagePrefab;
    [SerializeField]
    private Material _bunnyMaterial;
    [SerializeField]
    private GameObject _dummyButtonPrefab;

    private Container _bunnyImage;
    private Container _button;

    [SerializeField]
    private Vector2 _imageOffset = new Vector2(0f, 0f);

    public override void WakeUp_DontCallMeManually()
    {
        if (_bunnyImagePrefab == null)
        {
            return;
        }

        Texture2D texture = UtilityContainer.Instance.BunnyManager.Texture;
        if (texture == null || texture.width == 0 || texture.height == 0)
        {
            return;
        }

        if (_dummyButtonPrefab != null)
        {
            _button = ObjectPool.Get(_dummyButtonPrefab);
            _button.Button.ButtonSize = new Vector2(texture.width, texture.height);
            _button.WakeUp(transform, _imageOffset);
        }

        // Assigning to the serialized material changes the material itself, so every renderer
        // using it shows this texture.
        _bunnyMaterial.mainTexture = texture;

        _bunnyImage = ObjectPool.Get(_bunnyImagePrefab);
        // The source rectangle spans the whole texture, e.g. a 256x128 texture gives y 128, height
        // 128 and width 256.
        _bunnyImage.ImageObject.UvCoordinates.y = texture.height;
        _bunnyImage.ImageObject.UvCoordinates.height = texture.height;
        _bunnyImage.ImageObject.UvCoordinates.width = texture.width;
        _bunnyImage.Image.SetImageSize(new Vector2(texture.width, texture.height));
        _bunnyImage.WakeUp(transform, _imageOffset);
    }

    public override void Hibernate_DontCallMeManually()
    {
        // Nulling each field after returning it means a second hibernate returns nothing twice.
        if (_bunnyImage != null)
        {
            _bunnyImage.ReturnToPool();
            _bunnyImage = null;
        }

        if (_button != null)
        {
            _button.ReturnToPool();
            _button = null;
        }
    }
}
#pragma warning restore 0649
