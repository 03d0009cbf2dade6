/*
 * Builds the restart panel's background once at Init from the Background prefab, parents it under
 * this block and sizes its image to 681 by 382. Waking the block wakes that background under this
 * transform again, and hibernating disables it. With no Background prefab set, every later step
 * does nothing.
 */
using UnityEngine;

public class RestartBlock : ContainerComponent
{
    public GameObject Background;
    public GameObject ButtonObject;
    
    private Container background;
    private Container buttonObject;
    
    private Vector2 backgroundSize = new Vector2(681, 382);

    public override void Init_DontCallMeManually()
    {
        InitBackground();
    }

    public override void WakeUp_DontCallMeManually()
    {
        if (background != null)
        {
            background.WakeUp(myTransform);
        }
    }

    public override void Hibernate_DontCallMeManually()
    {
        if (background != null)
        {
            background.Disable();
        }
    }

    private void InitBackground()
    {
        if (Background == null)
        {
            return;
        }

        background = ObjectPool.Get(Background);
        background.myTransform.parent = myTransform;
        if (background.Image != null)
        {
            background.Image.SetImageSize(backgroundSize);
        }
    }
}
