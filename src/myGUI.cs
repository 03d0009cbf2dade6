using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The menus of a scene, by the names of their prefabs: each is taken from the pool on its first
/// show and kept for the scene. Sits on the GUI root, the parent of every menu.
/// </summary>
public class myGUI : MonoBehaviour
{
	/// <summary>
	/// The menu prefabs of this scene; a menu's name is its prefab's name.
	/// </summary>
	public GameObject[] MenuPrefabs = new GameObject[0];

	/// <summary>
	/// Shown in this order when the scene starts.
	/// </summary>
	public string[] StartMenus = new string[0];

	/// <summary>
	/// The menus that belong to the pause of a mission.
	/// </summary>
	public string[] PauseMenus = new string[0];

	/// <summary>
	/// Full-screen image behind the menus, faded by FadeBackground.
	/// </summary>
	public GameObject BackgroundPrefab;
	public float BackgroundFadeTime = 0.5f;

	private static myGUI _instance;
	private static Transform _myTransform;
	private static Dictionary<string, MenuBase> _menus = new Dictionary<string, MenuBase>();
	private Container _background;

	/// <summary>
	/// While set, Hud shows the gate restoration box at the next pause instead of the level info, and
	/// clears it.
	/// </summary>
	public static bool ShowRestoreGateBox;

	public static Transform MyTransform
	{
		get { return _myTransform; }
	}

	public static Hud HUD
	{
		get { return Hud.Instance; }
	}

	public static bool IsAnyBlockingMenuActive
	{
		get { return MenuBase.IsAnyBlockingMenuActive; }
	}

	public static string HighestBlockingMenuName
	{
		get { return MenuBase.HighestBlockingMenuName; }
	}

	void Awake()
	{
		_instance = this;
		_myTransform = transform;
		_menus.Clear();
		ShowRestoreGateBox = false;
	}

	void Start()
	{
		if (BackgroundPrefab != null)
		{
			_background = ObjectPool.Get(BackgroundPrefab);
			_background.Image.SetImageSize(Const.ScreenSizeNormalized);
			_background.WakeUp(_myTransform, new Vector3(Const.ScreenWidth / 2, Const.ScreenHeight / 2, 0));
		}

		foreach (string menuName in StartMenus)
		{
			ShowMenu(menuName);
		}
	}

	/// <summary>
	/// Wakes the menu if it sleeps and shows it; a menu already shown is left as it is.
	/// </summary>
	public static Container ShowMenu(string name)
	{
		MenuBase menu = GetMenu(name);
		if (menu == null) return null;

		Container c = menu.parentContainer;
		if (IsShown(menu)) return c;
		if (!c.alive) c.WakeUp();
		menu.Show();
		return c;
	}

	public static void HideMenu(string name)
	{
		if (IsActiveMenu(name)) _menus[name].Hide();
	}

	public static bool IsActiveMenu(string name)
	{
		MenuBase menu;
		return _menus.TryGetValue(name, out menu) && IsShown(menu);
	}

	public static void HideAllMenus()
	{
		foreach (MenuBase menu in ActiveMenus())
		{
			menu.Hide();
		}
	}

	public static void HideAllPauseMenus()
	{
		foreach (string name in _instance.PauseMenus)
		{
			HideMenu(name);
		}
	}

	public static bool IsAnyPauseMenuActive()
	{
		return _instance.PauseMenus.Any(IsActiveMenu);
	}

	public static void SetBlockingMenu(string name)
	{
		MenuBase.SetBlockingMenu(name);
	}

	public static void RemoveBlockingMenu(string name)
	{
		MenuBase.RemoveBlockingMenu(name);
	}

	/// <summary>
	/// "ActivateMenu" shows the named menu and hands it the arguments; any other command goes to
	/// every open menu, each of which takes the keys it knows.
	/// </summary>
	public static void Command(Hashtable args)
	{
		if (args.Contains("ActivateMenu"))
		{
			Container c = ShowMenu((string)args["ActivateMenu"]);
			if (c != null) c.myGameObject.GetComponent<MenuBase>().Command(args);
			return;
		}

		foreach (MenuBase menu in ActiveMenus())
		{
			menu.Command(args);
		}
	}

	/// <summary>
	/// Touches reach the open menus after the colliders have had them.
	/// </summary>
	public static void ProcessTouch(Vector2 pos, TouchPhase phase)
	{
		foreach (MenuBase menu in ActiveMenus())
		{
			menu.ProcessTouch(pos, phase);
		}
	}

	public static void FadeBackground(float alpha)
	{
		FadeBackground(alpha, _instance.BackgroundFadeTime);
	}

	public static void FadeBackground(float alpha, float time)
	{
		if (_instance._background != null) _instance._background.Image.Fader.Fade(alpha, time);
	}

	/// <summary>
	/// Stops every touch while a purchase is in progress.
	/// </summary>
	public static void BlockInterface()
	{
		FingerManager.BlockFingerManager();
	}

	public static void UnblockInterface()
	{
		FingerManager.UnblockFingerManager();
	}

	private static List<MenuBase> ActiveMenus()
	{
		return _menus.Values.Where(IsShown).ToList();
	}

	private static bool IsShown(MenuBase menu)
	{
		return menu.parentContainer.alive && menu.IsActive;
	}

	/// <summary>
	/// The menu of that name, taken from the pool the first time; null for a name this scene has no
	/// prefab for.
	/// </summary>
	private static MenuBase GetMenu(string name)
	{
		MenuBase menu;
		if (_menus.TryGetValue(name, out menu)) return menu;

		GameObject prefab = _instance.MenuPrefabs.FirstOrDefault(x => x != null && x.name == name);
		if (prefab == null)
		{
			Debug.Log("No menu named " + name + " in this scene");
			return null;
		}

		Container c = ObjectPool.Get(prefab);
		menu = c.myGameObject.GetComponent<MenuBase>();
		_menus.Add(name, menu);
		return menu;
	}
}
