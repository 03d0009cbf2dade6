/*
 * Implements IColliderController with empty handlers, so touches and hits on this object are
 * accepted and have no effect.
 */
using UnityEngine;

public class DebugUnitCollider : MonoBehaviour, IColliderController
{
    public void OnTouchUp()
    {
        
    }
    
    public void OnTouchDown()
    {
        
    }
    
    public void OnTouchDrag(TouchEventArgs eventArgs)
    {
        
    }
    
    public void OnTouchCancel()
    {
        
    }
    
    public void WorldPointOfHit(Vector3 worldPoint)
    {

    }
    
    void Start()
    {
    }
    
}
