using UnityEngine;

/// <summary>
/// Calculates FPS counter.
/// </summary>
public class Fps : MonoBehaviour {
	
	/// <summary>
	/// Static, so CurrentFps reads the value of the most recently updated counter.
	/// </summary>
	private static float fps;
	private static float sampleCounter;
	
	void Start()
	{
		transform.position=new Vector3(0, Const.ScreenHeight-100, 0);
		fps=30;
		sampleCounter=0;
	}
	
	// Update is called once per frame
	void Update () {
		// skip zero-length frames (or we'd be dividing by zero)
		if (Time.deltaTime <= 0f) return; 
		
		// add the duration of this frame to a sample stack
		sampleCounter+=Time.deltaTime;
		
		// compute FPS by the equasion:
		// FPS = 1 / frame duration (in seconds)
		fps=(99*fps+ 1.0f/Time.deltaTime)/100.0f;
		// sampleCounter is only accumulated and reset here; it does not feed into fps.
		if (sampleCounter>0.5f)
		{
			sampleCounter=0;	// dispose sample stack
		}

		
	}

	public static float CurrentFps
	{
		get
		{
			return Fps.fps;
		}
	}
}
