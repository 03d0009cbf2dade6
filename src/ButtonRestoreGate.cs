/*
 * A blinking HUD button that restores a destroyed gate, showing a pooled counter of the
 * restorations left. Gate events switch it between Up, after a destruction, and Locked, after the
 * gate wakes. The State setter restyles the icon, blinker and counter each time. Pressing in game
 * mode spends one restoration and broadcasts the new count. With none left, it starts a purchase
 * instead.
 */
using System;
using System.Globalization;
using UnityEngine;

public class ButtonRestoreGate : BlinkingButton
{
    [SerializeField]
    private GameObject _counterPrefab;
    private Container _counter;
    [SerializeField]
    private Vector3 _counterPosition = Vector3.zero;

    [SerializeField]
    private float _iconBlinkDuration = 0.8f;
    [SerializeField]
    private float _iconBlinkInterval = 1.0f;

    public static int SucceededGateRestorationCounter = 0;

    /// <summary>
    /// Setting any state other than Locked starts a looping blink and shows the icon and counter at
    /// full opacity. Locked stops the blinking, greys the icon and halves the alpha of the icon and
    /// counter.
    /// </summary>
    public override ButtonState State
    {
        get
        {
            return base.State;
        }
        set
        {
            base.State = value;

            if (State != ButtonState.Locked)
            {
                buttonIcon.Image.Blinker.Looped = true;
                buttonIcon.Image.Blinker.BlinkDuration = _iconBlinkDuration;
                buttonIcon.Image.Blinker.BlinkInterval = _iconBlinkInterval;
                buttonIcon.Image.Blinker.Blink(Time.realtimeSinceStartup);

                buttonIcon.Image.SetColor(Color.white);
                buttonIcon.Image.SetAlpha(1);
                if (Blinker != null)
                {
                    Blinker.Looped = true;
                    Blinker.BlinkDuration = _iconBlinkDuration;
                    Blinker.BlinkInterval = _iconBlinkInterval;
                    Blinker.Blink(Time.realtimeSinceStartup);
                }

                if (_counter != null)
                {
                    _counter.TextBox.SetAlpha(1);
                    _counter.TextBox.UpdateText();
                }
            }
            else
            {
                buttonIcon.Image.Blinker.StopBlink(1);
                buttonIcon.Image.SetColor(Color.gray);
                buttonIcon.Image.SetAlpha(0.5f);
                if (Blinker != null)
                {
                    Blinker.StopBlink(0.0f);
                }

                if (_counter != null)
                {
                    _counter.TextBox.SetAlpha(0.5f);
                    _counter.TextBox.UpdateText();
                }
            }
        }    
    }

    public override void WakeUp_DontCallMeManually ()
    {
        base.WakeUp_DontCallMeManually ();
        
        if (_counterPrefab != null)
        {
            // The counter is a pooled container placed under this button at _counterPosition. Its
            // text starts from the current restoration count, written with invariant culture.
            _counter = ObjectPool.Get(_counterPrefab);
            _counter.WakeUp(myTransform, _counterPosition);
            _counter.TextBox.Text = GamePlay.GateRestorationCount.ToString(CultureInfo.InvariantCulture);
            _counter.TextBox.UpdateText();
        }

        EventManager.OnGateWakeUp += OnGateWakeUp;
        EventManager.OnGateDestroyed += OnGateDestroyed;
        EventManager.GateRestoreCountUpdated += GateRestoreCounterUpdated;
        
        // The button is pressable when there is no gate instance or its hp is zero or below;
        // otherwise the gate is intact and the button starts Locked.
        if (Gate.Instance == null || Gate.Instance.Hp <= 0)
        {
            State = ButtonState.Up;
        }
        else
        {
            State = ButtonState.Locked;    
        }
    }

    public override void Hibernate_DontCallMeManually ()
    {
        EventManager.OnGateWakeUp -= OnGateWakeUp;
        EventManager.OnGateDestroyed -= OnGateDestroyed;
        EventManager.GateRestoreCountUpdated -= GateRestoreCounterUpdated;
        
        base.Hibernate_DontCallMeManually ();
    }

    private void GateRestoreCounterUpdated()
    {
        if (_counter == null) return;
        _counter.TextBox.Text = GamePlay.GateRestorationCount.ToString(CultureInfo.InvariantCulture);
        _counter.TextBox.UpdateText();
    }
    
    private void OnGateDestroyed()
    {
        State = ButtonState.Up;
        // The restoration prompt box appears only while the restoration counter has not gone past
        // Const.InitialRestoreGateCounter.
        if (SucceededGateRestorationCounter <= Const.InitialRestoreGateCounter)
        {
            Hud.Instance.ShowRestorationGateBox();
        }
    }
    
    private void OnGateWakeUp()
    {
        State = ButtonState.Locked;
    }
    
    protected override void Pressed()
    {
        // Presses are ignored outside the Game state, for example in menus.
        if (GamePlay.State != GameState.Game) return;
        base.Pressed();
    }

    protected override void Released()
    {
        if (GamePlay.State != GameState.Game) return;
        base.Released();
    }

    protected override void Action ()
    {
        GlobalStats.Log(FlurryEvents.Game_RestoreGate, new string[] {
            "Planet", GamePlay.PlanetType.ToString(),
            "MissionIdex", GamePlay.MissionIndex.ToString(CultureInfo.InvariantCulture),
            "Difficulty", GamePlay.SelectedDifficult.ToString(),
            "RestorationsLeft", GamePlay.GateRestorationCount.ToString(CultureInfo.InvariantCulture)
        });
        
        // OnRestoreGate fires before the decrement, so its listeners still see the old count. For
        // example, with 1 left, listeners see 1, the count drops to 0, and the next press goes to
        // the purchase path.
        if (GamePlay.GateRestorationCount > 0)
        {
            if (EventManager.OnRestoreGate != null)
            {
                EventManager.OnRestoreGate();
            }
            GamePlay.GateRestorationCount--;
            if (EventManager.GateRestoreCountUpdated != null)
            {
                EventManager.GateRestoreCountUpdated();
            }
        }
        else
        {
            PurchaseManager.PurchaseGateRestoration();
        }
    }
}
