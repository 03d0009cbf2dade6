// Stands in for the mail client MailManager (held by the project's UtilityContainer). Headless
// stand-in written from the game's calls: it prints the invitation it would send and sends nothing.
using System;

public class MailManager
{
	public void InviteChinaFriend(string language)
	{
		string text = "invite a friend (language " + language + ")";
		Console.WriteLine("[mail] would send: " + text);
	}
}
