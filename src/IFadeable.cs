/// <summary>
/// Gives callers the object's Fader through one read-only property.
/// </summary>
public interface IFadeable
{
    Fader Fader { get; }
}
