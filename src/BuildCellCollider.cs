/*
 * Turns touch input on one build grid cell into game actions. The cell is computed from the
 * collider's position at Start. Every handler resolves the unit on that cell through Map.Tiles.
 * Touch up clicks the unit or opens a menu point beside the cell. Touch down selects a tower, and
 * drag forwards the cell to the GUI. Comparing against RallyPoint.RallyCells raises the rally
 * point pressed and released events.
 */
using UnityEngine;


public sealed class BuildCellCollider : MonoBehaviour, IColliderController
{
	private Cell myCell;
	
	private void Start()
	{
		myCell = new Cell(transform.position);
	}

	public void OnTouchUp()
	{
		// Clearing tile priorities and announcing it comes before the click is handled, so the
		// click starts from no highlighted tiles.
		Map.Tiles.ResetTilePriorities();
		if(EventManager.onTilePriorityRemoved != null)
		{
			EventManager.onTilePriorityRemoved(transform);
		}
		
		Tile tile = Map.Tiles[myCell];
		Container container = tile.Unit;
        if (container != null && container.Clickable != null)
        {
            // While a blocking menu is open, a tap on a clickable unit does nothing. It also does
            // not fall through to the menu-point path.
            if (!myGUI.IsAnyBlockingMenuActive)
            {
                container.Clickable.Action();
            }
        }
        else
        {
            WorldPointOfHit(transform.position);
        }
        
		
				for(int i = 0; i < RallyPoint.RallyCells.Length; i++)
		{
			if(myCell == RallyPoint.RallyCells[i])
			{
				if(EventManager.RallyPointReleased != null)
				{
					EventManager.RallyPointReleased();
				}
			}
		}
	}
	
	public void OnTouchDown()
	{
		// If something wrong with time
		if (Time.timeScale <= 0.01f) return;
		
		Tile tile = Map.Tiles[myCell];
		Container container = tile.Unit;
		
		// Holding Space while touching a unit with HP deals 1000000 kinetic damage to it.
		if (Input.GetKey(KeyCode.Space) && container != null && container.HP != null)
		{
			Debug.LogWarning("IDDQD!!!!!");
			container.HP.receiveDamage(CastableEffectType.KineticDamage, 1000000);
		}
		
		if (container != null && container.Tower != null)
		{
			container.Tower.OnSelect();
		}
		
		
		for(int i = 0; i < RallyPoint.RallyCells.Length; i++)
		{
			if(myCell == RallyPoint.RallyCells[i])
			{
				// Marks the touch as handled, so HPColliderHolder code reading this flag can tell
				// it was used for a rally point.
				HPColliderHolder.ActionHandled = true;
				if(EventManager.RallyPointPressed != null)
				{
					EventManager.RallyPointPressed();
				}
			}
		}
	}
	
	public void OnTouchDrag (TouchEventArgs eventArgs)
	{
		// sqrMagnitude above 25 means the drag moved more than 5 in length since the last event;
		// smaller jitter keeps the tile priorities.
		if(eventArgs.DeltaPosition.sqrMagnitude > 25)
		{
			Map.Tiles.ResetTilePriorities();
			if(EventManager.onTilePriorityRemoved != null)
			{
				EventManager.onTilePriorityRemoved(transform);
			}
		}
		
		// Counts the rally cells this cell is not, so release fires only when it matches none of
		// them.
		int checkCount = 0;
		
		for(int i = 0; i < RallyPoint.RallyCells.Length; i++)
		{
			if(myCell != RallyPoint.RallyCells[i])
			{
				checkCount++;
			}
		}
		
		if(checkCount == RallyPoint.RallyCells.Length)
		{
			if(EventManager.RallyPointReleased != null)
			{
				EventManager.RallyPointReleased();
			}
		}
		
		myGUI.Command(iTween.Hash("CellClicked", myCell));
	}

	public void OnTouchCancel ()
	{
		if(!myGUI.IsAnyBlockingMenuActive)
		{
			Map.Tiles.ResetTilePriorities();
			if(EventManager.onTilePriorityRemoved != null)
			{
				EventManager.onTilePriorityRemoved(transform);
			}
		}
		
		// Cancelling the touch hands scrolling back to the camera if a build menu button had
		// locked it.
		if (BuildMenuButtonItem.CameraLocked)
		{
			CameraGame.ScrollLock = false;
			BuildMenuButtonItem.CameraLocked = false;
		}
	}

	/// <summary>
	/// Moves the hit point one unit horizontally in the camera's facing direction and sets its
	/// height to plateau level. For example, with a camera yaw of 90° the point shifts by x + 1 and
	/// z + 0.
	/// </summary>
	public void WorldPointOfHit (Vector3 worldPoint)
	{
		float distance = 1;
		float angle = CameraGame.Get().transform.eulerAngles.y * Mathf.Deg2Rad;
		
		Vector3 menuPoint = worldPoint;
		menuPoint.y = Tile.HEIGHT_PLATO;
		menuPoint.z += distance * Mathf.Cos(angle);
		menuPoint.x += distance * Mathf.Sin(angle);
		
		myGUI.Command(iTween.Hash("WorldHitPoint", menuPoint));
	}
}
