using System.Collections;
using System.Globalization;
using UnityEngine;

/// <summary>
/// The mission's record on its preview: stars earned, best score and the hardest difficulty it
/// was won on. SetMissionInfo writes to the prefab, as the other parts of MenuMissionDetails do, so
/// the values show on the copies taken from the pool after it.
/// All prefab elements are optional.
/// </summary>
public class MenuMissionTTX : MenuBase
{
	public GameObject StarIconPrefab;
	public GameObject StarFadedIconPrefab;
	public GameObject ScoreTextPrefab;
	public GameObject DifficultyTextPrefab;

	public Vector2 StarsPosition = new Vector2(0, 0);
	public float StarsSpacing = 40f;
	public Vector2 ScorePosition = new Vector2(0, -40);
	public Vector2 DifficultyPosition = new Vector2(0, -70);

	[SerializeField]
	private int _starsEarned;
	[SerializeField]
	private float _score;
	[SerializeField]
	private int _difficultyStringId = Const.StringIdUnknownDifficulty;

	private Container[] _stars = new Container[3];
	private Container _scoreText;
	private Container _difficultyText;

	public override void Init_DontCallMeManually()
	{
		AxisOrigin = Axis.BottomLeft;
		base.Init_DontCallMeManually();
	}

	public void SetMissionInfo(int starsEarned, float scoreRoundedUp, int difficultyTitleStringId)
	{
		_starsEarned = starsEarned;
		_score = scoreRoundedUp;
		_difficultyStringId = difficultyTitleStringId;
	}

	/// <summary>
	/// Always three star icons: the first starsEarned full, the rest faded.
	/// </summary>
	protected override void PostWakeUp()
	{
		for (int i = 0; i < _stars.Length; i++)
		{
			GameObject prefab = i < _starsEarned ? StarIconPrefab : StarFadedIconPrefab;
			if (prefab == null) continue;
			_stars[i] = ObjectPool.Get(prefab);
			_stars[i].WakeUp(myTransform, new Vector3(StarsPosition.x + StarsSpacing * i, StarsPosition.y, 0));
		}

		if (ScoreTextPrefab != null)
		{
			_scoreText = ObjectPool.Get(ScoreTextPrefab);
			_scoreText.WakeUp(myTransform, ScorePosition);
			_scoreText.TextBox.Text = _score.ToString(CultureInfo.InvariantCulture);
			_scoreText.TextBox.StringID = -1;
			_scoreText.TextBox.UpdateText();
		}

		if (DifficultyTextPrefab != null)
		{
			_difficultyText = ObjectPool.Get(DifficultyTextPrefab);
			_difficultyText.WakeUp(myTransform, DifficultyPosition);
			_difficultyText.TextBox.Text = string.Empty;
			_difficultyText.TextBox.StringID = _difficultyStringId;
			_difficultyText.TextBox.UpdateText();
		}
	}

	protected override void PostHibernate()
	{
		for (int i = 0; i < _stars.Length; i++)
		{
			if (_stars[i] == null) continue;
			_stars[i].ReturnToPool();
			_stars[i] = null;
		}
		if (_scoreText != null)
		{
			_scoreText.ReturnToPool();
			_scoreText = null;
		}
		if (_difficultyText != null)
		{
			_difficultyText.ReturnToPool();
			_difficultyText = null;
		}
	}

	public override void Command(Hashtable args)
	{
	}
}
