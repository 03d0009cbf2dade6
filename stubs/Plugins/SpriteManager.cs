// Stand-in for the community SpriteManager script and its Sprite class (the project's extended
// copy, with InitInstance, getCameraTransform, SetDrawLayer and RequestTransform): headless,
// written from the game's calls. Sprites hold their values and draw nothing.
using UnityEngine;

public class SpriteManager : MonoBehaviour
{
    private Material material;
    private Transform cameraTransform;

    public void InitInstance(Material material, Transform cameraTransform)
    {
        this.material = material;
        this.cameraTransform = cameraTransform;
    }

    public Transform getCameraTransform()
    {
        return cameraTransform;
    }

    /// <summary>
    /// A sprite of width x height world units on the client object, showing the atlas pixels whose
    /// left edge is leftPixelX and whose bottom edge is bottomPixelY (counted from the top).
    /// </summary>
    public Sprite AddSprite(GameObject client, float width, float height,
                            int leftPixelX, int bottomPixelY, int pixelWidth, int pixelHeight, bool billboarded)
    {
        var sprite = new Sprite();
        sprite.clientTransform = client.transform;
        sprite.SetSizeXY(width, height);
        sprite.lowerLeftUV = PixelCoordToUVCoord(leftPixelX, bottomPixelY);
        sprite.billboarded = billboarded;
        return sprite;
    }

    /// <summary>Atlas pixel (origin top left) to texture UV (origin bottom left).</summary>
    public Vector2 PixelCoordToUVCoord(int x, int y)
    {
        Texture texture = material != null ? material.mainTexture : null;
        float width = texture != null && texture.width > 0 ? texture.width : 1f;
        float height = texture != null && texture.height > 0 ? texture.height : 1f;
        return new Vector2(x / width, 1f - y / height);
    }
}

public class Sprite
{
    public Transform clientTransform;
    public bool hidden;
    public bool billboarded;
    public Vector2 lowerLeftUV;
    public float width;
    public float height;
    public Color color = Color.white;
    public int drawLayer;

    public void SetSizeXY(float width, float height)
    {
        this.width = width;
        this.height = height;
    }

    public void SetColor(Color color)
    {
        this.color = color;
    }

    public void SetDrawLayer(int layer)
    {
        drawLayer = layer;
    }

    // The sprite would be re-placed from clientTransform; nothing is drawn here.
    public void RequestTransform()
    {
    }
}
