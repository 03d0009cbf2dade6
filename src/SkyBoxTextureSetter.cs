/*
 * Picks the sky texture once at Awake from the loaded scene's name.
 */
using UnityEngine;

public class SkyBoxTextureSetter : MonoBehaviour 
{
	public Texture[] textures;
	
	void Awake() 
	{
		// Reading .material gives this renderer its own material instance, so the texture change
		// does not affect other renderers.
		Renderer      r = gameObject.GetComponentInChildren<Renderer>();
		// The names are checked in the order Green, Red, Brown, Black, and the first match wins.
		// The textures array needs four entries in that order. A scene name with none of these
		// words leaves the material unchanged.
		if(Application.loadedLevelName.Contains("Green"))
		{
			r.material.mainTexture = textures[0];
		}
		else if(Application.loadedLevelName.Contains("Red"))
		{
			r.material.mainTexture = textures[1];
		}
		else if(Application.loadedLevelName.Contains("Brown"))
		{
			r.material.mainTexture = textures[2];
		}
		else if(Application.loadedLevelName.Contains("Black"))
		{
			r.material.mainTexture = textures[3];
		}
	}
}
