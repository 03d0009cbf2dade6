// Stands in for the Facebook/Twitter client SocialManager (held by the project's UtilityContainer).
// Headless stand-in written from the game's calls: it prints each post it would send and sends
// nothing.
using System;

public class SocialManager
{
	public void FacebookPostImage(string text, string imageFile, string caption)
	{
		Post("facebook", text, imageFile, caption);
	}

	public void TwitterPostImage(string text, string imageFile, string caption)
	{
		Post("twitter", text, imageFile, caption);
	}

	private static void Post(string service, string text, string imageFile, string caption)
	{
		string post = service + ": \"" + text + "\" image " + imageFile + " caption \"" + caption + "\"";
		Console.WriteLine("[social] would post to " + post);
	}
}
