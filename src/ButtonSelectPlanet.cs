/*
 * Turns a tap on a planet into a planet choice: touch down clears a cancel flag, a real drag sets
 * it, and touch up picks the planet only when no drag happened and the right menus are open.
 */
using UnityEngine;
using System.Timers;

public class ButtonSelectPlanet : MonoBehaviour, IColliderController
{
    public PlanetType PlanetType;
    public Vector3 BestCameraPositionForPlanet;
    private bool m_CancelClick;

    #region IColliderController Members

    public void OnTouchCancel()
    {
    }

    public void OnTouchDown()
    {
        m_CancelClick = false;
    }

    public void OnTouchUp()
    {
		if (m_CancelClick)
			return;

		if (!myGUI.IsActiveMenu("MenuPlanets"))
			return;
		
        if (myGUI.IsActiveMenu("MenuContentUnlocked"))
            return;

        if (myGUI.IsActiveMenu("MenuLoadGame"))
            return;

        OrbitRotator.Instance.UsePlanet(this.PlanetType);
    }

    public void OnTouchDrag(TouchEventArgs eventArgs)
    {
        if (eventArgs != null)
        {
            // Moves of 5 units or less per drag event still count as a tap.
            if (eventArgs.DeltaPosition.magnitude > 5)
                m_CancelClick = true;
        }
        else
        {
            m_CancelClick = true;
        }
    }

    #endregion
}
