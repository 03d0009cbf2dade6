// Stands in for the mail client MailManager (held by the project's UtilityContainer). Headless
// stand-in written from the game's calls: it prints the invitation it would send and sends nothing.
using System;
using System.Collections.Generic;

public class MailManager
{
	// Read by tests.
	public static readonly List<string> Sent = new List<string>();

	public void InviteChinaFriend(string language)
	{
		string text = "invite a friend (language " + language + ")";
		Sent.Add(text);
		Console.WriteLine("[mail] would send: " + text);
	}
}
