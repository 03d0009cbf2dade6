/*
 * Counts _startTime down by frame time and, once it drops below zero, plays the object's animation
 * one time.
 */
using UnityEngine;

public class PurchaseScreenshotsShakerAnimation : MonoBehaviour
{
    [SerializeField]
    private float _startTime;
    private bool _started;

    void Update()
    {
        if (this._started == false)
        {
            _startTime -= Time.deltaTime;
            if (_startTime < 0)
            {
                gameObject.animation.Play();
                _started = true;
            }
        }        
    }
}
