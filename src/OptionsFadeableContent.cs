/*
 * Adds a row of continuously blinking LEDs to the fadeable content block. WakeUp spawns the LEDs
 * before the base content, and Hibernate returns them before the base content. OnContentHide
 * freezes every LED at its current brightness.
 */
using System.Collections.Generic;
using UnityEngine;

public class OptionsFadeableContent : FadeableContainerComponent
{
    [SerializeField]
    private GameObject _ledPrefab;

    [SerializeField]
    private MenuTowerButtonLedStates _enabledState = MenuTowerButtonLedStates.BlueActive;

    [SerializeField]
    private int _ledsCount = 3;

    [SerializeField]
    private Vector2 _ledPosition = Vector2.zero;

    [SerializeField]
    private Vector2 _ledOffset = new Vector2(-16, 0);

    [SerializeField]
    private float _ledBlinkDuration = 1f;

    [SerializeField]
    private float _ledBlinkInterval = 1f;

    private List<Container> _blinkingLeds = new List<Container>();

    public override void WakeUp_DontCallMeManually()
    {
        Vector2 offset = Vector2.zero;
        for (int i = 0; i < _ledsCount; i++)
        {
            Container led = ObjectPool.Get(_ledPrefab);
            // Each LED sits one _ledOffset further along. With the defaults, three LEDs sit at (0,
            // 0), (-16, 0) and (-32, 0) from _ledPosition.
            led.WakeUp(myTransform, _ledPosition + offset);
            var blinkingImage = led.myGameObject.GetComponent<ImageObjectAnimated>();
            blinkingImage.SetFrame((int)_enabledState);
            blinkingImage.Blinker.BlinkDuration = _ledBlinkDuration;
            blinkingImage.Blinker.BlinkInterval = _ledBlinkInterval;
            blinkingImage.Blinker.Looped = true;
            // The blinker is stopped before the looped blink is started from the current real
            // time.
            blinkingImage.Blinker.StopBlink(0f);
            blinkingImage.Blinker.Blink(Time.realtimeSinceStartup);
            _blinkingLeds.Add(led);
            offset += _ledOffset;
        }
        base.WakeUp_DontCallMeManually();
    }

    public override void Hibernate_DontCallMeManually()
    {
        foreach (Container led in _blinkingLeds)
        {
            led.ReturnToPool();
        }
        _blinkingLeds.Clear();

        base.Hibernate_DontCallMeManually();
    }

    public override void OnContentHide()
    {
        if (_blinkingLeds == null) return;
        foreach (Container led in _blinkingLeds)
        {
            // Stopping at the current alpha holds each LED where the blink left it instead of
            // resetting it.
            var currentAlpha = led.Image.CurrentAlpha;
            led.Image.Blinker.StopBlink(currentAlpha);
        }
    }
}
