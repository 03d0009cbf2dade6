/*
 * Puts targeting crosshairs on damageable iHP objects and keeps a static list of which ones have
 * one. SetCrosshair starts a delayed coroutine that rechecks gestures and eligibility, takes a
 * crosshair from the pool, links it to the target and raises the count-changed event. Each
 * crosshair follows its target's screen position in LateUpdate and animates its four corners
 * outward on wake-up. It removes itself when the target's Death event fires, and RemoveCrosshair
 * and RemoveAllCrosshairs undo the link and return it to the pool.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Collections;

public class Crosshair : ContainerComponent
{
	private static List<iHP> _hpWithCrosshairs = new List<iHP> ();
    private List<GameObject> _crossParts;

    [SerializeField]
    private GameObject _topLeft;
    [SerializeField]
    private GameObject _topRight;
    [SerializeField]
    private GameObject _bottomLeft;
    [SerializeField]
    private GameObject _bottomRight;

    private Vector3 _prevPosition;

    [SerializeField]
    private float _growTime = 2f;
    [SerializeField]
    private float _growAmounth = 6f;
    
    public static int CrosshairsCount
    {
        get { return _hpWithCrosshairs.Count; }
    }
    
    public static void RemoveAllCrosshairs()
    {
	    // The length is read up front because each RemoveCrosshair call drops the front entry, so
	    // index 0 walks through the whole list. The event fires once per removal and once more at
	    // the end.
	    int length = _hpWithCrosshairs.Count;
        for (int i = 0; i < length; i++)
        {
            RemoveCrosshair(_hpWithCrosshairs[0]);
        }
        _hpWithCrosshairs.Clear();
        
        if (EventManager.OnCrosshairsCountChanged != null)
        {
            EventManager.OnCrosshairsCountChanged();
        }
    }

	public static void RemoveCrosshair(iHP hp)
	{
		if (_hpWithCrosshairs.Contains(hp))
		{
			_hpWithCrosshairs.Remove(hp);
        }
        
	    if (hp.Crosshair != null)
	    {
	        hp.Crosshair.ReturnToPool();
			hp.Crosshair = null;
		}

        // Raised even when hp had no crosshair.
        if (EventManager.OnCrosshairsCountChanged != null)
        {
            EventManager.OnCrosshairsCountChanged();
        }
    }

	public static void SetCrosshair(iHP hp)
	{
		if (FingerManager.IsMultitouch)
            return;

        if (FingerManager.CameraMoved)
            return;

		GamePlay.Instance.StartCoroutine(CrosshairCoroutine(hp));       
	}
	
	private static IEnumerator CrosshairCoroutine (iHP hp)
	{
        // WaitForSeconds counts scaled time, so multiplying by timeScale keeps the delay near 0.2
        // real seconds: at timeScale 2 it waits 0.4 game seconds.
        yield return new WaitForSeconds(0.2f * Time.timeScale);

		if (FingerManager.IsMultitouch)
			yield break;

        if (FingerManager.CameraMoved)
            yield break;

		// Gestures and target state can change during the wait, so every check is repeated here. A
		// target that already has a crosshair gets no second one.
		if (hp == null || !hp.CanGetCrosshair || hp.Crosshair != null || !hp.isAlive)
		    yield break;

		Container instance = ObjectPool.Get(myGUI.HUD.CrosshairPrefab);

		if (instance == null)
			yield break;

		var crosshairInstance = instance.myGameObject.GetComponent<Crosshair>();
		// Anchor and Target must be set before WakeUp, which subscribes to Target.Death.
		crosshairInstance.Anchor = hp.DamageReceiver;
		crosshairInstance.Target = hp;
		
		_hpWithCrosshairs.Add(hp);
		
		instance.WakeUp(myGUI.HUD.transform, Vector3.zero);

        hp.Crosshair = crosshairInstance;
		
		if (EventManager.OnCrosshairsCountChanged != null)
		{
		    EventManager.OnCrosshairsCountChanged();
		}
	}

    public iHP Target { get; private set; }

    public Transform Anchor { get; private set; }

    #region unity
    
    public override void Init_DontCallMeManually()
    {
        _crossParts = new List<GameObject>();
    }
	
	public override void WakeUp_DontCallMeManually()
	{
	    // All four corners restart at the centre, then move linearly out to ±_growAmounth in local
	    // X and Y.
	    float z = _topLeft.transform.position.z;
        var pos = new Vector3(0, 0, z);
		_topLeft.transform.localPosition = pos;
		_topRight.transform.localPosition = pos;
		_bottomLeft.transform.localPosition = pos;
		_bottomRight.transform.localPosition = pos;

		iTween.MoveTo(_topLeft, iTween.Hash(
			"x", -_growAmounth, "y", _growAmounth, "z", _topLeft.transform.position.z, "islocal", true,
            "time", _growTime * Time.timeScale, 
			"easetype", iTween.EaseType.linear));
		iTween.MoveTo(_topRight, iTween.Hash(
			"x",  _growAmounth, "y", _growAmounth, "z", _topRight.transform.position.z, "islocal", true,
            "time", _growTime * Time.timeScale, 
			"easetype", iTween.EaseType.linear));
		iTween.MoveTo(_bottomLeft, iTween.Hash(
			"x", -_growAmounth, "y", -_growAmounth, "z", _bottomLeft.transform.position.z, "islocal", true,
            "time", _growTime * Time.timeScale, 
			"easetype", iTween.EaseType.linear));
		iTween.MoveTo(_bottomRight, iTween.Hash(
			"x",  _growAmounth, "y", -_growAmounth, "z", _bottomRight.transform.position.z, "islocal", true,
            "time", _growTime * Time.timeScale, 
			"easetype", iTween.EaseType.linear));

	    Target.Death += OnTargetDeath;
	}

    private void OnTargetDeath()
    {
        Target.Death -= OnTargetDeath;
        SoundManager.instance.speech.Play(SoundTrack.Gameplay_TargetDestroyed);
        RemoveCrosshair(Target);
    }

    public override void Hibernate_DontCallMeManually()
	{
		foreach (GameObject obj in _crossParts)
		{
			iTween.Stop(obj);
			obj.SetActiveRecursively(false);
		}

        if (Target != null)
	    {
	        Target.Death -= OnTargetDeath;
	    }
	}
    #endregion
    protected virtual void LateUpdate()
    {
        if (Anchor == null)
        {
            return;
        }

        // Projects the anchor through the game camera into viewport space, then back out through
        // the GUI camera, so the crosshair sits over the target on screen.
        var viewportPosition = CameraGame.Get().WorldToViewportPoint(Anchor.position);
        myTransform.position = CameraGUI.Get().ViewportToWorldPoint(viewportPosition);
    }
}
