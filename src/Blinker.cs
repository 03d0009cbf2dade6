using UnityEngine;

/// <summary>
/// Blinks an IAlphaChangable on real time, so a paused game goes on blinking. One blink raises
/// the alpha from 0 to 1 over BlinkDuration and lowers it back to 0 over the same time; while
/// Looped, a blink starts every BlinkInterval seconds (start to start), otherwise there is one.
/// The owner calls Update every frame.
/// </summary>
public class Blinker
{
	private readonly IAlphaChangable target;
	private bool blinking;
	private float startTime;

	public Blinker(IAlphaChangable target)
	{
		this.target = target;
		this.BlinkDuration = 0.5f;
		this.BlinkInterval = 2f;
		this.Looped = true;
	}

	public float BlinkDuration { get; set; }
	public float BlinkInterval { get; set; }
	public bool Looped { get; set; }

	/// <summary>
	/// Starts blinking at the given Time.realtimeSinceStartup; a time already past means now.
	/// Until then the alpha is left as it is.
	/// </summary>
	public void Blink(float startRealtime)
	{
		this.startTime = Mathf.Max(startRealtime, Time.realtimeSinceStartup);
		this.blinking = true;
	}

	/// <summary>
	/// Stops blinking and leaves the target at the given alpha.
	/// </summary>
	public void StopBlink(float alphaToLeave)
	{
		this.blinking = false;
		this.target.SetAlpha(alphaToLeave);
	}

	public void Update()
	{
		if (!this.blinking)
			return;

		float time = Time.realtimeSinceStartup - this.startTime;
		if (time < 0)
			return;

		if (this.Looped)
		{
			time = time % this.BlinkInterval;
		}
		else if (time >= 2 * this.BlinkDuration)
		{
			this.StopBlink(0);
			return;
		}

		float alpha = time < this.BlinkDuration ? time / this.BlinkDuration : 2 - time / this.BlinkDuration;
		this.target.SetAlpha(Mathf.Clamp01(alpha));
	}
}
