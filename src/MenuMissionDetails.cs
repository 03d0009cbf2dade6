/*
 * Assembles a mission preview panel out of pooled child containers: a background, preview image,
 * description, info box and then either a locker image and locker box or a difficulty box and
 * preview button. The IsLockerNeeded flag, as it stands at init time, decides which of those two
 * sets is created. On wake-up each created container is reparented and given a fixed local
 * position, and on hibernate each is disabled. SetMissionDetailsParams fills the description,
 * stats and locker texts from an XmlMission and the saved progress.
 */
using System;
using System.Linq;
using UnityEngine;

public class MenuMissionDetails : FadeableContainerComponent {
	public bool IsLockerNeeded;
	
	public GameObject Background;
	public GameObject PreviewImage;
	public GameObject LockerImage;
	public GameObject PreviewButton;
    public GameObject DifficultBox;
	public GameObject InfoBox;
	public GameObject MissionDescriptionBox;
	public GameObject LockerBox;
	
	private Container _background;
	private Container _infoBox;
	private Container _previewImage;
	private Container _lockerImage;
	private Container _missionDescriptionBox;
	private Container _lockerBox;
	private Container _previewButton;
    private Container _difficultBox;

	public string SceneName;

	/// <summary>
	/// Layer index assigned to the info box prefab during init.
	/// </summary>
	private int _infoBoxLayerIndex = 8;

	#region / Offsets block
	[SerializeField]
	private Vector2 _previewImagePosition = new Vector3(220, 70);
	[SerializeField]
	private Vector2 _infoBoxPosition = new Vector2(45, -125);
	[SerializeField]
	private Vector2 _missionDescriptionPosition = new Vector2(30, -50);
	[SerializeField]
	private Vector2 _lockerBoxLockedPosition = new Vector2(-100, 70);
	[SerializeField]
	private Vector2 _lockerBoxUnlockedPosition = new Vector2(-100, -220);
	[SerializeField]
	private Vector2 _difficultBoxPosition = new Vector2(-175, -185);

	[SerializeField]
	private Vector2 _myBackgroundSize = new Vector2(800, 600);

	#endregion

	public override void Init_DontCallMeManually() {
		InitializeBackground();
		InitializePreviewImage();
		InitializeMissionDescriptionBox();
		InitializeInfoBox();
		// Locker panels receive the locker image and locker box, while other panels receive the
		// difficulty box and preview button. Containers from the branch that is not taken stay
		// null.
		if (IsLockerNeeded) {
			InitializeLockerImage();
			InitializeLockerBox();
		} else {
            InitializeDifficultBox();
			InitializePreviewButton();
		}
	}

	public override void WakeUp_DontCallMeManually() {
		WakeUpMenuElement(_background, Vector3.zero);
		WakeUpMenuElement(_infoBox, _infoBoxPosition);
		WakeUpMenuElement(_previewImage, _previewImagePosition);
		// The locker image uses the same position as the preview image, so it sits on top of it.
		WakeUpMenuElement(_lockerImage, _previewImagePosition);
		WakeUpMenuElement(_missionDescriptionBox, _missionDescriptionPosition);
		WakeUpMenuElement(_previewButton, _previewImagePosition);
		// The locker box is placed higher when the mission is locked and lower when it is
		// unlocked.
		WakeUpMenuElement(_lockerBox, IsLockerNeeded ? _lockerBoxLockedPosition : _lockerBoxUnlockedPosition);
		WakeUpMenuElement(_difficultBox, _difficultBoxPosition);

		base.WakeUp_DontCallMeManually();
	}
	
	public override void Hibernate_DontCallMeManually() {
		HibernateContainer(_background);
		HibernateContainer(_previewImage);
		HibernateContainer(_lockerImage);
		HibernateContainer(_infoBox);
		HibernateContainer(_lockerBox);
		HibernateContainer(_missionDescriptionBox);
		HibernateContainer(_previewButton);
		HibernateContainer(_difficultBox);

		base.Hibernate_DontCallMeManually();
	}

	/// <summary>
	/// Null containers are skipped, so only the elements actually created are placed. The local
	/// position is set after WakeUp, so the offset is relative to this panel.
	/// </summary>
	private void WakeUpMenuElement(Container container, Vector3 position) {
		if (container == null) {
			return;
		}

		container.WakeUp(myTransform);		
		container.myTransform.localPosition = position;
	}

	private void HibernateContainer(Container container) {
		if (container != null) {
			container.Disable();
		}
	}

