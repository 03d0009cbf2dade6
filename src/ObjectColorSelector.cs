using UnityEngine;

public class ObjectColorSelector : ContainerComponent {
	
	public Material SelectionMaterial;
	
	private bool selected = false;
	/// <summary>
	/// This field is static, so the first renderer material seen by any selector is the one every
	/// deselected renderer gets back.
	/// </summary>
	static private Material defaultMaterial;
	static private Color Color1 = Color.yellow;
	static private Color Color2 = Color.yellow * 0.7f;
	
	private Renderer[] renderers;
	private float blinkTime = -1;
	
	//Constructor
	public ObjectColorSelector()
	{
	}
	
	public override void Init_DontCallMeManually()
	{
		renderers = gameObject.GetComponentsInChildren<Renderer>();	
	}

	public override void WakeUp_DontCallMeManually()
	{
		selected = false;
		// Each half-cycle lasts 0.6 seconds. Update only blinks while blinkTime is positive.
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
			// The early return stops the event from firing and the materials from being swapped
			// when the value is unchanged.
			if (value == selected) return;
		
			selected = value;
			if (selected)
			{
				foreach (Renderer renderer in renderers)
				{
					if (defaultMaterial == null)
					{
						defaultMaterial = renderer.material;
					}
					renderer.material = SelectionMaterial;
				}
			}
			else {
				foreach (Renderer renderer in renderers)
				{
					renderer.material = defaultMaterial;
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
			// scale runs from 0 to 1 over blinkTime and is inverted on alternate half-cycles, so
			// the colour ping-pongs between Color1 and Color2.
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
