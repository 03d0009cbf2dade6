/*
 * Abstract pooled component that leaves Action to subclasses; its pool lifecycle hooks do nothing.
 */
using UnityEngine;

public abstract class ClickedObject : ContainerComponent
{
    public abstract void Action();


    public override void Init_DontCallMeManually()
    {

    }

    public override void WakeUp_DontCallMeManually()
    {

    }

    public override void Hibernate_DontCallMeManually()
    {

    }
}
