/*
 * In the lightweight version only, deletes every child object that carries AnimatedParticles, once
 * at start; otherwise the smoke stays.
 */
using UnityEngine;

public class CraterSmokeRemove : MonoBehaviour
{
    #region unity

    void Start()
    {
        if (!Main.IsLightweightVersion)
            return;

	    var smokeEmitters = transform.GetComponentsInChildren<AnimatedParticles>();
	    foreach (var item in smokeEmitters)
	    {
            Destroy(item.gameObject);
	    }
    }

    #endregion
}
