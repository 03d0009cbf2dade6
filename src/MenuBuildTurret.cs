/*
 * A state machine drives the tower-building menu. It starts in TurretSelect. Command with
 * TurretToSpawn creates a ghost cursor and enters TurretDrag, and WorldHitPoint moves the cursor.
 * Ending a touch enters TurretApprove, where Ok and Cancel appear beside the build point.
 * SpawnTurret withdraws the cost and sends a pooled digger with the chosen turret. Ghost cursors
 * are cached per turret prefab. On iPhone, the static TimeUntilFade countdown hides the menu.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public sealed class MenuBuildTurret : MenuBase
{
	/// <summary>
	/// Order matches the buttons array: the four turret buttons are indices 0–3, Ok is 4 and Cancel
	/// is 5.
	/// </summary>
	private enum Item
	{
		Tur1,
		Tur2,
		Tur3,
		TurLast,
		Ok,
		Cancel

	}
	
	/// <summary>
	/// Registered as a blocking menu while the confirm buttons are shown, and removed when they
	/// hide or a turret spawns.
	/// </summary>
	private const string _menuApproveName = "MenuApproveBuildTurret";
	
	/// <summary>
	/// The first four entries position the four turret buttons in the order Tur1, Tur2, Tur3,
	/// TurLast.
	/// </summary>
	public List<Vector2> _buttonPositions = new List<Vector2>();
	
	public GameObject diggerPrefab;
	private GameObject _cursor;
	private GameObject _turretToSpawn;
	private Vector3 _pointToBuild = Vector3.zero;
	private GameObject _digger;	
	private MenuState _mState;
	
	/// <summary>
	/// Maps each turret prefab to its ghost copy, so a ghost is built once and then only activated
	/// or deactivated.
	/// </summary>
	private Dictionary<GameObject, GameObject> _cursors;
	
	/// <summary>
	/// Shared by every instance. Each Init and each show adds another delay, and Update counts it
	/// down.
	/// </summary>
	public static float TimeUntilFade {get;set;}
	public static bool Visible {get;private set;}
	
	public override void Init_DontCallMeManually()
	{
		base.Init_DontCallMeManually();
		TimeUntilFade += Const.InitialMenuBuildTurretDelay;
		Visible = true;
	}
	
	protected override void OnMenuShow()
	{
		base.OnMenuShow();
		TimeUntilFade += Const.AdditionalMenuBuildTurretDelay;
		Visible = true;
	}
	
	protected override void OnMenuHide()
	{
		base.OnMenuHide();
		Visible = false;
	}
	
	protected override void PostWakeUp()
	{
		if (Main.IsIphoneVersion)
		{
			FinalOnscreenPosition = new Vector3(352f, 589f);
		}
		
		// The position is moved left by the screen width delta times the GUI ortho scale. On
		// iPhone this shift applies to the fixed value set above.
		FinalOnscreenPosition.x -= Const.ScreenWidthDelta * CameraGUI.OrthoSizeScale;
		
		_digger = diggerPrefab;
		
		_cursors = new Dictionary<GameObject, GameObject>();
		
		buttons[(int)Item.Tur1].WakeUp(myTransform, _buttonPositions[0]);
		buttons[(int)Item.Tur2].WakeUp(myTransform, _buttonPositions[1]);
		buttons[(int)Item.Tur3].WakeUp(myTransform, _buttonPositions[2]);
		buttons[(int)Item.TurLast].WakeUp(myTransform, _buttonPositions[3]);
		// Flattens z to 0 for every button, Ok and Cancel included.
		foreach(Container item in buttons)
		{
			Vector3 pos = item.myTransform.position;
			pos.z = 0;
			item.myTransform.position = pos;
		}
		
		// Ok and Cancel are parked far off screen until ShowConfirmButtons wakes them at the build
		// point.
		buttons[(int)Item.Ok].myTransform.position = new Vector3(10000, 10000, 0);
		buttons[(int)Item.Cancel].myTransform.position = new Vector3(10000, 10000, 0);
		
		_mState = MenuState.TurretSelect;

		// Paired with the unsubscribe in Hibernate_DontCallMeManually.
		EventManager.onMapSelectionRefresh += OnMapSelectionRefreshed;
	}
	
	public override void Hibernate_DontCallMeManually()
	{
		EventManager.onMapSelectionRefresh -= OnMapSelectionRefreshed;
		base.Hibernate_DontCallMeManually();
	}
	
	/// <summary>
	/// Keys are handled in a fixed order, so one table can set the state, reset the buttons, pick a
	/// turret, move the point and spawn in turn. WorldHitPoint is ignored while in TurretSelect.
	/// </summary>
	public override void Command(Hashtable args)
	{
		if (args.Contains("MenuState"))
		{
			// The value must be boxed as an int; it is unboxed first and then converted to
			// MenuState.
			State = (MenuState)(int)args["MenuState"];
		}
		if (args.Contains("ResetButtons"))
		{
			ResetItemsSelection();
		}
		if (args.Contains("TurretToSpawn"))
		{
			SetCursor((GameObject)args["TurretToSpawn"]);
		}
		if (args.Contains("WorldHitPoint")) // coordinates of cursor
		{
			if (State == MenuState.TurretDrag || State==MenuState.TurretApprove)
			{
				Vector3 buildPoint = (Vector3)args["WorldHitPoint"];
				SetBuildPoint(buildPoint);
			}
		}
		if (args.Contains("SpawnTurret"))
		{
			// A pooled turret is taken only to read its unit type for the price. It is returned on
			// both paths.
			Container c = (ObjectPool.Get(_turretToSpawn));
			XmlTagsUnitType turretTag = c.Shoot.UnitType;
			// If the cash cannot be withdrawn, nothing is counted, the buttons are not refreshed
			// and no digger is sent.
			if (!GamePlay.WithdrawCash((int)(TowerCost.GetTowerBuildCostByType(turretTag))))
			{
				c.ReturnToPool();
				return;	
			}
			
			TowerCost.AddTurret(turretTag);
			c.ReturnToPool();
			
			// Rechecks every build button after the cash change.
			foreach(Container button in buttons.Where(x => x.Button is BuildMenuButtonItem))
			{
				(button.Button as BuildMenuButtonItem).CheckState(true);
			}
			
			SpawnTurret();
		}
	}
	
	private void Update()
	{
		if (Main.IsIphoneVersion && Visible)
		{	
			// A countdown that ran out earlier restarts from the additional delay.
			if (TimeUntilFade < 0)
			{
				TimeUntilFade = Const.AdditionalMenuBuildTurretDelay;	
			}
			
			// Divided by timeScale so the countdown runs in real time. A paused frame (timeScale 0)
			// is skipped, as the division would make the timer NaN.
			if (Time.timeScale > 0)
				TimeUntilFade -= Time.deltaTime / Time.timeScale;	
			if (TimeUntilFade < 0)
			{
				// Hides the menu once the real-time countdown falls below zero.
				myGUI.HideMenu("MenuBuildTurret");		
			}
		}
		
		if (State == MenuState.TurretDrag || State==MenuState.TurretApprove)
		{
			// Rebuilt every frame while placing, so the buttons follow the build point's screen
			// position as the camera moves.
			HideConfirmButtons();
			ShowConfirmButtons();
		}
		else
		{
			// Once any tower has been built in the mission, the remaining delay is capped at the
			// additional delay.
			if (GamePlay.GameStatistics.missionStatistics.getTotalTowerCreateCount() > 0)
			{
				if (TimeUntilFade > Const.AdditionalMenuBuildTurretDelay)
				{
					TimeUntilFade = Const.AdditionalMenuBuildTurretDelay;		
				}
			}
		}
	}
	
	private void ShowConfirmButtons()
	{
		myGUI.SetBlockingMenu(_menuApproveName);
		Camera camera = CameraGame.Get();
		// Converts the world point to game-camera viewport coordinates, then to GUI-camera world
		// space. Ok sits 80 units to the left and Cancel 80 to the right.
		Vector3 viewportPoint = camera.WorldToViewportPoint(_pointToBuild);
		viewportPoint = CameraGUI.Get().ViewportToWorldPoint(viewportPoint);
		// HideConfirmButtons disables both buttons first, so on an unbuildable tile only Cancel
		// appears.
		if (Map.Tiles[_pointToBuild].Buildable)
		{
			buttons[(int)Item.Ok].WakeUp(new Vector3(viewportPoint.x - 80, viewportPoint.y, 0));
		}
		buttons[(int)Item.Cancel].WakeUp(new Vector3(viewportPoint.x + 80, viewportPoint.y, 0));
	}
	
	private void HideConfirmButtons()
	{
		myGUI.RemoveBlockingMenu(_menuApproveName);
		buttons[(int)Item.Ok].Disable();
		buttons[(int)Item.Cancel].Disable();
	}
		
	/// <summary>
	/// Each assignment has side effects. TurretDrag locks scrolling and hides the confirm buttons.
	/// TurretSelect unlocks scrolling, hides the cursor and range, and resets the buttons.
	/// TurretApprove shows the confirm buttons. Every assignment clears FocusLost.
	/// </summary>
	public MenuState State 
	{
		get
		{
			return _mState;
		}
		set
		{
			_mState = value;
			switch(_mState)
			{
			case MenuState.TurretDrag:
			{
				CameraGame.ScrollLock = true;
				HideConfirmButtons();				
				Map.SelectionMode = true;
				break;
			}
			case MenuState.TurretSelect:
			{
				CameraGame.ScrollLock = false;
				DestroyCursor();
				HideConfirmButtons();
				ResetItemsSelection();
				
				Map.SelectionMode = false;
				break;
			}
			case MenuState.TurretApprove:
			{
				ShowConfirmButtons();
				CameraGame.ScrollLock = false;
				Map.SelectionMode = true;
				break;
			}
			}
			FocusLost = false;
		}
	}
	
	private void ResetItemsSelection()
	{
		foreach(Container button in buttons.Where(x => x.Button is BuildMenuButtonItem))
		{
			(button.Button as BuildMenuButtonItem).CheckState(true);
		}
	}
	
	private void SetCursor(GameObject theTurretToSpawn)
	{
		if (_cursor != null)
		{
			// Any previous ghost is deactivated before it is swapped out.
			_cursor.SetActiveRecursively(false);
		}
		_cursor = CreateCursorFromTurret(theTurretToSpawn);
		// The ghost starts far off screen until the first hit point arrives. _cursor is already
		// set here, so SetBuildPoint also enters TurretDrag.
		SetBuildPoint(new Vector3(10000, 10000, 10000));
		_turretToSpawn = theTurretToSpawn;
		
		Container c = ObjectPool.Get(_turretToSpawn);
		if (c.Shoot != null)
		{
			// Range equals the minimum kit's radius plus the skill bonus, truncated to an int: 3.5
			// + 1.0 gives 4.
			int kitIndex 
			    = GameSettings.settings
					.parsed_building_list[c.Shoot.UnitType].minKit;
			
			RangeMarker.SetRange(
				(int)(GameSettings.settings
					.parsed_building_list[c.Shoot.UnitType]
					.parsed_kit_list[kitIndex].radius
					+ GamePlay.SkillManager
						.GetSkillBonusRadiusFactor(c.Shoot.UnitType)));
			RangeMarker.SetPosition(_pointToBuild);
		}
		c.ReturnToPool();
	}
	
	private GameObject CreateCursorFromTurret(GameObject turret)
	{
		GameObject cursor;
		if (!_cursors.TryGetValue(turret, out cursor))
		{
			// The clone keeps only MeshFilter, MeshRenderer and Transform, leaving a visual-only
			// ghost. Its renderers are switched to the VertexLit shader.
			cursor = Instantiate(turret, Vector3.zero, Quaternion.identity) as GameObject;
			Component[] components = cursor.GetComponentsInChildren<Component>();
			foreach(Component component in components.Where(component => !(component is MeshFilter) && !(component is MeshRenderer) && !(component is Transform)))
			{
				Destroy(component);
			}
			
			Renderer[] renderers = cursor.GetComponentsInChildren<Renderer>();
			foreach(Renderer rend in renderers)
			{
				rend.material.shader = Shader.Find("VertexLit");
			}
			_cursors.Add(turret, cursor); 
		}
		// The cached ghost is reactivated on every call, since DestroyCursor only deactivates it.
		_cursors[turret].SetActiveRecursively(true);
		return _cursors[turret];
	}
	
	private void SetCursorColor(Color color)
	{
		Renderer[] renderers = _cursor.GetComponentsInChildren<Renderer>();
		foreach(Renderer rend in renderers)
		{
			rend.material.color = color;
		}
	}
	
	private void DestroyCursor()
	{
		if (_cursor != null)
		{
			_cursor.SetActiveRecursively(false);
			RangeMarker.Hide();
		}
	}
	
	/// <summary>
	/// Without a cursor, the only effect is clearing FocusLost. Otherwise it moves the ghost and
	/// range marker, returns to TurretDrag, and tints yellow on a buildable tile or red on any
	/// other.
	/// </summary>
	private void SetBuildPoint(Vector3 buildPoint)
	{
		if (_cursor != null)
		{
			_cursor.transform.position = buildPoint;
			RangeMarker.SetPosition(buildPoint);
			State = MenuState.TurretDrag;
			_pointToBuild = buildPoint;
			
			Tile tile = Map.Tiles[_pointToBuild];
			if (tile.Buildable)
			{
				SetCursorColor(Color.yellow);
			}
			else
			{
				SetCursorColor(Color.red);
			}
		};
		FocusLost = false;
	}
	
	void OnMapSelectionRefreshed(bool selected)
	{
		// Only while a tower is being placed: the last cursor is kept after the placement ends.
		if (selected && State != MenuState.TurretSelect)
		{
			// Reapplies the same point, which refreshes the tint and returns the menu to
			// TurretDrag.
			SetBuildPoint(_pointToBuild);
		}
	}
	
	/// <summary>
	/// Acts only on a buildable tile. It wakes a pooled digger at the tile centre, hands it the
	/// turret prefab, and goes back to TurretSelect, which hides the cursor.
	/// </summary>
	private void SpawnTurret()
	{
		if (_turretToSpawn != null)
		{
			if (Map.Tiles[_pointToBuild].Buildable)
			{
				Map.RemoveTileSelection();
				myGUI.RemoveBlockingMenu(_menuApproveName);
				Container d = ObjectPool.Get(_digger);
				d.WakeUp(Map.Tiles[_pointToBuild].Center);
				DiggerController script = d.myGameObject.GetComponent<DiggerController>();
				script.setTurretToSpawn(_turretToSpawn);
				State = MenuState.TurretSelect;
				SoundManager.instance.fx.Play(SoundTrack.build_turret);		
				GlobalStats.Log(FlurryEvents.Game_Tower_BuildTower, "Tower", _turretToSpawn.name);
			}
		}
	}
	
	/// <summary>
	/// Losing focus cancels the placement.
	/// </summary>
	protected override void processFocusLoss()
	{
		State = MenuState.TurretSelect;
	}
	
	public override void ProcessTouch(Vector2 pos, TouchPhase phase)
	{
		switch(phase)
		{
		case TouchPhase.Ended:
		{
			// Releasing a touch while dragging moves the menu to approval.
			if (State == MenuState.TurretDrag)
			{
				State = MenuState.TurretApprove;
			}
			break;
		}
		}
		base.ProcessTouch(pos, phase);
	}
}
