using System.Collections;
using UnityEngine;

/// <summary>
/// The HUD's frenzy button, shown once FrenzyBase is learnt: a press starts the frenzy, which raises
/// the towers' damage (Shooter) until it ends Duration seconds later; the button is locked meanwhile.
/// </summary>
public sealed class ButtonFrenzy : ButtonBase
{
    public float Duration = 10f;

    protected override void Action()
    {
        StartCoroutine(Frenzy());
    }

    private IEnumerator Frenzy()
    {
        State = ButtonState.Locked;
        if (EventManager.FrenzyStarted != null)
        {
            EventManager.FrenzyStarted();
        }
        yield return new WaitForSeconds(Duration);
        if (EventManager.FrenzyEnded != null)
        {
            EventManager.FrenzyEnded();
        }
        State = ButtonState.Up;
    }
}
