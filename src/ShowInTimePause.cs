/*
 * Moves a given object along a shared static direction, scaled by real time since startup and the
 * given duration.
 */
using UnityEngine;

public class ShowInTimePause : MonoBehaviour
{
	private static Vector3 _showDirection = Vector3.zero;

	private void MoveItemTo(GameObject showObject, Vector3 showPoint, float showTime)
	{
		showObject.transform.Translate(_showDirection * Time.realtimeSinceStartup * showTime);
	}
	// Update is called once per frame
	private void Update()
	{
	}
}
