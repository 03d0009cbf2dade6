/*
 * Animates tracks by cycling through three pairs of left and right renderers. It shows one pair at
 * a time and advances to the next pair every changeTime seconds. The pairs are found by child name
 * at Init. WakeUp shows the current pair, and Hibernate hides all six.
 */
using UnityEngine;


public class CaterpillarAnimator : ContainerComponent
{	
	private Renderer[, ] pillars;
	private int currentShownPillarsSet;
	private float changeTimer;
	private float changeTime = 0.1f;
	
	public override void Init_DontCallMeManually ()
	{
		pillars = new Renderer[3,2];
		pillars[0,0] = transform.Find("c1").Find("l").gameObject.GetComponent<Renderer>();
		pillars[0,1] = transform.Find("c1").Find("r").gameObject.GetComponent<Renderer>();
		pillars[1,0] = transform.Find("c2").Find("l").gameObject.GetComponent<Renderer>();
		pillars[1,1] = transform.Find("c2").Find("r").gameObject.GetComponent<Renderer>();
		pillars[2,0] = transform.Find("c3").Find("l").gameObject.GetComponent<Renderer>();
		pillars[2,1] = transform.Find("c3").Find("r").gameObject.GetComponent<Renderer>();
	}
	
	public override void WakeUp_DontCallMeManually ()
	{
		foreach (Renderer pillar in pillars) pillar.enabled = false;
		// The set index is kept across pooling, so a woken unit resumes from the pair where it
		// stopped.
		pillars[currentShownPillarsSet, 0].enabled = true;
		pillars[currentShownPillarsSet, 1].enabled = true;
		changeTimer = changeTime;
	}
	
	public override void Hibernate_DontCallMeManually()
	{
		foreach (Renderer pillar in pillars) pillar.enabled = false;
	}
	
	private void Update()
	{
		changeTimer -= Time.deltaTime;
		if (changeTimer < 0f)
		{
			changeTimer = changeTime;
			foreach (Renderer pillar in pillars) pillar.enabled = false;
			// The current pair is shown first and the index advanced after, so it cycles 0, 1, 2
			// and wraps back to 0.
			pillars[currentShownPillarsSet, 0].enabled = true;
			pillars[currentShownPillarsSet, 1].enabled = true;
			currentShownPillarsSet++;
			if (currentShownPillarsSet > 2) currentShownPillarsSet = 0;
		}
	}
}
