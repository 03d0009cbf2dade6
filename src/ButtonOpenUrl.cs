using System;
using UnityEngine;

using Uri = System.Uri;

/// <summary>
/// Button with no action; pressing it does nothing.
/// </summary>
public class ButtonOpenUrl : ButtonBase
{

    protected override void Action()
    {
    }
}
