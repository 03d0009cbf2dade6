/*
 * Upgrade menu for one selected tower. Four buttons are placed around it on wake-up, and the
 * "TurretSelected" command moves the highlight from the previous tower to the new one. Buttons
 * read the selection through the typed properties, which return null when nothing is selected or
 * when the tower's Shoot component is of another type.
 */
using System.Collections;
using UnityEngine;

public sealed class MenuUpgradeTurret : MenuBase
{   
    /// <summary>
    /// Values index the inherited buttons array, so its order must match.
    /// </summary>
    enum Item
    {
        Promote = 0,

        UpgradeT2 = 1,
        UpgradeT3 = 2,

        Sell = 3
    }

    private Container selectedTurret;

    protected override void PostWakeUp()
    {
        buttons[(int)Item.Promote].WakeUp(new Vector3(0, -27, 0));
        buttons[(int)Item.UpgradeT2].WakeUp(new Vector3(-174, -25, 0));
        buttons[(int)Item.UpgradeT3].WakeUp(new Vector3(174, -25, 0));
        buttons[(int)Item.Sell].WakeUp(new Vector3(0, 120, 0));
    }

    protected override void PostHibernate()
    {
        // Removes the highlight but keeps the reference, so the properties still return the last
        // tower after hibernating.
        if (selectedTurret != null)
        {
            selectedTurret.Color.Selected = false;
        }
    }



    public override void Command(Hashtable args)
    {
        if (args.Contains("TurretSelected"))
        {

            if (selectedTurret != null)
            {
                selectedTurret.Color.Selected = false;
                // Re-selecting a tower with the same flags keeps the menu focused.
                if (selectedTurret.HasSameFlagsAs((Container)args["TurretSelected"]))
                {
                    FocusLost = false;
                }
            }

            selectedTurret = (Container) args["TurretSelected"];

            // A null selection ends the command here, so a "ReplaceTurret" key in the same table
            // is not handled.
            if (selectedTurret == null)
            {
                return;
            }

            selectedTurret.Color.Selected = true;
        }

        if (args.Contains("ReplaceTurret"))
        {
            FocusLost = true;
        }
    }

    public TowerGunController SelectedTurretScript
    {
        get
        {
            TowerGunController returnValue = null;

            if (selectedTurret != null)
            {
                returnValue = selectedTurret.Shoot as TowerGunController;
            }

            return returnValue;
        }
    }
    
    public Container SelectedTower
    {
        get { return selectedTurret; }
    }
    
    public RadarGunController SelectedTurretRadarScript
    {
        get
        {
            RadarGunController returnValue = null;

            if (selectedTurret != null)
            {
                returnValue = selectedTurret.Shoot as RadarGunController;
            }

            return returnValue;
        }
    }
}
