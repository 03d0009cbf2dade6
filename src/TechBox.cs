using System.Globalization;
using UnityEngine;

/// <summary>
/// Tech crate a killed unit drops (UnitController.dropTechBox). A tap on it gives its tech, with a
/// blue "{amount" popup as the radar's tech bonus shows; left alone it goes back to the pool after
/// the settings' tech_lifetime. The object needs a collider for the tap.
/// </summary>
public class TechBox : ContainerComponent, IColliderController
{
	private int amount;
	private float lifeTimer;

	/// <summary>
	/// Set by the dropping unit right after the box wakes up.
	/// </summary>
	public void setAmount(int amount)
	{
		this.amount = amount;
	}

	public override void Init_DontCallMeManually()
	{
		// The game camera's touch layer, as for tapping units.
		gameObject.layer = 11;
	}

	public override void WakeUp_DontCallMeManually()
	{
		amount = 0;
		lifeTimer = GameSettings.settings.system.tech_lifetime;
	}

	public override void Hibernate_DontCallMeManually()
	{
	}

	void Update()
	{
		lifeTimer -= Time.deltaTime;
		if (lifeTimer < 0)
		{
			ReturnToPool();
		}
	}

	public void OnTouchDown()
	{
		// Ignored while a blocking menu is open or the game is paused, as for tapping units.
		if (myGUI.IsAnyBlockingMenuActive || Time.timeScale <= 0.01f)
			return;

		GamePlay.Tech += amount;
		myGUI.HUD.ShowPopupStringMessage("{" + amount.ToString(CultureInfo.InvariantCulture), myTransform.position + new Vector3(0, 0.9f, 0), Const.blue);
		ReturnToPool();
	}

	public void OnTouchUp()
	{
	}

	public void OnTouchDrag(TouchEventArgs eventArgs)
	{
	}

	public void OnTouchCancel()
	{
	}
}
