using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>A plain sliding menu, with nothing of its own.</summary>
public class PlainMenu : MenuBase
{
	/// <summary>
	/// Does nothing, so only MenuBase behaviour is tested.
	/// </summary>
	public override void Command(Hashtable args) { }
}

[Collection("engine")]
public class MenuPartsTests
{
	private const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

	public MenuPartsTests()
	{
		// Engine, event and blocking-menu statics are shared across the collection, so each test
		// starts them afresh with a pool that has no limiters.
		Engine.Reset();
		EventManager.reset();
		MenuBase.ClearBlockingMenus();
		Engine.Build(() => Prefab.Add<ObjectPool>(new GameObject("ObjectPool"), "PoolLimiters", new GameObject[0]));
	}

	private static Container Menu<T>(string name, params object[] fields) where T : MenuBase
	{
		// Slides from 800 below to the origin. The fields given override the defaults per test.
		var prefab = Prefab.Asset(name, g => Prefab.Set(Prefab.Add<T>(g, "buttonsPrefabs", new GameObject[0], "AxisOrigin", MenuBase.Axis.BottomLeft,
			"InitialPosition", new Vector3(0, -800, 0), "FinalOnscreenPosition", Vector3.zero), fields));
		Container c = ObjectPool.Get(prefab);
		c.WakeUp();
		c.myGameObject.GetComponent<MenuBase>().Show();
		return c;
	}

	private static void TapOutside(MenuBase menu)
	{
		// A tap is a Began and an Ended at the same point.
		menu.ProcessTouch(new Vector2(900, 700), TouchPhase.Began);
		menu.ProcessTouch(new Vector2(900, 700), TouchPhase.Ended);
	}

	private static void Frames(float seconds)
	{
		// Runs seconds / FrameTime frames, rounded up by the float comparison.
		for (int i = 0; i < seconds / Engine.FrameTime; i++) Engine.Frame();
	}

	[Fact]
	public void TapOutsideHidesABlockingMenuAsHideDoesAndAShowRightAfterAHideStays()
	{
		// With no appear animation, the tap must hide it without any frame running.
		Container blocking = Menu<PlainMenu>("Blocking", "IsBlockingMenu", true, "hideOnFocusLoss", true, "animateAppear", false);
		Assert.True(MenuBase.IsAnyBlockingMenuActive);
		TapOutside(blocking.myGameObject.GetComponent<MenuBase>());
		Assert.False(blocking.alive);
		Assert.False(blocking.myGameObject.GetComponent<MenuBase>().IsActive);
		Assert.False(MenuBase.IsAnyBlockingMenuActive);

		Container sliding = Menu<PlainMenu>("Sliding", "hideOnFocusLoss", false, "animateAppear", true);
		Frames(1);
		sliding.myGameObject.GetComponent<MenuBase>().Hide();
		// Show in the same frame as Hide. After a second of frames, the menu must still be alive
		// at its final position.
		sliding.myGameObject.GetComponent<MenuBase>().Show();
		Frames(1);
		Assert.True(sliding.alive);
		Assert.Equal(Vector3.zero, sliding.myTransform.position);
	}

	[Fact]
	public void LevelInfoWithoutItsBlockEndsOnATapOutside()
	{
		// A camera rig and a sound manager with no speech sounds are in place before the level
		// info menu wakes.
		Engine.Build(() =>
		{
			var rig = new GameObject("CameraRig");
			Prefab.Add<Light>(Prefab.Child(Prefab.Child(rig, "Game"), "Light"));
			var holder = Prefab.Child(rig, "CameraHolder");
			Prefab.Add<Camera>(Prefab.Child(holder, "Camera"));
			Prefab.Child(holder, "Target");
			holder.AddComponent<CameraGame>();
			Prefab.Add<Camera>(new GameObject("CameraSkyBox"));
		});
		var speech = new LocalizedSoundGroup { soundPrefabs = new GameObject[0] };
		speech.Initialize();
		Prefab.Asset("SoundManager", g => SoundManager.instance = Prefab.Add<SoundManager>(g, "speech", speech));

		Container info = Menu<LevelInfoMenu>("LevelInfoMenu", "hideOnFocusLoss", false, "animateAppear", false);
		// While it is shown, buttons are disabled. A tap outside must end it and enable them
		// again.
		Assert.True(ButtonBase.AreButtonsDisabled);
		TapOutside(info.myGameObject.GetComponent<MenuBase>());
		Assert.False(info.alive);
		Assert.False(ButtonBase.AreButtonsDisabled);
	}

	[Fact]
	public void TextBoxShowsClearedOrLiteralTextOverItsFormerStringId()
	{
		var font = Prefab.Asset("Text", g => { g.AddComponent<tk2dTextMesh>(); g.AddComponent<ToolkitTextComponent>(); });
		// The string table is set by reflection: id 5 gives "Five". One prefab serves both the
		// small and big strings.
		typeof(Strings).GetField("_stringList", Private).SetValue(null, new Dictionary<int, string> { { 5, "Five" } });
		typeof(Strings).GetField("_smallStringPrefab", Private).SetValue(null, font);
		typeof(Strings).GetField("_bigStringPrefab", Private).SetValue(null, font);
		Container c = ObjectPool.Get(Prefab.Asset("Box", g => Prefab.Add<TextBox>(g, "StringID", 5)));
		c.WakeUp();
		TextBox box = c.myGameObject.GetComponent<TextBox>();
		var shown = typeof(TextBox).GetField("_text", Private);
		Assert.Equal("Five", ((ToolkitTextComponent)shown.GetValue(box)).Text);

		box.Clear();
		// Clear leaves a single space, not the text of id 5.
		Assert.Equal(" ", ((ToolkitTextComponent)shown.GetValue(box)).Text);
		box.SetText(5);
		// A literal set after an id must win at the next UpdateText.
		box.SetText("Literal");
		box.UpdateText();
		Assert.Equal("Literal", ((ToolkitTextComponent)shown.GetValue(box)).Text);
	}
}
