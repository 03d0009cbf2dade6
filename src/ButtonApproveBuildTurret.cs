using UnityEngine;

/// <summary>
/// Ok and Cancel of MenuBuildTurret's approve step (its items Ok and Cancel): Ok builds the chosen
/// tower at the build point, Cancel drops the choice.
/// </summary>
public sealed class ButtonApproveBuildTurret : ButtonBase
{
    public bool Cancel;

    protected override void Action()
    {
        if (Cancel)
        {
            parentMenu.Command(iTween.Hash("MenuState", (int)MenuState.TurretSelect));
        }
        else
        {
            parentMenu.Command(iTween.Hash("SpawnTurret", true));
        }
    }
}
