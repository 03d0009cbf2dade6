using UnityEngine;

public class ShowInTimePause : MonoBehaviour
{
	private static Vector3 _showDirection = Vector3.zero;

	private void MoveItemTo(GameObject _showObject, Vector3 _shwPiont, float _showTime)
	{
		_showObject.transform.Translate(_showDirection * Time.realtimeSinceStartup * _showTime);
	}
	// Update is called once per frame
	private void Update()
	{
	}
}
