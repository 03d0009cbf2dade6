/*
 * Pooled floating text label. ShowMessage builds a rising, fading text at a world position once
 * per wake-up, and Update returns the object to the pool 1.7 seconds after wake-up.
 */
using UnityEngine;


public class PopupString : ContainerComponent 
{
    /// <summary>
    /// Used both by the pool timer and by the text's own LifeTime, so the two end together.
    /// </summary>
    private const float Lifetime = 1.7f;
    private float _timer = 0;
    private bool _isCreated = false;
    
	//Constructor
	public PopupString()
	{
	}
	
	public override void Init_DontCallMeManually()
	{

	}

	public override void WakeUp_DontCallMeManually()
	{
        _timer = 0;
        _isCreated = false;
	}

	public override void Hibernate_DontCallMeManually()
	{

	}


	private void Update() 
	{
		_timer += Time.deltaTime;

        if (_timer > Lifetime)
        {
            ReturnToPool();
        }
	}

    public void ShowMessage(string message, Vector3 worldPosition, Vector3 offset, Color color)
    {
        // Further calls before the next wake-up are ignored, so each wake-up shows a single
        // message.
        if (!_isCreated)
        {
            myTransform.position = worldPosition;
            ToolkitTextComponent txtComp = Strings.Create(message, myTransform, offset, HorizontalAlign.Left,
                                                          VerticalAlign.Center, FontType.Small, 1);
            txtComp.MoveSpeed = new Vector2(0, 30);
            txtComp.LifeTime = Lifetime;
            txtComp.Mesh.color = color;
            txtComp.FadeTime = 0.3f;
            if(!Main.IsIphoneVersion)
                txtComp.ScaleJump = true;
            txtComp.DrawLayer = SpriteLayer.l0_Craters;
            txtComp.Commit();
            _isCreated = true;
        }

    }
}
