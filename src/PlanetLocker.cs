/*
 * Removes a planet's lock once the planet opens. Each frame the lock faces the object named
 * Camera. On the first frame with game progress, it compares stars plus bought hammers with the
 * lowest star requirement among the planet's missions, or checks whether the first mission is
 * available. It runs that check only once.
 */
using UnityEngine;
using System.Linq;

public class PlanetLocker : MonoBehaviour {
	
	GameObject _camera;
    private bool _checkPassed = false;
    private bool _lockExists = true;

	// Update is called once per frame
	void Update () 
	{
        if (!this._lockExists)
        {
            return;
        }

        if (_camera == null)
        {
            _camera = GameObject.Find("Camera");
        }
        else
        {
            this.transform.LookAt(_camera.transform.position);
        }

        if (this._checkPassed)
        {
            return;
        }

        GameProgress game = GamePlay.GameProgress;

        if (game==null) return;

        int totalStarsAvailable = game.GetTotalStars() + GamePlay.BoughtHammers;

        PlanetType planetType = transform.parent.GetComponent<ButtonSelectPlanet>().PlanetType;

        // With no missions for this planet, minStar stays int.MaxValue and firstMission is null,
        // so the lock stays.
        int minStar = int.MaxValue;

        foreach (XmlMission mission in GameSettings.settings.system.mission_list.Where(x => x.planet == planetType))
        {
            if (minStar > mission.stars_req)
            {
                minStar = mission.stars_req;
            }
        }

        if (totalStarsAvailable >= minStar)
        {
            this._lockExists = false;
            // Moving to x = -1000 puts the lock out of view; the cleared flag then stops all
            // updates.
            this.transform.position = new Vector3(-1000f, 0f, 0f);
        }
        else
        {
            var firstMission = GameSettings.settings.system.mission_list.FirstOrDefault(x => x.planet == planetType);

            if (firstMission != null)
            {
                bool isMissionAvailable = GamePlay.GameProgress.IsMissionAvailable(planetType, firstMission.code - 1);

                if (isMissionAvailable)
                {
                    this._lockExists = false;
                    this.transform.position = new Vector3(-1000f, 0f, 0f);
                }
            }            
        }
       
        this._checkPassed = true;
    }
}
