/*
 * Sets this object's camera field of view to m_FieldOfView once an OrbitRotator instance exists,
 * polling with a coroutine whose wait doubles after each miss.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class CameraMenuProperties : MonoBehaviour
{
	[SerializeField]
	private float m_FieldOfView=40f;
	
	void Awake()
	{
		StartCoroutine(OrbitCheck());
	}
	
	private float m_DeltaTime = .1f;
	private IEnumerator OrbitCheck()
	{
		yield return new WaitForSeconds(m_DeltaTime);
		if(OrbitRotator.Instance!=null)
		{
			gameObject.GetComponent<Camera>().fieldOfView = m_FieldOfView;
		}
		else
		{
			// Waits grow 0.1, 0.2, 0.4 seconds; WaitForSeconds uses scaled time, so polling stalls
			// while Time.timeScale is 0.
			m_DeltaTime *= 2;
			StartCoroutine(OrbitCheck());
		}
	}
	
}
