using UnityEngine;

/// <summary>
/// Sits on the orthographic GUI camera of a scene; the camera sees the 1024x768 virtual-pixel GUI
/// space (layer 8) centred at (512, 384).
/// </summary>
public class CameraGUI : MonoBehaviour
{
	private static Camera _camera;

	void Awake()
	{
		_camera = camera;
	}

	public static Camera Get()
	{
		return _camera;
	}

	/// <summary>
	/// GUI units per virtual pixel of screen height: 1 when the camera shows the full 768 pixels.
	/// </summary>
	public static float OrthoSizeScale
	{
		get { return _camera.orthographicSize / (Const.ScreenHeight / 2f); }
	}
}
