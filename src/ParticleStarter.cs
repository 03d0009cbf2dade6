/*
 * Starts pooled particle effects at child transforms named Emitter0 to Emitter9 and returns them
 * to the pool on stop or hibernate. Init gathers the emitter transforms once. StartEmit then takes
 * one pooled instance per emitter and wakes it at that transform, and StopEmit hands each one
 * back.
 */
using UnityEngine;

public class ParticleStarter : ContainerComponent
{
    public GameObject emitterPrefab;
    private Transform[] Emitters;
    private Container[] ParticlesScript;
    private bool isEmitting = false;

    private static int max_children = 10;

    public override void Init_DontCallMeManually()
    {
        Transform[] trans = new Transform[ParticleStarter.max_children];
        string emitterName = string.Empty;

        int foundChildren = 0;
        for (int i = 0; i < ParticleStarter.max_children; i++)
        {
            emitterName = "Emitter" + i;
            trans[i] = transform.Find(emitterName);
            if (trans[i] != null)
                foundChildren++;
        }

        // Only the leading foundChildren slots of the search are kept: with Emitter0 and Emitter1
        // present, foundChildren is 2 and Emitters holds trans[0] and trans[1].
        ParticlesScript = new Container[foundChildren];
        Emitters = new Transform[foundChildren];

        for (int i = 0; i < foundChildren; i++)
        {
            Emitters[i] = trans[i];
        }
    }

    public override void WakeUp_DontCallMeManually()
	{
	}

	public override void Hibernate_DontCallMeManually()
	{
		StopEmit();
	}

    public void StartEmit()
    {
        if (isEmitting)
            return; //currently emitting
        isEmitting = true;
        // ParticlesScript runs parallel to Emitters, one pooled container per emitter index; a
        // failed pool fetch leaves that slot null.
        for (int i = 0; i < Emitters.Length; i++)
        {
            ParticlesScript[i] = ObjectPool.Get(emitterPrefab);

            if (ParticlesScript[i] != null)
                ParticlesScript[i].WakeUp(Emitters[i]);
        }
    }

    public void StopEmit()
    {
        isEmitting = false;
        // Each effect is returned once and forgotten, so a second stop cannot return it after the
        // pool has handed it to someone else.
        for (int i = 0; i < ParticlesScript.Length; i++)
        {
            if (ParticlesScript[i] != null)
            {
                if (ParticlesScript[i].alive)
                    ParticlesScript[i].ReturnToPool();
                ParticlesScript[i] = null;
            }
        }
    }

}
