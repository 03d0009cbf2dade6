// The host's player: the scenes, the frame loop and the typed commands of design.md
// (click, tap, cell, drag, key, alert, wait, show). Output goes to standard output.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

public class Player
{
	public Player(string dataPath, string scene = null)
	{
		Engine.Reset();
		Application.persistentDataPath = dataPath;
		Scenes.Register();
		// PurchaseManager belongs to the scene the game starts in: it keeps itself across loads.
		Engine.Build(() => { Engine.LoadScene(scene ?? Engine.Scenes[0]); new GameObject("PurchaseManager").AddComponent<PurchaseManager>(); });
		Engine.Frame();
	}

	public void Frames(int count)
	{
		for (int i = 0; i < count && !Engine.QuitRequested; i++) Engine.Frame();
	}

	public void Run(string line)
	{
		string[] w = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0 || w[0].StartsWith("#")) return;
		Console.WriteLine("> " + line.Trim());
		// A native alert is modal: touches and keys reach nothing until it is answered.
		if (EtceteraBinding.OpenAlert != null && new[] { "click", "tap", "cell", "drag", "key" }.Contains(w[0])) { Console.WriteLine("an alert is open: " + w[0] + " reaches nothing"); return; }
		switch (w[0])
		{
			case "click": Click(string.Join(" ", w.Skip(1))); break;
			case "tap": Tap(new Vector2(F(w[1]), F(w[2]))); break;
			case "cell": Cell(int.Parse(w[1]), int.Parse(w[2])); break;
			case "drag": Drag(w.Skip(1).Select(F).ToArray()); break;
			case "key": Input.Feed(null, new[] { (KeyCode)Enum.Parse(typeof(KeyCode), w[1]) }); Frames(1); break;
			case "alert": if (!EtceteraBinding.AnswerAlert(int.Parse(w[1]))) Console.WriteLine("no alert button " + w[1]); Frames(1); break;
			case "wait": Frames(Mathf.RoundToInt(F(w[1]) / Engine.FrameTime)); break;
			case "show": Show(); break;
			default: Console.WriteLine("unknown command: " + w[0]); break;
		}
	}

	private static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

	/// <summary>A touch down at the point, and up on the next frame.</summary>
	public void Tap(Vector2 point)
	{
		Input.Feed(new[] { new Touch(0, point, Vector2.zero, TouchPhase.Began) }, null);
		Frames(1);
		Input.Feed(new[] { new Touch(0, point, Vector2.zero, TouchPhase.Ended) }, null);
		Frames(1);
	}

	/// <summary>Taps the screen point of map cell X Z, as the game camera projects its centre, and prints that point.</summary>
	public void Cell(int x, int z)
	{
		Vector3 point = CameraGame.Get().WorldToScreenPoint(Map.Tiles[x, z].Center);
		Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "cell {0} {1} at {2:0} {3:0}", x, z, point.x, point.y));
		Tap(point);
	}

	/// <summary>One or two fingers (X Y DX DY each) touch down, move by DX DY over half a second, and lift.</summary>
	public void Drag(float[] a)
	{
		const int steps = 15;
		for (int s = 0; s <= steps + 1; s++)
		{
			int done = Math.Min(s, steps);
			TouchPhase phase = s == 0 ? TouchPhase.Began : s > steps ? TouchPhase.Ended : TouchPhase.Moved;
			Input.Feed(Enumerable.Range(0, a.Length / 4).Select(i =>
			{
				Vector2 start = new Vector2(a[4 * i], a[4 * i + 1]), move = new Vector2(a[4 * i + 2], a[4 * i + 3]);
				return new Touch(i, start + move * done / steps, move / steps, phase);
			}).ToArray(), null);
			Frames(1);
		}
	}

	/// <summary>Taps the screen point of the active object's enabled collider, as seen by the camera that draws its layer, if that point is on screen.</summary>
	public void Click(string name)
	{
		foreach (var target in Engine.SceneObjects().Where(g => (g.name == name || g.name == name + "(Clone)") && g.activeInHierarchy && g.GetComponent<Collider>() != null && g.GetComponent<Collider>().enabled))
		{
			var camera = Engine.SceneObjects().Where(g => g.activeInHierarchy).Select(g => g.GetComponent<Camera>())
				.FirstOrDefault(c => c != null && c.enabled && (c.cullingMask & (1 << target.layer)) != 0);
			Vector3 point = camera == null ? -Vector3.one : camera.WorldToScreenPoint(target.GetComponent<Collider>().bounds.center);
			if (point.x >= 0 && point.x <= Screen.width && point.y >= 0 && point.y <= Screen.height && point.z > 0) { Tap(point); return; }
		}
		Console.WriteLine("no enabled collider on screen named " + name);
	}

	/// <summary>Prints the screen: the open alert, the active menus, the buttons held down or locked (with their screen point), then every visible text.</summary>
	public void Show()
	{
		if (EtceteraBinding.OpenAlert != null)
			Console.WriteLine("[alert] " + EtceteraBinding.OpenAlert);
		foreach (var m in Engine.SceneObjects().SelectMany(g => g.GetComponents<MenuBase>()))
			if (m.parentContainer != null && m.parentContainer.alive && m.IsActive) Console.WriteLine("[menu] " + m.parentContainer.Prefab.name);
		foreach (var b in Engine.SceneObjects().SelectMany(g => g.GetComponents<ButtonBase>()))
			if (b.parentContainer != null && b.parentContainer.alive && b.State != ButtonState.Up)
				Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "[button] {0} {1} at {2:0} {3:0}", b.parentContainer.Prefab.name, b.State, b.transform.position.x, b.transform.position.y));
		foreach (var t in Engine.SceneObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<tk2dTextMesh>()))
			if (t.enabled && !string.IsNullOrEmpty(t.CommittedText)) Console.WriteLine("[text] " + t.CommittedText);
	}
}
