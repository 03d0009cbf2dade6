/*
 * A save-slot button whose label shows the slot number and its progress percentage. It locks
 * itself when its slot is the active one. Choosing it makes its slot active, stores that choice,
 * loads the slot's data and reloads the menu level.
 */
using UnityEngine;

public class ButtonGameSlot : ButtonBase {
	public PersistSlot SlotType;

	protected override void PostWakeUp() {
        base.PostWakeUp();        
        // The handler is added on wake-up and removed in Hibernate, so the label refreshes when a
        // slot is cleared for as long as the button is awake.
        EventManager.PersistSlotCleared += UpdateSlotInfo;
        UpdateSlotInfo();

		if (GamePlay.Slot == SlotType) {
			State = ButtonState.Locked;
		}
	}

    private void UpdateSlotInfo() {
        // The format parameters are positional: the slot number comes first and the percentage
        // second.
        FormatStringParameters.Clear();
        FormatStringParameters.Add((int)SlotType);
        FormatStringParameters.Add(GamePlay.GameProgress.GetPercentageForSlot(SlotType));               
        UpdateFormattedText();
    }

    public override void Hibernate_DontCallMeManually() {
        EventManager.PersistSlotCleared -= UpdateSlotInfo;
        base.Hibernate_DontCallMeManually();
    }

	protected override void Action() {
		GamePlay.Slot = SlotType;
        PlayerPrefs.SetInt(SavedParam.Slot.ToString(), (int)SlotType);
        // Reads the slot back from PlayerPrefs right after writing it, so the slot loaded is the
        // one just stored. The default of 1 is used only if the key is absent.
        Persist.LoadActualPersistSlot((PersistSlot)PlayerPrefs.GetInt(SavedParam.Slot.ToString(), 1));
		Main.LoadMenuLevel();
		GlobalStats.Log(FlurryEvents.MenuOptions_SelectSlot, new [] { "Slot", SlotType.ToString() });
    }
}
