/*
 * Highlights an object's renderers while it is selected. Selecting swaps every child renderer's
 * material for SelectionMaterial, and deselecting puts the saved materials back. While selected,
 * Update pulses the color between yellow and a darker yellow, and each change is reported through
 * onChangeSelectedStatus.
 */
using UnityEngine;

public class ObjectColorSelector : ContainerComponent {
	
	public Material SelectionMaterial;
	
	private bool selected = false;
	/// <summary>
	/// Each renderer's own material, kept on select so that deselect gives it back.
	/// </summary>
	private Material[] defaultMaterials;
	static private Color Color1 = Color.yellow;
	/// <summary>
	/// Unity's Color multiplication scales alpha as well, so this is yellow at 70 percent in every
	/// channel.
	/// </summary>
	static private Color Color2 = Color.yellow * 0.7f;
	
	private Renderer[] renderers;
	/// <summary>
	/// Stays -1 until the first wake-up, so Update does not blink before then.
	/// </summary>
	private float blinkTime = -1;
	
	//Constructor
	public ObjectColorSelector()
	{
	}
	
	public override void Init_DontCallMeManually()
	{
		renderers = gameObject.GetComponentsInChildren<Renderer>();	
		defaultMaterials = new Material[renderers.Length];
	}

	public override void WakeUp_DontCallMeManually()
	{
		selected = false;
		blinkTime = 0.6f;
		blinkTimer = 0;
	}

	public override void Hibernate_DontCallMeManually()
	{
		Selected = false;
	}

	//Select				
	public bool Selected 
	{
		get
		{
			return selected;	
		}
		set
		{
			// Setting the current value returns early, so default materials are saved only on a
			// real change to selected.
			if (value == selected) return;
		
			selected = value;
			if (selected)
			{
				for (int i = 0; i < renderers.Length; i++)
				{
					defaultMaterials[i] = renderers[i].material;
					renderers[i].material = SelectionMaterial;
				}
			}
			else {
				for (int i = 0; i < renderers.Length; i++)
				{
					renderers[i].material = defaultMaterials[i];
				}
			}
			
			if(onChangeSelectedStatus != null) {
				onChangeSelectedStatus(value);
			}
		}
	}
	
	private float blinkTimer =0;
	private bool blinkDirection = true;
	
	private void Update() {
		if(selected && blinkTime > 0) {		
			blinkTimer+=Time.deltaTime;
			if(blinkTimer > blinkTime) {
				blinkDirection = !blinkDirection;
				blinkTimer = 0;
			}
			// Worked: with blinkTime 0.6 and blinkTimer 0.15, scale is 0.25, or 0.75 when
			// blinkDirection is true; the direction flips every 0.6 seconds, so the color sweeps
			// back and forth.
			float scale = blinkTimer/blinkTime;
			if(blinkDirection)
				scale = 1f - scale;
			

			Color c = Color.Lerp (Color1, Color2, scale);
			foreach (Renderer renderer in renderers)
			{
				renderer.material.color = c;
			}
		}
	}

	public BoolEventHandler onChangeSelectedStatus;
}
