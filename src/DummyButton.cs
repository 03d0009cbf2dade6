/*
 * A ButtonBase whose Action override does nothing.
 */
using UnityEngine;

public class DummyButton : ButtonBase {

    protected override void Action()
    {

    }
}
