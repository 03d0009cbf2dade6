using UnityEngine;

public class ButtonLang : ButtonBase
{
	[SerializeField]
	private Lang _language;

    public override void WakeUp_DontCallMeManually()
    {
        base.WakeUp_DontCallMeManually();

        // The button for the current language is locked so it cannot be chosen again.
        if (Strings.Language == _language)
        {
            State = ButtonState.Locked;
        }
    }
	protected override void Action()
	{
        // The chosen language is stored in the save before the reload.
        Strings.Language = _language;
		Persist.SetValue<string> (SavedParam.Lang, Strings.Language.ToString ());

        // Reloading waits until the save finishes so the new language is on disk first. The
        // reload's EventManager.reset drops the handler.
        EventManager.onAfterSave += () => 
        {
            Main.LoadLevel("MainMenu");
        };
        Persist.Save(false);
    }
}
