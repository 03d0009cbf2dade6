// Stands in for the iOS Etcetera plugin (EtceteraBinding, EtceteraManager): native alerts and the
// in-app web page. Headless stand-in written from the game's calls: an alert is printed and stays
// open until the host answers it with EtceteraBinding.AnswerAlert; a web page prints its URL.
using System;
using System.Collections.Generic;
using System.Text;

public class EtceteraAlert
{
	public string Title;
	public string Message;
	public string[] Buttons;

	public override string ToString()
	{
		var text = new StringBuilder(Title + ": " + Message);
		for (int i = 0; i < Buttons.Length; i++)
			text.Append("  [" + (i + 1) + "] " + Buttons[i]);
		return text.ToString();
	}
}

public static class EtceteraManager
{
	public static event Action<string> alertButtonClicked;

	internal static void RaiseAlertButtonClicked(string button)
	{
		if (alertButtonClicked != null) alertButtonClicked(button);
	}
}

public static class EtceteraBinding
{
	// Alerts shown while another is open wait behind it, oldest first.
	private static readonly List<EtceteraAlert> openAlerts = new List<EtceteraAlert>();

	/// <summary>The alert the host can answer now, or null.</summary>
	public static EtceteraAlert OpenAlert
	{
		get { return openAlerts.Count > 0 ? openAlerts[0] : null; }
	}

	public static void showAlertWithTitleMessageAndButton(string title, string message, string button)
	{
		showAlertWithTitleMessageAndButtons(title, message, button);
	}

	public static void showAlertWithTitleMessageAndButtons(string title, string message, params string[] buttons)
	{
		var alert = new EtceteraAlert { Title = title, Message = message, Buttons = buttons };
		openAlerts.Add(alert);
		Console.WriteLine("[alert] " + alert);
	}

	/// <summary>For the host: presses button n (from 1) of the open alert, closes it and raises
	/// alertButtonClicked with that button's text. False if no alert is open or n is out of range.</summary>
	public static bool AnswerAlert(int n)
	{
		EtceteraAlert alert = OpenAlert;
		if (alert == null || n < 1 || n > alert.Buttons.Length) return false;
		openAlerts.RemoveAt(0);
		string button = alert.Buttons[n - 1];
		Console.WriteLine("[alert] answered: " + button);
		EtceteraManager.RaiseAlertButtonClicked(button);
		return true;
	}

	public static void showWebPage(string title, string url, bool showControls)
	{
		Console.WriteLine("[url] " + url);
	}
}
