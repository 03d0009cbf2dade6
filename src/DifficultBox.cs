/*
 * Places each child button at the offset with the same index. ButtonOffsets needs at least as many
 * entries as there are buttons.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class DifficultBox : MenuBase {
    public List<Vector3> ButtonOffsets;

    protected override void PostWakeUp() {
        base.PostWakeUp();
        for (var i = 0; i < buttons.Length; i++) {
            buttons[i].WakeUp(myTransform, ButtonOffsets[i]);
        }
    }

    public override void Command(Hashtable args) {
    }
}
