/*
 * Tracks one touch by id, screen and world position and a collider list; the constructor adds each
 * instance to FingerManager.Fingers.
 */
using UnityEngine;
using System.Collections;

public class Finger
{
		public int FingerId;
		public ArrayList Colliders;

		public Vector3 WorldPosition;
		public Vector2 ScreenPosition;

		public Finger (Vector2 pos, int fingerID)
		{
				Colliders = new ArrayList ();
				ScreenPosition = pos;
				FingerId = fingerID;
				FingerManager.Fingers.Add (this);
				
		}
}
