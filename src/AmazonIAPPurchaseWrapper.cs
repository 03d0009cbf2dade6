using UnityEngine;

/// <summary>
/// Wrapper for Android builds paying through Amazon in-app purchasing; it takes the demo's refusals.
/// </summary>
public class AmazonIAPPurchaseWrapper : DemoPurchaseWrapper
{
    public AmazonIAPPurchaseWrapper(MonoBehaviour parent) : base(parent) {}
}
