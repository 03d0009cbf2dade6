using UnityEngine;

public class SpaceScene : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
	    // Parented to the game camera, 25.1 units ahead and unrotated, so it moves with it.
	    transform.parent = CameraGame.Get().transform;
	    this.transform.localEulerAngles = Vector3.zero;
	    this.transform.localPosition = new Vector3( 0, 0, 25.1f );
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
