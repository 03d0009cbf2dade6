using System;
using UnityEngine;

using Uri = System.Uri;

/// <summary>
/// Opens its address in the system browser.
/// </summary>
public class ButtonOpenUrl : ButtonBase
{
    [SerializeField]
    private string _url;

    protected override void Action()
    {
        Application.OpenURL(_url);
    }
}
