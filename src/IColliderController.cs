/// <summary>
/// Callbacks for touch down, up and cancel, plus drag with event data.
/// </summary>
public interface IColliderController
{
    void OnTouchDown();
    void OnTouchUp();
    void OnTouchDrag(TouchEventArgs eventArgs);
    void OnTouchCancel();
}
