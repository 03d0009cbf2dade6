using UnityEngine;

/// <summary>
/// A wave's indicator on the next-wave strip (MenuNextWave): it fades in as the strip carries it
/// right, starts the wave when it reaches the right edge, and a tap calls the wave at once.
/// </summary>
public class ButtonNextWave : ButtonHinted
{
	void Update()
	{
		float x = myTransform.position.x;
		SetAlpha(Mathf.Clamp01((x - MenuNextWave.INDICATORS_LEFT_THRESHOLD) / (MenuNextWave.INDICATORS_FULL_ALPHA_THRESHOLD - MenuNextWave.INDICATORS_LEFT_THRESHOLD)));
		if (x >= MenuNextWave.INDICATORS_RIGHT_THRESHOLD && MenuNextWave.State == WaveState.CountDownToNextWave)
		{
			MenuNextWave.State = WaveState.Start;
		}
	}

	/// <summary>
	/// The strip is pushed so that this indicator reaches the edge.
	/// </summary>
	protected override void Action()
	{
		if (MenuNextWave.State != WaveState.CountDownToNextWave) return;
		parentMenu.myTransform.position += Vector3.right * (MenuNextWave.INDICATORS_RIGHT_THRESHOLD - myTransform.position.x);
	}
}
