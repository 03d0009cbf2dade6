/*
 * Sets up a blinking LED on its GameObject: on wake-up it takes the animated image there, shows
 * the frame picked by the serialized state, makes it invisible and exposes that image's Blinker.
 */
using UnityEngine;

public class BlinkingLed : ContainerComponent
{
    private ImageObjectAnimated _blinkTarget;

    /// <summary>
    /// Achtung: state variable
    /// </summary>
    [SerializeField]
    private MenuTowerButtonLedStates _blinkingLedState = MenuTowerButtonLedStates.BlueActive;

    public Blinker Blinker { get; private set; }

    public override void Init_DontCallMeManually()
    {
    }

    public override void Hibernate_DontCallMeManually()
    {
    }

    public override void WakeUp_DontCallMeManually()
    {
        _blinkTarget = gameObject.GetComponent<ImageObjectAnimated>();
        _blinkTarget.SetFrame((int)_blinkingLedState);
        _blinkTarget.SetAlpha(0);

        Blinker = _blinkTarget.Blinker;
    }

}
