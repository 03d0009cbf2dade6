
/// <summary>
/// FixedStack without the overflow log: a value pushed onto a full stack is dropped silently, and
/// an empty stack pops -1.
/// </summary>
public class UnsafeFixedStack  {

	private int stackSize;
	private int index;
	private int[] stack;

	public UnsafeFixedStack(int _size)
	{
		this.stack=new int[_size];
		this.stackSize=_size;
		this.index=0;
	}

	public void addValue(int _val)
	{
		if (this.index<this.stackSize)
		{
			this.stack[this.index]= _val;
			this.index++;
		}
	}

	public int getValue()
	{
		if (this.index>0)
		{
			this.index--;
			return this.stack[this.index];
		}
		return -1;
	}
}
