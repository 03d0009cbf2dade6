// Stands in for the Facebook/Twitter client SocialManager (held by the project's UtilityContainer).
// Headless stand-in written from the game's calls: it prints each post it would send and sends
// nothing.
using System;
using System.Collections.Generic;

public class SocialManager
{
	// Read by tests.
	public static readonly List<string> Posts = new List<string>();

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
		Posts.Add(post);
		Console.WriteLine("[social] would post to " + post);
	}
}