    private void InitializeDifficultBox() {
        if (DifficultBox != null) {
            _difficultBox = ObjectPool.Get(DifficultBox);
            _difficultBox.myTransform.parent = myTransform;
        }
    }

	private void InitializePreviewButton() {
		if (PreviewButton != null) {
			_previewButton = ObjectPool.Get(PreviewButton);
			_previewButton.myTransform.parent = myTransform;
		}				
	}

	private void InitializeInfoBox() {
		if (InfoBox != null) {			
			// The layer is set on the prefab GameObject itself, before an instance is taken from
			// the pool.
			InfoBox.layer = _infoBoxLayerIndex;
			_infoBox = ObjectPool.Get(InfoBox);
			_infoBox.myTransform.parent = myTransform;
		}
	}

	private void InitializeMissionDescriptionBox() {
		if (MissionDescriptionBox != null) {
			_missionDescriptionBox = ObjectPool.Get(MissionDescriptionBox);
			_missionDescriptionBox.myTransform.parent = myTransform;
		}
	}

	private void InitializePreviewImage() {
		if (PreviewImage != null) {
			_previewImage = ObjectPool.Get(PreviewImage);
			_previewImage.myTransform.parent = myTransform;
		}		
	}

	private void InitializeBackground() {
		if (Background != null) {
			_background = ObjectPool.Get(Background);
			_background.myTransform.parent = myTransform;

			// After the background is fetched, it is resized to _myBackgroundSize, 800 by 600 by
			// default, if it has an image.
			if (_background != null && _background.Image != null) {
				_background.Image.SetImageSize(_myBackgroundSize);
			}
		}
	}

	private void InitializeLockerImage() {
		if (LockerImage != null) {
			_lockerImage = ObjectPool.Get(LockerImage);
			_lockerImage.myTransform.parent = myTransform;
		}
	}

	private void InitializeLockerBox() {
		if (LockerBox != null) {
			_lockerBox = ObjectPool.Get(LockerBox);
			_lockerBox.myTransform.parent = myTransform;
		}		
	}

	/// <summary>
	/// The components are read from the prefab fields MissionDescriptionBox, InfoBox and LockerBox,
	/// not from the pooled containers.
	/// </summary>
	public void SetMissionDetailsParams(XmlMission xmlMission) {
		var descriptionBox = MissionDescriptionBox.GetComponent<MenuMissionDescription>();
		var ttx = InfoBox.GetComponent<MenuMissionTTX>();

		if (Debug.isDebugBuild) {
			Debug.Log(String.Format("{0}, {1}, {2}, {3}", 
			                        xmlMission.desc_string_id, 
			                        xmlMission.iphone_desc_string_id, 
			                        xmlMission.code, 
			                        xmlMission.task));
		}

		// The flag is copied first because SetMissionDescription checks it to decide whether to
		// fill the details and target texts.
		descriptionBox.IsLockerNeeded = IsLockerNeeded;
		// The total is the number of configured missions on the same planet, so the title reads as
		// mission code out of that count.
		descriptionBox.SetMissionDescription(xmlMission.desc_string_id, 
		                                     xmlMission.iphone_desc_string_id, 
		                                     xmlMission.title_string_id, 
		                                     xmlMission.code, 
		                                     GameSettings.settings.system.mission_list.Count(x => x.planet == xmlMission.planet), 
		                                     xmlMission.task);

		var starsEarned = GamePlay.GameProgress.GetStarsForMission(xmlMission.planet, xmlMission.code);
		var scoreEarned = GamePlay.GameProgress.GetScores(xmlMission.planet, xmlMission.code);
        var completedDifficulty = GamePlay.GameProgress.GetMaxDifficulty(xmlMission.planet, xmlMission.code);
        int difficultyTitleStringId = Const.StringIdUnknownDifficulty;
        // Difficulties below Undefined have a configured title; otherwise the unknown-difficulty
        // string is shown. First throws if no entry matches.
        if (completedDifficulty < DifficultyType.Undefined) {
            difficultyTitleStringId = GameSettings.settings.difficulty_list.First(x => x.value == completedDifficulty).title_string_id;
        }

        // The score is rounded up before display, so 12.2 shows as 13.
        ttx.SetMissionInfo(starsEarned, Mathf.Ceil(scoreEarned), difficultyTitleStringId);

		// Passes the locked state and the required star count to the locker box, which places the
		// star count into its text parameters.
		var lockerBox = LockerBox.GetComponent<MenuMissionLockerBox>();		
		lockerBox.IsLocked = IsLockerNeeded;
		lockerBox.SetLockerBoxInfo(xmlMission.stars_req);
	}
}
