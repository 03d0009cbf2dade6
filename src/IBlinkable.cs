/// <summary>
/// Gives callers the object's Blinker through one read-only property.
/// </summary>
public interface IBlinkable
{
    Blinker Blinker { get; }
}
