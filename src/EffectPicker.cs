/*
 * Spawns one pooled effect under this object on wake, choosing the lite or full prefab by
 * Main.IsLightweightVersion, and returns it to the pool on hibernate.
 */
using UnityEngine;

public class EffectPicker : ContainerComponent
{
    [SerializeField]
    private GameObject _liteEffectPrefab;
    [SerializeField]
    private GameObject _fullEffectPrefab;
    private Container _selectedEffect;

    public override void Init_DontCallMeManually() { }

    public override void WakeUp_DontCallMeManually()
    {
        var effectPrefab = Main.IsLightweightVersion ? _liteEffectPrefab : _fullEffectPrefab;
        if (effectPrefab != null)
        {
            _selectedEffect = ObjectPool.Get(effectPrefab);
            if (_selectedEffect != null)
            {
                _selectedEffect.WakeUp(myTransform, Vector3.zero);
            }
        }
    }

    public override void Hibernate_DontCallMeManually()
    {
        if (_selectedEffect != null)
        {
            _selectedEffect.ReturnToPool();
            // Clearing the reference keeps a later hibernate from returning the same instance
            // twice.
            _selectedEffect = null;
        }
    }
}
