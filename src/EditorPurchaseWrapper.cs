using UnityEngine;

/// <summary>
/// Wrapper for the editor and the other players that have no store: payments are not possible,
/// so PurchaseManager refuses every purchase before it reaches PurchaseProduct; nothing is owned
/// and nothing is restored.
/// </summary>
public class EditorPurchaseWrapper : DemoPurchaseWrapper
{
    public EditorPurchaseWrapper(MonoBehaviour parent) : base(parent) {}
}
