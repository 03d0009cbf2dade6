/*
 * Lazily builds one SpriteManager per SpriteMaterials value on a child object of the single
 * Sprites instance and caches it in a static array. Awake must run before Get, because Get reads
 * inst and managers. Each manager is bound to its inspector material and to the game camera, or,
 * for GUI and menu materials, to the GUI camera with a per-material z offset.
 */
using UnityEngine;

public class Sprites : MonoBehaviour
{
	public Material[] Materials;
	static Sprites inst;
	static SpriteManager[] managers;


	void Awake()
	{
		inst = this;
		// Sized by MAX, so each enum value below MAX has a slot; a later Awake replaces all
		// earlier managers.
		managers = new SpriteManager[(int)SpriteMaterials.MAX];
	}

	public static SpriteManager Get(SpriteMaterials mat)
	{
		// A missing material is only logged, and creation still goes ahead.
		if (inst.Materials[(int)mat] == null)
			Debug.Log("#ERROR: Material " + mat.ToString() + " is not assigned in inspector!");
		if (managers[(int)mat] == null)
		{
			var spriteHolder = new GameObject(mat.ToString());
			spriteHolder.transform.parent = inst.transform;
			spriteHolder.transform.position = Vector3.zero;
			managers[(int)mat] = spriteHolder.AddComponent<SpriteManager>();

			Camera CameraToUse = CameraGame.Get();
			// The lambda reassigns the captured CameraToUse, so the InitInstance call below
			// receives the GUI camera's transform.
			DelegateVoidType useGuiCamera = () =>
			{
				CameraToUse = CameraGUI.Get();
				spriteHolder.layer = 8;
			};

			switch (mat)
			{
				case SpriteMaterials.Fx_Additive:
				case SpriteMaterials.Fx_Alphablend:
				case SpriteMaterials.Space_Alphablend:
					break;

				case SpriteMaterials.GUI_Sprites1:
					useGuiCamera();
					break;

				case SpriteMaterials.GUI_Sprites2:
					useGuiCamera();
					spriteHolder.transform.position = new Vector3(0f, 0f, 0.1f);
					break;

				case SpriteMaterials.ImageScreen:
					useGuiCamera();
					break;

				case SpriteMaterials.Menu_Background:
					useGuiCamera();
					spriteHolder.transform.position = new Vector3(0f, 0f, 0.2f);
					break;

				case SpriteMaterials.Menu_Credits_Frame:
					useGuiCamera();
					spriteHolder.transform.position = new Vector3(0f, 0f, -0.3f);
					break;

				case SpriteMaterials.Menu_Credits_Background:
					useGuiCamera();
					spriteHolder.transform.position = new Vector3(0f, 0f, 0.3f);
					break;

				case SpriteMaterials.Menu_Skills:
					useGuiCamera();
					spriteHolder.transform.position = new Vector3(0f, 0f, -0.11f);
					break;

				case SpriteMaterials.Planet1_Missions:
				case SpriteMaterials.Planet2_Missions:
				case SpriteMaterials.Planet3_Missions:
					useGuiCamera();
					spriteHolder.transform.position = new Vector3(0f, 0f, -0.1f);
					break;

				case SpriteMaterials.Planet4_Missions:
					useGuiCamera();
					spriteHolder.transform.position = new Vector3(0f, 0f, -0.11f);
					break;

				case SpriteMaterials.BunnySprite:
					useGuiCamera();
					spriteHolder.transform.position = new Vector3(0f, 0f, -0.11f);
					break;

				// An unlisted material still gets a manager, bound to the game camera.
				default:
					Debug.Log("#ERROR: SpriteManager for material " + mat.ToString() + "was not inited properly!");
					break;
			}

			managers[(int)mat].InitInstance(inst.Materials[(int)mat], CameraToUse.transform);
		}
		return managers[(int)mat];
	}

	delegate void DelegateVoidType();
}
