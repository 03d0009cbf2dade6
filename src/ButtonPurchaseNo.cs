/*
 * A button whose own action is empty; only base-class behaviour runs.
 */
using UnityEngine;
using System.Timers;

public class ButtonPurchaseNo : ButtonBase
{
    protected override void Action()
    {

    }
}
