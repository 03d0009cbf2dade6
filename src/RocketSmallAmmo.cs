/*
 * A pooled small rocket that flies from the launcher to the target's position and applies the
 * shot's effects on arrival if the target is still close. On firing, an invisible child "Dummy" is
 * tweened along a world-space path. Each frame the visible "RocketBody" is set to the dummy's
 * previous local position and turned to face it, so the body trails the dummy and points along the
 * flight. A pooled smoke trail follows the body, and Hibernate releases it along with the target.
 */
using UnityEngine;

public class RocketSmallAmmo : iAmmo
{
	public GameObject explosionPrefab;
	public GameObject smokePrefab;
	
	private Container _smoke;
	
	private static Vector3[] path1 = null;
	private static Vector3[] path2;
	
	private Transform _rocketBodyTransform;
	private Transform _dummyTransform;
	private Vector3 _positionOnPrevUpdate;
	
	private Vector3[] _path;
	
	private static int curPath;
	
	public float rocketSpeed = 10f;
	
	public override void Init_DontCallMeManually ()
	{
		// Both children must exist under the rocket, or later frames fail on a null transform.
		_rocketBodyTransform = myTransform.Find("RocketBody");
		_dummyTransform = myTransform.Find("Dummy");
		_path = new Vector3[7];
	}
	
	public override void shoot (Container targetContainer, CastableEffect[] theEffects, Transform spawnPoint)
	{	
		base.shoot (targetContainer, theEffects, spawnPoint);
		// Resetting the previous-frame position and both children puts the body at the launcher at
		// the start of each shot from the pool.
		_positionOnPrevUpdate = Vector3.zero;
		_dummyTransform.localPosition = Vector3.zero;
		_rocketBodyTransform.localPosition = Vector3.zero;
		
		_smoke = ObjectPool.Get(smokePrefab);
		if (_smoke != null)
		{
			_smoke.WakeUp(_rocketBodyTransform);
		}
		
		Vector3[] maneuver = new Vector3[] {myTransform.position, 
											targetContainer.myTransform.position};
		
		// Only the start and target positions are passed, in world space, so the flight is a
		// straight line that speeds up; it is fixed when the shot is fired and does not follow a
		// target that moves.
		iTween.MoveTo(_dummyTransform.gameObject, iTween.Hash ("path", maneuver, "movetopath", false, "speed", rocketSpeed, "easetype", iTween.EaseType.easeInQuad, "islocal", false, "oncomplete", "iTweenManeuverFinished", "oncompletetarget", gameObject));
	}
	
	public void iTweenManeuverFinished()
	{
		// Hits are measured against the target's damage receiver if it has one, otherwise against
		// the target's own position.
		Transform dest = (target.HP == null) ? null : target.HP.DamageReceiver;
		Vector3 destPosition = (dest != null) ? dest.position : target.myTransform.position;
		// A miss is forgiven up to 10 units. Beyond that, or if the target died in flight, the
		// rocket disappears without effects or an explosion.
		if (target.alive && Vector3.Distance(_rocketBodyTransform.position, destPosition) < 10f)
		{
			Explode();
		}
		else
		{
			ReturnToPool();
		}
	}
	
	private void Explode()
	{
		// Effects are cast before the rocket goes back to the pool, so they still see the same
		// target reference.
		CastableEffect.cast(effects, target);
		Container explosion = ObjectPool.Get(explosionPrefab);
		Transform dest = (target.HP == null) ? null : target.HP.DamageReceiver;
		Vector3 destPosition = (dest != null) ? dest.position : target.myTransform.position;
		
		if (explosion != null)
		{
			explosion.WakeUp(destPosition);
		}
		
		ReturnToPool();
	}
	
	public override void Hibernate_DontCallMeManually ()
	{
		//destroy smoke
		if (_smoke != null)
		{
			_smoke.ReturnToPool();
		}
		_smoke = null;
		
		target = null;
	}
	
	void Update()
	{
		// Turning the whole rocket toward the target each frame also turns the body's local frame,
		// which is why the body re-aims at the dummy right after.
		myTransform.LookAt(target.myTransform);
		_rocketBodyTransform.localPosition = _positionOnPrevUpdate;
		_rocketBodyTransform.LookAt(_dummyTransform);
		// Storing the dummy's position after placing the body gives the one-frame lag between body
		// and dummy.
		_positionOnPrevUpdate = _dummyTransform.localPosition;
	}
	

	private static void CreateDeviations()
	{
		float[] heights = {0f, 1f, 1.5f, 1.8f, 1.5f, 1f, 0f};
		
		float diagonalDeviation = 0.3f;
		Vector3[] path1 = {new Vector3( 0f, 0f, 0f), 
			new Vector3( diagonalDeviation, 0 , 0),
			new Vector3( 0f, diagonalDeviation, 0f), 
			new Vector3( -diagonalDeviation, 0 , 0),
			new Vector3( 0f, -diagonalDeviation, 0f), 
			new Vector3( diagonalDeviation, 0 , 0),
			new Vector3( 0f, 0f, 0f)};

		Vector3[] path2 = {new Vector3( 0f, 0f, 0f), 
			new Vector3( -diagonalDeviation, 0 , 0),
			new Vector3( 0f, -diagonalDeviation, 0f), 
			new Vector3( diagonalDeviation, 0 , 0),
			new Vector3( 0f, diagonalDeviation, 0f), 
			new Vector3( -diagonalDeviation, 0 , 0),
			new Vector3( 0f, 0f, 0f)};
		
		RocketSmallAmmo.path1 = path1;
		RocketSmallAmmo.path2 = path2;
		
		for(int i = 0; i < RocketSmallAmmo.path1.Length; ++i)
		{
			RocketSmallAmmo.path1[i].y += heights[i];
			RocketSmallAmmo.path2[i].y += heights[i];
		}
	}
	
	private Vector3[] GeneratePath(Vector3 rootPosition, Vector3 destPosition)
	{
		if (RocketSmallAmmo.path1 == null)
		{
			CreateDeviations();
		}
		
		float zDistance = Vector3.Distance(destPosition, rootPosition) / (_path.Length - 1);
		
		_path[0] = Vector3.zero;
		
		for(int i = 1; i < _path.Length; ++i)
		{
			_path[i].x = 0;
			_path[i].y = 0;
			_path[i].z = _path[i-1].z + zDistance;
		}

		if (curPath == 0)
		{
			for(int i = 0; i < _path.Length; ++i)
			{
				_path[i] += RocketSmallAmmo.path1[i];
			}
		}
		else
		{
			for(int i = 0; i < _path.Length; ++i)
			{
				_path[i] += RocketSmallAmmo.path2[i];
			}
		}

		curPath++;
		if (curPath > 1) curPath = 0;
		
		return _path;
	}
}
