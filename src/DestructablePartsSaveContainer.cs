/*
 * Serializable holder for destructible save data: debris part records, destroyable object records
 * keyed by tile, and a main object hit-point value. Both lists exist from construction on.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class DestructablePartsSaveContainer
{
	public float MainObjectHP;
	public List<DestructablePartInfo> PartsInformation;
    public List<DestructableObjectInfo> ObjectsInformation;

	public DestructablePartsSaveContainer()
	{
		PartsInformation = new List<DestructablePartInfo>();
        ObjectsInformation = new List<DestructableObjectInfo>();
	}

	public void Clear()
	{
		PartsInformation.Clear();
        ObjectsInformation.Clear();
	    MainObjectHP = 0f;
	}
}


[System.Serializable]
public class DestructableObjectInfo
{
    public int TileX;
    public int TileZ;
    public float HitPoints;
}
