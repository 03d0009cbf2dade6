using System;

/// <summary>
/// Counts what happens in a mission (missionStatistics, started afresh with each mission) and over
/// the whole game in the slot (overallStatistics, kept in Persist), from the unit and tower events.
/// </summary>
public class GameStatistics
{
	/// <summary>
	/// One set of counters; the per-type arrays are indexed by the XmlTagsUnitType value.
	/// </summary>
	public class Statistics
	{
		public float moneyDeposit;
		public float techDeposit;
		public float time;

		private readonly int[] _unitKill = new int[TypeCount];
		private readonly int[] _unitEnterBase = new int[TypeCount];
		private readonly int[] _unitMaxRank = new int[TypeCount];
		private readonly int[] _towerCreate = new int[TypeCount];
		private readonly int[] _towerExists = new int[TypeCount];

		public void Clear()
		{
			moneyDeposit = 0f;
			techDeposit = 0f;
			time = 0f;
			Array.Clear(_unitKill, 0, TypeCount);
			Array.Clear(_unitEnterBase, 0, TypeCount);
			Array.Clear(_unitMaxRank, 0, TypeCount);
			Array.Clear(_towerCreate, 0, TypeCount);
			Array.Clear(_towerExists, 0, TypeCount);
		}

		public void UnitKilled(XmlTagsUnitType type, int rank)
		{
			_unitKill[(int)type]++;
			if (rank > _unitMaxRank[(int)type]) _unitMaxRank[(int)type] = rank;
		}

		public void UnitEnteredBase(XmlTagsUnitType type)
		{
			_unitEnterBase[(int)type]++;
		}

		public void TowerCreated(XmlTagsUnitType type)
		{
			_towerCreate[(int)type]++;
			_towerExists[(int)type]++;
		}

		public void TowerRemoved(XmlTagsUnitType type)
		{
			_towerExists[(int)type]--;
		}

		public int getUnitKillCount(XmlTagsUnitType type)
		{
			return _unitKill[(int)type];
		}

		public int getUnitMaxRank(XmlTagsUnitType type)
		{
			return _unitMaxRank[(int)type];
		}

		public int getTowerExistsCount(XmlTagsUnitType type)
		{
			return _towerExists[(int)type];
		}

		public int getTotalUnitKillCount()
		{
			return Sum(_unitKill);
		}

		public int getTotalUnitEnterBaseCount()
		{
			return Sum(_unitEnterBase);
		}

		public int getTotalTowerCreateCount()
		{
			return Sum(_towerCreate);
		}

		/// <summary>
		/// The tower type built most often; unknown when none was built. On a tie the first type in
		/// enum order wins.
		/// </summary>
		public XmlTagsUnitType getFavoriteTower()
		{
			XmlTagsUnitType favorite = XmlTagsUnitType.unknown;
			int count = 0;
			for (int i = 0; i < TypeCount; i++)
			{
				if (_towerCreate[i] > count)
				{
					count = _towerCreate[i];
					favorite = (XmlTagsUnitType)i;
				}
			}
			return favorite;
		}

		public void Save(string prefix)
		{
			Persist.SetValue(prefix + "moneyDeposit", moneyDeposit);
			Persist.SetValue(prefix + "techDeposit", techDeposit);
			for (int i = 0; i < TypeCount; i++)
			{
				string type = ((XmlTagsUnitType)i).ToString();
				Persist.SetValue(prefix + "kill_" + type, _unitKill[i]);
				Persist.SetValue(prefix + "maxRank_" + type, _unitMaxRank[i]);
			}
		}

		public void Load(string prefix)
		{
			Clear();
			moneyDeposit = Persist.GetValue<float>(prefix + "moneyDeposit");
			techDeposit = Persist.GetValue<float>(prefix + "techDeposit");
			for (int i = 0; i < TypeCount; i++)
			{
				string type = ((XmlTagsUnitType)i).ToString();
				_unitKill[i] = Persist.GetValue<int>(prefix + "kill_" + type);
				_unitMaxRank[i] = Persist.GetValue<int>(prefix + "maxRank_" + type);
			}
		}

		private static int Sum(int[] counts)
		{
			int sum = 0;
			for (int i = 0; i < counts.Length; i++) sum += counts[i];
			return sum;
		}
	}

	private static readonly int TypeCount = Enum.GetValues(typeof(XmlTagsUnitType)).Length;

	/// <summary>
	/// Persist keys of the overall counters start with this.
	/// </summary>
	private const string OverallKey = "OverallStatistics_";

	public readonly Statistics missionStatistics = new Statistics();
	public readonly Statistics overallStatistics = new Statistics();

	/// <summary>
	/// Reads the slot's overall counters; called whenever the slot's data is (re)loaded.
	/// </summary>
	public void Load()
	{
		overallStatistics.Load(OverallKey);
	}

	/// <summary>
	/// Subscribes to the events; EventManager.reset drops the subscriptions, so this runs for each
	/// scene.
	/// </summary>
	public void Enable()
	{
		EventManager.onUnitKill += OnUnitKill;
		EventManager.onUnitEnterBase += OnUnitEnterBase;
		EventManager.onTowerCreate += OnTowerCreate;
		EventManager.onTowerDestroy += OnTowerDestroy;
		EventManager.onBeforeSave += OnBeforeSave;
	}

	public void DepositMoney(float amount)
	{
		missionStatistics.moneyDeposit += amount;
		overallStatistics.moneyDeposit += amount;
	}

	public void DepositTech(float amount)
	{
		missionStatistics.techDeposit += amount;
		overallStatistics.techDeposit += amount;
	}

	private void OnUnitKill(Container unit)
	{
		missionStatistics.UnitKilled(unit.Shoot.UnitType, unit.Unit.getRank());
		overallStatistics.UnitKilled(unit.Shoot.UnitType, unit.Unit.getRank());
	}

	private void OnUnitEnterBase(Container unit)
	{
		missionStatistics.UnitEnteredBase(unit.Shoot.UnitType);
		overallStatistics.UnitEnteredBase(unit.Shoot.UnitType);
	}

	/// <summary>
	/// Towers are counted for the mission only: a tower woken again from a saved game counts as
	/// built in this run.
	/// </summary>
	private void OnTowerCreate(Container tower)
	{
		missionStatistics.TowerCreated(tower.Shoot.UnitType);
	}

	private void OnTowerDestroy(Container tower)
	{
		missionStatistics.TowerRemoved(tower.Shoot.UnitType);
	}

	private void OnBeforeSave()
	{
		overallStatistics.Save(OverallKey);
	}
}
