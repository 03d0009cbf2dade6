/*
 * Draws a horizontal gauge from four sprites taken from the GUI_Sprites1 sprite sheet: a colored
 * value strip and a white frame made of a left cap, a stretched middle and a right cap. The
 * constructor builds all four pieces once. Callers then move and resize them every frame through
 * SetPositionAndValue, and show or hide them together through Hidden.
 */
using System;
using UnityEngine;

public class BorderBar
{
    /// <summary>
    /// Source rectangle sizes in texels on the sheet: frame pieces are 7 high, the caps are 4 wide
    /// and the middle piece is 48 wide.
    /// </summary>
    private const int TexHeight  = 7;
    private const int TexBorderWidth = 4;
    private const int TexMiddleWidth = 48;

    /// <summary>
    /// Sheet coordinates of the frame's left cap and of the 3x3 patch that is stretched into the
    /// value strip. The strip is drawn 3 units high whatever the frame height is.
    /// </summary>
    private const int TexCoordX = 1;
    private const int TexCoordY = 536;
    private const int TexValueX = 57;
    private const int TexValueY = 534;
    private const int TexValueWidth = 3;
    private const int TexValueHeight = 3;
    private const int ValueHeight = 3;
    
    private readonly Sprite _leftCornerSprite;
    private readonly Sprite _rightCornerSprite;
    private readonly Sprite _middleSprite;
    private readonly Sprite _valueBarSprite;
    private bool _hidden;
    /// <summary>
    /// Width of the stretched middle piece: the full bar width minus both caps, so a width of 54
    /// gives 46.
    /// </summary>
    private float _middleWidth;
    public  BorderBar(float width, float height, string name, int drawLayer, Color color)
    {
        _middleWidth = width - TexBorderWidth * 2;
        var holderGo = new GameObject(String.Format("{0} holder", name));
        holderGo.transform.parent = Sprites.Get(SpriteMaterials.GUI_Sprites1).transform;
        // The strip takes the caller's color on drawLayer, while the frame pieces are white on
        // drawLayer+1. It starts at the full bar width, and SetPositionAndValue resizes it later.
        _valueBarSprite = Sprites.Get(SpriteMaterials.GUI_Sprites1).AddSprite(holderGo, width, ValueHeight, TexValueX, TexValueY, 
                                                                              TexValueWidth, TexValueHeight, true);
        _valueBarSprite.SetColor(color);
        _valueBarSprite.SetDrawLayer(drawLayer);
        var leftGo = new GameObject(String.Format("{0} left", name));
        leftGo.transform.parent = Sprites.Get(SpriteMaterials.GUI_Sprites1).transform;
        _leftCornerSprite = Sprites.Get(SpriteMaterials.GUI_Sprites1).AddSprite(leftGo, TexBorderWidth, height, TexCoordX, TexCoordY, 
                                                                                TexBorderWidth, TexHeight, true);
        _leftCornerSprite.SetColor(Color.white);
        _leftCornerSprite.SetDrawLayer(drawLayer+1);
        var rightGo = new GameObject(String.Format("{0} right", name));
        rightGo.transform.parent = Sprites.Get(SpriteMaterials.GUI_Sprites1).transform;
        // The right cap is cut from sheet x = 1 + 4*3 + 48 = 61.
        _rightCornerSprite = Sprites.Get(SpriteMaterials.GUI_Sprites1).AddSprite(rightGo, TexBorderWidth, height, TexCoordX + TexBorderWidth*3 + TexMiddleWidth, TexCoordY, 
                                                                                 TexBorderWidth, TexHeight, true);
        _rightCornerSprite.SetColor(Color.white);
        _rightCornerSprite.SetDrawLayer(drawLayer+1);
        var middleGo = new GameObject(String.Format("{0} middle", name));
        middleGo.transform.parent = Sprites.Get(SpriteMaterials.GUI_Sprites1).transform;
        // The middle piece maps the 48-texel source onto _middleWidth units.
        _middleSprite = Sprites.Get(SpriteMaterials.GUI_Sprites1).AddSprite(middleGo, _middleWidth, height, TexCoordX + TexBorderWidth, TexCoordY, 
                                                                            TexMiddleWidth, TexHeight, true);
        _middleSprite.SetColor(Color.white);
        _middleSprite.SetDrawLayer(drawLayer+1);
    }

    public bool Hidden
    {
        get { return _hidden; }
        set 
        { 
            // The sprites are touched only when the value actually changes, and all four share
            // this one flag.
            if (_hidden != value)
            {
                _hidden = value;
                _leftCornerSprite.hidden  = _hidden;
                _rightCornerSprite.hidden = _hidden;
                _middleSprite.hidden      = _hidden;
                _valueBarSprite.hidden     = _hidden;
            }
        }
    }

    /// <summary>
    /// Centers the middle piece on newPosition and places each cap (_middleWidth+4)/2 to either
    /// side, so each cap sits flush against an edge of the middle. With _middleWidth 46 the caps go
    /// to x-25 and x+25. The strip is sized to newSize units and anchored at the middle piece's
    /// left edge.
    /// </summary>
    public void SetPositionAndValue(Vector3 newPosition, int newSize)
    {
        if (_middleSprite != null && _leftCornerSprite != null && _rightCornerSprite != null &&
           _middleSprite.clientTransform != null && _leftCornerSprite.clientTransform != null && _rightCornerSprite.clientTransform != null)
        {
            _middleSprite.clientTransform.position = newPosition;
            var positionLeftBorder = new Vector2(newPosition.x - (_middleWidth + TexBorderWidth)/2f, newPosition.y);
            _leftCornerSprite.clientTransform.position = positionLeftBorder;
            var positionRightBorder = new Vector2(newPosition.x + (_middleWidth + TexBorderWidth)/2f, newPosition.y);
            _rightCornerSprite.clientTransform.position = positionRightBorder;
            // The strip's center is the middle piece's left edge plus half of newSize, rounded.
            // For width 46 the left edge is x-23, so newSize 20 gives x-13, and the next line
            // shifts it a further 2 units left.
            var barPosition = new Vector2(Mathf.Round(newPosition.x - (_middleWidth - newSize)/2f), newPosition.y);
            _valueBarSprite.clientTransform.position = new Vector3(barPosition.x -2f, barPosition.y, 0f);
            _valueBarSprite.SetSizeXY(newSize, _valueBarSprite.height);
            // Each sprite is asked to refresh its transform after its position or size has
            // changed.
            _valueBarSprite.RequestTransform();
            _leftCornerSprite.RequestTransform();
            _rightCornerSprite.RequestTransform();
            _middleSprite.RequestTransform();
        }
    }
}
