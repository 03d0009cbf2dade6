/*
 * A button that empties one save slot: it deletes the slot's persisted data, resets its progress
 * percentage and then raises PersistSlotCleared so that any subscribers can refresh.
 */
using UnityEngine;

public class ButtonClearSlot : ButtonBase {
    [SerializeField]
    private PersistSlot _slot = PersistSlot.Slot1;

    public override void WakeUp_DontCallMeManually() {
        base.WakeUp_DontCallMeManually();
        // A slot whose progress is 0 percent counts as empty, so there is nothing to clear and the
        // button starts locked.
        if (GamePlay.GameProgress.GetPercentageForSlot(_slot) == 0) {
            State = ButtonState.Locked;
        }
    }

	protected override void Action() {
        Persist.DeletePersistSlot(_slot);
        GamePlay.GameProgress.ClearPercentageForSlot(_slot);
        if (EventManager.PersistSlotCleared != null) {
            EventManager.PersistSlotCleared();
        }
	}
}
