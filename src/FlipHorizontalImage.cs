/*
 * Builds a horizontally symmetric image from one half-image prefab. Two copies are placed side by
 * side, with the right one turned 180 degrees about Y so it mirrors the left, and Size reports the
 * combined width. When Const.ScreenWidthDelta is positive and a filler prefab is set, two filler
 * strips extend the image outward on both sides. Hibernate returns every piece and resets Size to
 * zero.
 */
using UnityEngine;

public class FlipHorizontalImage : ContainerComponent
{
    [SerializeField]
    private GameObject _leftPartImagePrefab;

    [SerializeField]
    private GameObject _fillerImagePrefab;

    private Container _leftPart;
    private Container _rightPart;

    private Container _leftFiller;
    private Container _rightFiller;

    public Vector2 Size { get; private set; }

    public override void Init_DontCallMeManually()
    {
    }

    public override void WakeUp_DontCallMeManually()
    {
        _leftPart = ObjectPool.Get(_leftPartImagePrefab);
        _rightPart = ObjectPool.Get(_leftPartImagePrefab);

        var leftImageObject = _leftPart.myGameObject.GetComponent<ImageObject>();
        var rightImageObject = _rightPart.myGameObject.GetComponent<ImageObject>();

        leftImageObject.billboarded = rightImageObject.billboarded = false;

        // A zero spriteSizeOnscreen falls back to the UV rectangle's size for the half's width and
        // height.
        float width = leftImageObject.spriteSizeOnscreen == Vector2.zero
            ? leftImageObject.UvCoordinates.width
            : leftImageObject.spriteSizeOnscreen.x;
        float height = leftImageObject.spriteSizeOnscreen == Vector2.zero
            ? leftImageObject.UvCoordinates.height
            : leftImageObject.spriteSizeOnscreen.y;
        Size = new Vector2(width * 2, height);
        // The halves are centred at ±width/2, so they meet at the origin. A 100-wide half gives
        // centres at -50 and 50 and a Size of (200, height).
        _leftPart.WakeUp(myTransform, new Vector3(-width/2, 0f, 0f));
        _rightPart.WakeUp(myTransform, new Vector3(width/2, 0f, 0f));


        _rightPart.myTransform.localEulerAngles = new Vector3(0f, 180f, 0f);

        if (Const.ScreenWidthDelta > 0f && _fillerImagePrefab != null)
        {
            _leftFiller = ObjectPool.Get(_fillerImagePrefab);
            _rightFiller = ObjectPool.Get(_fillerImagePrefab);

            var fillerWidth = 256f;
            var fillerHeight = height;

            _leftFiller.Image.SetImageSize(new Vector2(fillerWidth, fillerHeight));
            _rightFiller.Image.SetImageSize(new Vector2(fillerWidth, fillerHeight));
            
            // Fillers are 256 wide and centred at ±(width + 128), so their inner edges sit on the
            // halves' outer edges. With width 100, the filler centres are at -228 and 228.
            _leftFiller.WakeUp(myTransform, new Vector3(-width - fillerWidth/2, 0f, 0f));
            _rightFiller.WakeUp(myTransform, new Vector3(width + fillerWidth/2, 0f, 0f));
        }
    }

    public override void Hibernate_DontCallMeManually()
    {
        if (_leftPart != null)
        {
            _leftPart.ReturnToPool();
            _leftPart = null;
        }

        if (_rightPart != null)
        {
            _rightPart.ReturnToPool();
            _rightPart = null;
        }

        if (_leftFiller != null)
        {
            _leftFiller.ReturnToPool();
            _leftFiller = null;
        }

        if (_rightFiller != null)
        {
            _rightFiller.ReturnToPool();
            _rightFiller = null;
        }

        Size = new Vector2(0, 0);
    }
}
