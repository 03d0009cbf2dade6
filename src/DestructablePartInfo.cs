/*
 * Serializable record holding one destructable part's prefab name, pose, rigidbody-local pose and
 * hit points.
 */
using UnityEngine;

[System.Serializable]
public class DestructablePartInfo {
	public string PrefabName;
	public Vector3 Position;
	public Vector3 Rotation;
	public Vector3 LocalRigidbodyPosition;
	public Vector3 LocalRigidbodyRotation;
    public float HitPoints;
}
