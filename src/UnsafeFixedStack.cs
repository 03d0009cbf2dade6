
/// <summary>
/// The FixedStack that WaveMap fills with its wave fronts.
/// </summary>
public class UnsafeFixedStack : FixedStack {

	public UnsafeFixedStack(int _size) : base(_size)
	{
	}
}
