/*
 * Clicked object that holds an upgrade menu class name; its Action does nothing.
 */
using UnityEngine;

public class ClickedTurret : ClickedObject
{
    public string UpgradeMenuClassName;

    public override void Action()
    {
        
    }
}
