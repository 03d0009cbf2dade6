using UnityEngine;

/// <summary>
/// Damage animation part of a unit, reached through Container.animation (HP plays it on a hit).
/// It plays the hit clip of the Animation on its own object, when that Animation has the clip.
/// </summary>
public class DamageAnimation : ContainerComponent
{
	public string DamageKineticClip = "DamageKinetic";
	public string DamageExplosiveClip = "DamageExplosive";

	private Animation damageAnimation;

	public override void Init_DontCallMeManually()
	{
		this.damageAnimation = this.gameObject.animation;
	}

	public override void WakeUp_DontCallMeManually()
	{
	}

	public override void Hibernate_DontCallMeManually()
	{
	}

	public void PlayDamageKinetic()
	{
		this.Play(this.DamageKineticClip);
	}

	public void PlayDamageExplosive()
	{
		this.Play(this.DamageExplosiveClip);
	}

	private void Play(string clip)
	{
		// A clip already playing goes on from where it stands, so rapid hits do not restart it.
		if (this.damageAnimation != null && this.damageAnimation[clip] != null)
		{
			this.damageAnimation.Play(clip);
		}
	}
}
