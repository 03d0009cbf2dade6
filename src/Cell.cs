/*
 * An integer grid coordinate built by flooring a world position's x and z, so every point inside a
 * unit square maps to the same cell. It provides component-wise addition, subtraction and equality
 * operators. Code that compares cells, such as checks against rally cells, relies on those
 * operators.
 */
using UnityEngine;


public struct Cell 
{
	private int cellX;
	private int cellZ;
	
	public static Cell zero { get { return new Cell(0, 0); } }
	public int x { get { return cellX; } }
	public int z { get { return cellZ; } }

	// OVERLOADS
	public static Cell operator - (Cell c1, Cell c2)
	{
		return new Cell(c1.x - c2.x, c1.z - c2.z);
	}
	
	public static Cell operator + (Cell c1, Cell c2)
	{
		return new Cell(c1.x + c2.x, c1.z + c2.z);
	}

	/// <summary>
	/// Cells are equal when both coordinates match; height plays no part.
	/// </summary>
	public static bool operator == (Cell c1, Cell c2)
	{
		return (c1.x == c2.x && c1.z == c2.z);
	}
	
	public static bool operator != (Cell c1, Cell c2)
	{
		return (c1.x != c2.x || c1.z != c2.z);
	}
	
	// CONSTRUCTORS
	public Cell(Container container)
	{
        // FloorToInt rounds toward negative infinity, so a position of x 2.7 and z -0.3 gives cell
        // (2, -1), not (2, 0).
        cellX = Mathf.FloorToInt(container.myTransform.position.x);
        cellZ = Mathf.FloorToInt(container.myTransform.position.z);
	}

	public Cell (Transform transform)
    {
        cellX = Mathf.FloorToInt(transform.position.x);
        cellZ = Mathf.FloorToInt(transform.position.z);
    }
	
	public Cell (Vector3 worldPos)
	{
		cellX = Mathf.FloorToInt(worldPos.x);
		cellZ = Mathf.FloorToInt(worldPos.z);
	}
	
	public Cell (int cx, int cz)
	{
		cellX = cx;
		cellZ = cz;
	}
	
	public override bool Equals(object obj)
	{
		Debug.Log("WARNING: Dont use me!");
		return false;
	}
	
	public override int GetHashCode()
	{
		Debug.Log("WARNING: Dont use me!");
		return 0;
	}
}
