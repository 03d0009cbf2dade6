/*
 * A menu button that selects one game difficulty and shows whether that difficulty is the current
 * one. During init it takes an LED container and a text container from the object pool. On wake-up
 * it places both at fixed offsets from the button, fills the label from a per-difficulty string id
 * and sets the LED frame. Pressing the button writes its difficulty into
 * GamePlay.SelectedDifficult. UpdateLed is subscribed to onDifficultChanged, so every difficulty
 * button in the group redraws its LED when the selection changes.
 */
using System.Collections.Generic;
using UnityEngine;


public class ButtonDifficult : ButtonBase {
    /// <summary>
    /// Maps each difficulty to the string id of its label. A Difficult value with no entry here
    /// throws KeyNotFoundException in PostWakeUp.
    /// </summary>
    private static readonly Dictionary<DifficultyType, int> _difficultyStringIds = new Dictionary<DifficultyType, int> {
        { DifficultyType.Easy, 3108 },
        { DifficultyType.Normal, 3109 },
        { DifficultyType.Hard, 3110 }
    };

    public DifficultyType Difficult;
    public MenuTowerButtonLedStates EnabledLed;
    public MenuTowerButtonLedStates DisabledLed;
    public Vector2 LampOffset = new Vector2(40, 0);
    public Vector2 TextOffset = new Vector2(45, 0);

    public GameObject LedPrefab;
    public GameObject TextBoxPrefab;

    private Container _ledContainer;
    private Container _textContainer;
    private ImageObjectAnimated _ledImage;

    public override void Init_DontCallMeManually() {
        base.Init_DontCallMeManually();
        // The subscription is made once, in init, so that the LED follows changes made by other
        // difficulty buttons.
        EventManager.onDifficultChanged += UpdateLed;

        if (LedPrefab != null) {
            _ledContainer = ObjectPool.Get(LedPrefab);
            _ledContainer.myTransform.parent = this.myTransform;
            _ledImage = _ledContainer.myTransform.GetComponent<ImageObjectAnimated>();
        }

        if (TextBoxPrefab != null) {
            _textContainer = ObjectPool.Get(TextBoxPrefab);
        }
    }

    protected override void PostWakeUp() {
        base.PostWakeUp();

        if (_ledContainer != null) {
            _ledContainer.WakeUp(myTransform, LampOffset);
            _ledImage = _ledContainer.myTransform.GetComponent<ImageObjectAnimated>();
        }

        if (_textContainer != null) {
            // The string id is assigned before WakeUp so that the text box appears with the
            // correct label.
            _textContainer.TextBox.StringID = _difficultyStringIds[Difficult];
            _textContainer.WakeUp(myTransform, TextOffset);
        }

        UpdateLed();
    }

    public override void Hibernate_DontCallMeManually() {
        if (_ledContainer != null) {
            _ledContainer.Disable();
        }

        base.Hibernate_DontCallMeManually();
    }

    protected override void Pressed()
    {
        // Press, release and cancel are all ignored on the button whose difficulty is already
        // selected, so it gives no press feedback.
        if (GamePlay.SelectedDifficult == Difficult) {
            return;
        }
        base.Pressed();
    }

    protected override void Released()
    {
        if (GamePlay.SelectedDifficult == Difficult) {
            return;
        }
        base.Released();
    }

    protected override void Canceled()
    {
        if (GamePlay.SelectedDifficult == Difficult) {
            return;
        }
        base.Canceled();
    }

    protected override void Action() {
        GamePlay.SelectedDifficult = Difficult;
    }
    
    /// <summary>
    /// Shows the EnabledLed frame when this button's difficulty is selected and DisabledLed
    /// otherwise. The enum value is used as the frame index, and RequestTransform then applies the
    /// change.
    /// </summary>
    private void UpdateLed() {
        if (GamePlay.SelectedDifficult == Difficult) {
            _ledImage.SetFrame((int)EnabledLed);
        } else {
            _ledImage.SetFrame((int)DisabledLed);
        }

        _ledImage.RequestTransform();
    }
}
