/*
 * Donation button: clicking donates the configured product, and the caption shows that product's
 * cost. The caption is redrawn on wake and after every successful donation.
 */
using UnityEngine;

public class ButtonDonate : ButtonBase
{
	[SerializeField]
	private StoreProducts _donateQuality;
	private static readonly Color _donatedColor = new Color(0.98039216f, 0.8627451f, 0.3529412f, 1f);

	protected override void PostWakeUp()
	{
		base.PostWakeUp();
        
		// Subscribed on each wake and removed in Hibernate, so a pooled button keeps no stale
		// handler.
		EventManager.DonationSucceed += UpdateDonationText;

		UpdateDonationText();
	}

	public override void Hibernate_DontCallMeManually()
	{
		EventManager.DonationSucceed -= UpdateDonationText;

		base.Hibernate_DontCallMeManually();
	}

	private void UpdateDonationText()
	{
		string key = Const.DonateKey + _donateQuality.ToString();

		int donated = 0;

		if (PlayerPrefs.HasKey(key))
		{
			donated = PlayerPrefs.GetInt(key);
		}

		float cost = PurchaseManager.GetCostForProduct(_donateQuality);

		string caption = string.Format(Strings.Get(3104), cost);

		// A saved count above zero turns the caption to the donated color; zero or a missing key
		// leaves it white.
		SetButtonName(caption, FontType.Big, donated > 0 ? (_donatedColor) : Color.white);
	}

	protected override void Action()
	{
		PurchaseManager.Donate(_donateQuality);
	}
}
