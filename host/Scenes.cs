// The scenes the player can load, in build order; each builder makes the objects the scene would
// hold and sets the serialized fields the scene would set. Scene 0 is the main menu.
using UnityEngine;

public static class Scenes
{
	public static void Register()
	{
		Engine.RegisterScene("MainMenu", MainMenu);
	}

	private static void MainMenu()
	{
		var camera = new GameObject("CameraGUI");
		camera.AddComponent<Camera>().orthographic = true;
	}
}
