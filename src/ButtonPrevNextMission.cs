/*
 * A left or right arrow button that cycles the mission preview panels of one planet. From the
 * parent MenuMissionSelection it takes the planet type and all MenuMissionDetails children, then
 * keeps only the panels whose names begin with the planet's name. It moves the shared
 * CurrentPlanetMission index forward or back with wrap-around, tweens the incoming and outgoing
 * panels, and writes the index back for that planet.
 */
using System.Collections.Generic;
using UnityEngine;

public class ButtonPrevNextMission : ButtonBase {
	public bool IsNextMode;
	
	public ButtonPrevNextMission() : base() {		
		NextIndex = 0;
		PreviousIndex = 0;
	}
	
	private int PreviousIndex {get; set; }

	private int NextIndex {get; set; }

	private List<MenuMissionDetails> previewList;

	private Vector3 _leftPreviewPosition = new Vector3(-Const.ScreenWidth, Const.ScreenHeight/2, 0f);
	private Vector3 _rightPreviewPosition = new Vector3(Const.ScreenWidth * 2, Const.ScreenHeight/2, 0f);
	private Vector3 _middlePreviewPosition = new Vector3(Const.ScreenWidth/2, Const.ScreenHeight/2, 0f);

	protected override void Action()
	{
		ChangeMissionPreview(myTransform.parent.gameObject.GetComponent<MenuMissionSelection>().PlanetType,
			myTransform.parent.gameObject.GetComponentsInChildren<MenuMissionDetails>());		
	}

	public void ChangeMissionPreview(PlanetType planetType, MenuMissionDetails[] previews)
	{			
		MenuMissionSelection.CurrentPlanetMissionIndex = MenuMissionSelection.GetCurrentPlanetMissionIndex(planetType);	

		List<MenuMissionDetails> allPreviews = new List<MenuMissionDetails>(previews);

		// The list is rebuilt on every press, and its order follows the child order returned by
		// GetComponentsInChildren.
		previewList = allPreviews.FindAll(x => x.gameObject.name.StartsWith(planetType.ToString()));

		if (IsNextMode) {
			GoToNextPreview();
		} else {
			GoToPrevPreview();
		}

		MenuMissionSelection.SetCurrentPlanetMissionIndex(planetType, MenuMissionSelection.CurrentPlanetMissionIndex);
	}

	private void GoToNextPreview() {
		PreviousIndex = MenuMissionSelection.CurrentPlanetMissionIndex;
		// Wraps at the end of the list: with 3 previews, index 2 goes to 0. With 1 preview the
		// index stays at 0, so nothing moves.
		if (MenuMissionSelection.CurrentPlanetMissionIndex == previewList.Count - 1) {
			// if last index needs special handling in case there's only one element
			if (previewList.Count > 1) 
				MenuMissionSelection.CurrentPlanetMissionIndex = 0;
		} else {
			MenuMissionSelection.CurrentPlanetMissionIndex++;
		}

		NextIndex = MenuMissionSelection.CurrentPlanetMissionIndex;

		// When the index does not change, as with a single preview, no animation or sound plays.
		if (PreviousIndex != NextIndex) {
			ShowCurrentPreview();
		}
	}

	private void GoToPrevPreview() {
		PreviousIndex = MenuMissionSelection.CurrentPlanetMissionIndex;
		// Wraps at the start of the list: with 3 previews, index 0 goes to 2.
		if (MenuMissionSelection.CurrentPlanetMissionIndex - 1 < 0) {
			// if first index needs special handling in case there's only one element
			if (previewList.Count > 1)
				MenuMissionSelection.CurrentPlanetMissionIndex = previewList.Count - 1;
		} else {			
			MenuMissionSelection.CurrentPlanetMissionIndex--;
		}

		NextIndex = MenuMissionSelection.CurrentPlanetMissionIndex;
		
		if (PreviousIndex != NextIndex) {
			ShowCurrentPreview();
		}
	}

	/// <summary>
	/// The incoming panel is first placed off-screen on the side it arrives from, then both panels
	/// are tweened over 1.5 seconds: in next mode it enters from the right and the old panel exits
	/// to the left, and in previous mode the directions are reversed.
	/// </summary>
	private void ShowCurrentPreview() {
		if (IsNextMode) {
			previewList[NextIndex].transform.position = _rightPreviewPosition;	
			
			iTween.MoveTo(previewList[NextIndex].gameObject, _middlePreviewPosition, 1.5f);
			iTween.MoveTo(previewList[PreviousIndex].gameObject, _leftPreviewPosition, 1.5f);	
		} else {
			previewList[NextIndex].transform.position = _leftPreviewPosition;	
			
			iTween.MoveTo(previewList[NextIndex].gameObject, _middlePreviewPosition, 1.5f);
			iTween.MoveTo(previewList[PreviousIndex].gameObject, _rightPreviewPosition, 1.5f);	
		}

        SoundManager.instance.fx.Play(SoundTrack.select_map);		
	}
}
