/*
 * Contract for objects that slide out over a time by an offset and back in, with a settable side
 * flag and their GameObject.
 */
using UnityEngine;

public interface IRobotSlider
{
    void SlideOut(float time, Vector2 offset);
    void SlideIn(float time);
    bool IsLeft { get; set; }
    GameObject GameObject { get; }
}
