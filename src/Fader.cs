using UnityEngine;

/// <summary>
/// Fades an IAlphaChangable from its current alpha to a target over a time, on real time so menus
/// fade while the game is paused. The owner calls Update every frame.
/// </summary>
public class Fader
{
	private readonly IAlphaChangable target;
	private bool fading;
	private float startAlpha;
	private float targetAlpha;
	private float startTime;
	private float duration;

	public Fader(IAlphaChangable target)
	{
		this.target = target;
	}

	/// <summary>
	/// A time of zero sets the alpha at once, so the next fade starts from it.
	/// </summary>
	public void Fade(float targetAlpha, float seconds)
	{
		if (seconds <= 0)
		{
			this.fading = false;
			this.target.SetAlpha(targetAlpha);
			return;
		}
		this.startAlpha = this.target.CurrentAlpha;
		this.targetAlpha = targetAlpha;
		this.startTime = Time.realtimeSinceStartup;
		this.duration = seconds;
		this.fading = true;
	}

	public void Update()
	{
		if (!this.fading)
			return;

		float part = (Time.realtimeSinceStartup - this.startTime) / this.duration;
		if (part >= 1)
		{
			this.fading = false;
			this.target.SetAlpha(this.targetAlpha);
			return;
		}
		this.target.SetAlpha(Mathf.Lerp(this.startAlpha, this.targetAlpha, part));
	}
}
