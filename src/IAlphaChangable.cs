/// <summary>
/// Contract for objects whose opacity can be set and read back.
/// </summary>
public interface IAlphaChangable
{
    void SetAlpha(float alpha);
    float CurrentAlpha{get;}
}
