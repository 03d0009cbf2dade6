/*
 * Lays out a centred row of pooled lamps and blinks them one after another as a running light.
 * Init measures the lamp width once from a borrowed pool instance. WakeUp spaces the lamps by that
 * width plus _lampsSpacing, and Blink staggers each lamp's start. A missing lamp prefab leaves the
 * block empty.
 */
using System.Collections.Generic;
using UnityEngine;

public class LampBlock : ContainerComponent
{
    [SerializeField]
    private GameObject _lampPrefab;

    [SerializeField]
    private bool _rotated;
    
    private float _lampWidth; 

    [SerializeField]
    private int _lampsCount = 1;
    
    [SerializeField]
    private float _lampsSpacing = 2f;
    
    [SerializeField]
    private float _lampsBlinkMultiplier = 0.8f;

    [SerializeField]
    private float _blinkDuration = 0.3f;

    private List<BlinkingLed> _lamps = new List<BlinkingLed>();
    public float BlinkDuration { get { return _blinkDuration; } }

    public override void Init_DontCallMeManually()
    {
        if (_lampPrefab == null) return;
        Container c = ObjectPool.Get(_lampPrefab);
        // The measured instance goes straight back to the pool; only its on-screen width is kept
        // for the offsets.
        _lampWidth = c.myGameObject.GetComponent<ImageObjectAnimated>().spriteSizeOnscreen.x;
        c.ReturnToPool();
    }

    public override void WakeUp_DontCallMeManually()
    {
        if (_lampPrefab == null) return;
        for (int i = 0; i < _lampsCount; i++)
        {
            float offset = CalculateOffset(i);

            Container c = ObjectPool.Get(_lampPrefab);
            c.WakeUp(myTransform, new Vector3(offset, 0, 0));
            if (_rotated)
                c.myTransform.localEulerAngles = new Vector3(0f, 0f, 90f);
            _lamps.Add(c.myGameObject.GetComponent<BlinkingLed>());
        }
    }

    public float Blink(bool directionInversed)
    {
        float blinkDelay = 0f;
        // The defaults give 0.3 × 2 × 0.8 = 0.48 s between lamp starts. With 3 lamps, each lamp's
        // interval is 1.44 s, which is also the value returned.
        float singleLedBlinkInterval = _blinkDuration * 2 * _lampsBlinkMultiplier;
        float totalBlinkInterval = singleLedBlinkInterval * _lamps.Count;
        for (int i = 0; i < _lamps.Count; i++)
        {
            // directionInversed runs the sequence from the last lamp to the first.
            int index = directionInversed ? _lamps.Count - i - 1 : i;
            BlinkingLed lamp = _lamps[index];
            lamp.Blinker.BlinkDuration = _blinkDuration;
            lamp.Blinker.BlinkInterval = totalBlinkInterval;
            lamp.Blinker.Blink(Time.realtimeSinceStartup + blinkDelay);
            blinkDelay += singleLedBlinkInterval;
        }

        return totalBlinkInterval;
    }

    public void StopBlinking()
    {
        if (_lamps == null) return;
        foreach (var lamp in _lamps)
        {
            lamp.Blinker.StopBlink(0f);
        }
    }

    private float CalculateOffset(int i)
    {
        // An even count has no lamp at the centre; an odd count has its middle lamp there.
        if (_lampsCount%2 == 0) //even amount of lamps
        {
            // Indices are shifted so that none lands on 0. With 4 lamps, num runs -2, -1, 1, 2,
            // and the formula reduces to step × (num - 0.5 × sign(num)), giving -1.5, -0.5, 0.5
            // and 1.5 steps.
            int num = i - _lampsCount/2;
            if (num >= 0) num++;

            float step = _lampsSpacing + _lampWidth;
            return step*(num - 0.5f) - step*0.5f*Mathf.Sign(num) + step/2;
        }
        
        // With 3 lamps i=0..2 gives -1, 0 and 1 steps.
        return (i - _lampsCount/2)*(_lampsSpacing + _lampWidth);
    }

    public override void Hibernate_DontCallMeManually()
    {
        foreach (BlinkingLed lamp in _lamps)
        {
            lamp.ReturnToPool();
        }
        _lamps.Clear();
    }
}
