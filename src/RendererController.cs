/*
 * Turns all renderers under the object on while it is awake and off while it is hibernating. They
 * start hidden from Init.
 */
using UnityEngine;

public class RendererController : ContainerComponent
{
    Renderer[] renderers;
    int length;

    public override void Init_DontCallMeManually()
    {
        // The renderers are cached once, including those on inactive children; renderers added
        // later are not included.
        renderers = myTransform.GetComponentsInChildren<Renderer>(true);
        length = renderers.Length;

        hide();
    }

    public override void WakeUp_DontCallMeManually()
    {
        show();
    }

    public override void Hibernate_DontCallMeManually()
    {
        hide();
    }

    void hide()
    {
        for (int i = 0; i < length; i++)
        {
            renderers[i].enabled = false;
        }
    }

    void show()
    {
        for (int i = 0; i < length; i++)
        {
            renderers[i].enabled = true;
        }
    }
}
