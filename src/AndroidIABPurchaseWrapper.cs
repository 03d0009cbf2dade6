using UnityEngine;

/// <summary>
/// Wrapper for Android builds paying through Google Play in-app billing; it takes the demo's refusals.
/// </summary>
public class AndroidIABPurchaseWrapper : DemoPurchaseWrapper
{
    public AndroidIABPurchaseWrapper(MonoBehaviour parent) : base(parent) {}
}
