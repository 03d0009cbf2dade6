using UnityEngine;

public class FixedStack  {

	private int stackSize;
	private int index;
	private int[] stack;

	public FixedStack(int _size)
	{
		this.stack=new int[_size];
		this.stackSize=_size;
		this.index=0;
	}

	/// <summary>
	/// Pushes a value; returns false and drops it once the stack holds its full capacity.
	/// </summary>
	public bool addValue(int _val)
	{
		if (this.index<this.stackSize)
		{
			this.stack[this.index]= _val;
			this.index++;
			return true;
		}
		else
		{
			// On overflow the index stays past the last slot, so the next pop returns the last
			// stored value.
			this.index=this.stackSize;
			if (Debug.isDebugBuild) Debug.Log("FixedStack overflow");
			return false;
		}
	}

	/// <summary>
	/// Pops the most recent value; an empty stack returns -1, so -1 cannot be told apart from a
	/// stored -1.
	/// </summary>
	public int getValue()
	{
		if (this.index>0)
		{
			this.index--;
			return this.stack[this.index];
		}
		else
		{
			this.index=0;
			return -1;
		}
	}
}
