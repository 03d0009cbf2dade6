using UnityEngine;

/// <summary>
/// Turns an object by an added angle, evenly over a time in real seconds, so the turn goes on
/// while the game is paused (as the robot hand's tweens that ignore the time scale).
/// </summary>
public class ZImageRotator : MonoBehaviour
{
	private Vector3 _startAngles;
	private Vector3 _delta;
	private float _startTime;
	private float _time;

	/// <summary>
	/// Adds eulerDelta to the object's local angles over time seconds; a turn still running stops
	/// where it is and the new one starts from there.
	/// </summary>
	public static void RotateAdd(GameObject go, float time, Vector3 eulerDelta)
	{
		ZImageRotator rotator = go.GetComponent<ZImageRotator>();
		if (rotator == null)
		{
			rotator = go.AddComponent<ZImageRotator>();
		}
		rotator._startAngles = go.transform.localEulerAngles;
		rotator._delta = eulerDelta;
		rotator._startTime = Time.realtimeSinceStartup;
		rotator._time = time;
		rotator.enabled = true;
	}

	void Update()
	{
		float part = Mathf.Clamp01((Time.realtimeSinceStartup - _startTime) / _time);
		transform.localEulerAngles = _startAngles + _delta * part;
		if (part >= 1f)
		{
			enabled = false;
		}
	}
}
