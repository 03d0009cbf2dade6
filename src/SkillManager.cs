using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Экземпляр класса создается один раз за одну концовую сессию
/// </summary>
public class SkillManager{
		
	/// <summary>
	/// Skills from settings, in settings order. Lookups by priority and targets return the first
	/// match in this order.
	/// </summary>
	private readonly List<Skill> _skillSet = new List<Skill> ();

	public int SkillPoints { get; set; }
	
	
	public int UsedSkillPoints
	{
		get
		{
			// Sums levels, not spent points. For example, skills at first, second and third give
			// 1+2+3 = 6.
			return _skillSet.Aggregate(0, (x, y) => x + (int) y.level);
		}
	}

	public SkillManager ()
	{
		// Enum.Parse throws on an unknown title, type or target name. XML rows are 1-based, so row
		// 1 becomes SkillPriority value 0.
		foreach (XmlSkill skill in GameSettings.settings.skill_list) {
			string[] targets = skill.target_list;
			var targetObjects = targets.Select(s=>(SkillTarget)System.Enum.Parse(typeof(SkillTarget),s)).ToList();

			Skill newSkill = new Skill (
				(SkillTitle)System.Enum.Parse(typeof(SkillTitle),skill.title),
				skill.kit_list, 
				SkillLevel.none,
				(SkillType)System.Enum.Parse(typeof(SkillType),skill.type),
				(SkillPriority)(skill.row - 1),
				targetObjects,
				Const.skillCost
			);
			_skillSet.Add (newSkill);
		}

		if (Const.DebugUnlimitedStars) SkillPoints = 100;
	}
	/// <summary>
	/// Запрашивает сообщение о том, может или нет управление потратить выбранное количество скилл поинтов
	/// </summary>
	/// <returns><c>true</c> если может; <c>false</c> если не может.</returns>
	/// <param name="amount">Количество запрашиваемых поинтов.</param>
	public bool HasSkillPoints(int amount)
	{
		return SkillPoints >= amount;
	}
	
	/// <summary>
	/// Снимает выбранное количество скилл поинтов
	/// </summary>
	/// <param name="amount">Количество поинтов.</param>
	public bool WithdrawSkillPoints(int amount)
	{
		// Refuses and leaves the balance unchanged when the amount exceeds it.
		if(amount > SkillPoints)
		{
			return false;
		}
		SkillPoints -= amount;
		// Listeners receive the new balance after every change.
		if (EventManager.onSkillPointsChange != null)
			EventManager.onSkillPointsChange(SkillPoints);
		return true;
	}

	/// <summary>
	/// Зачисляет выбранное количество скилл поинтов на счет игрока
	/// </summary>
	/// <param name="amount">Количество поинтов</param>
	public bool DepositSkillPoints(int amount)
	{
		SkillPoints += amount;
		if (EventManager.onSkillPointsChange != null)
			EventManager.onSkillPointsChange(SkillPoints);
		
		return true;
	}

	public void Clear ()
	{
		_skillSet.Clear ();
	}

	public void Enable ()
	{
		EventManager.GamePlayInitialized += InitializeSkills;
		
		EventManager.onBeforeSave += SaveSkills;
	}

	private void InitializeSkills ()
	{
		// Levels are stored under the skill title's enum name, the same key SaveSkills writes.
		_skillSet.ForEach(x => x.level = (SkillLevel)Persist.GetValue<int>(x.title.ToString()));
	}

	private void SaveSkills ()
	{
		_skillSet.ForEach(x => Persist.SetValue<int>(x.title.ToString(), (int)x.level));
	}

	/// <summary>
	///  Поднимает скилл на выбранной строке с выбранным типом эффекта (урон, энергия...) на 1 уровень выше
	/// </summary>
	/// <param name="priority">Строка скилла</param>
	/// <param name="targets">Тип эффекта</param>
	/// <returns>Результат поднятия уровня, да/нет возможно</returns>
	public bool UpgradeSkill(SkillPriority priority, List<SkillTarget> targets)
	{
		// A skill matches when it contains every requested target. The first match in list order
		// is used.
		var skill = _skillSet.Find(x => x.priority == priority && x.targets.FindAll(targets.Contains).Count == targets.Count);
		
		if (IsAllowed(skill, ChangeSkill.Up))
		{
			// если скилл поинтов достаточно
			var wasWithdrawSP = WithdrawSkillPoints(skill.cost);
			// Points are withdrawn before the level rises. If the withdrawal is refused, nothing
			// changes.
			if (wasWithdrawSP)
			{
				skill.LevelUp();
				if(EventManager.skillLevelChanged != null){
					EventManager.skillLevelChanged();
				}
				return true;
			}
		}
		return false;
	}


	public bool AreAllSkillsMaximizedForTarget(SkillTarget target)
	{
		var skillsOfTheTarget = _skillSet.FindAll(s => s.targets.Contains(target) && s.level == SkillLevel.third);
		
		// True only when the count of maxed skills with this target equals the number of
		// SkillPriority rows.
		return skillsOfTheTarget.Count == System.Enum.GetValues(typeof(SkillPriority)).Length;
	}

	public float GetSkillBonus(SkillTitle title)
	{
		var skill = _skillSet.Find(x => x.title == title);
		return skill != null ? skill.GetCurrentBonus() : 0;
	}

	/// <summary>
	/// Damage bonus comes from the first-row skill of the tower's category. Tower types not listed
	/// get 0.
	/// </summary>
	public float GetSkillBonusDamageFactor(XmlTagsUnitType tower)
	{
		float multiplier = 0.0f;

		switch (tower)
		{
			case XmlTagsUnitType.spark:
			case XmlTagsUnitType.minigun:
			case XmlTagsUnitType.mortar:
				multiplier += GetSkillBonusFactor(SkillTarget.Kinetic, SkillPriority.first);
				break;

			case XmlTagsUnitType.rlauncher:
			case XmlTagsUnitType.grad:
			case XmlTagsUnitType.topol:
				multiplier += GetSkillBonusFactor(SkillTarget.Explosive, SkillPriority.first);
				break;

			case XmlTagsUnitType.diz:
			case XmlTagsUnitType.dizplus:
			case XmlTagsUnitType.panic:
				multiplier += GetSkillBonusFactor(SkillTarget.Energy, SkillPriority.first);
				break;
		}
		return multiplier;
	}

	/// <summary>
	/// Radius bonus comes from the third-row skill of the category. The radar family also qualifies
	/// here.
	/// </summary>
	public float GetSkillBonusRadiusFactor(XmlTagsUnitType tower)
	{
		float multiplier = 0.0f;

		switch (tower)
		{
			case XmlTagsUnitType.spark:
			case XmlTagsUnitType.minigun:
			case XmlTagsUnitType.mortar:
				multiplier += GetSkillBonusFactor(SkillTarget.Kinetic, SkillPriority.third);
				break;

			case XmlTagsUnitType.rlauncher:
			case XmlTagsUnitType.grad:
			case XmlTagsUnitType.topol:
				multiplier += GetSkillBonusFactor(SkillTarget.Explosive, SkillPriority.third);
				break;

			case XmlTagsUnitType.diz:
			case XmlTagsUnitType.dizplus:
			case XmlTagsUnitType.panic:
				multiplier += GetSkillBonusFactor(SkillTarget.Energy, SkillPriority.third);
				break;

			case XmlTagsUnitType.radar:
			case XmlTagsUnitType.coordinator:
			case XmlTagsUnitType.amplifier:
				multiplier += GetSkillBonusFactor(SkillTarget.Radar, SkillPriority.third);
				break;
		}
		return multiplier;
	}

	private float GetSkillBonusFactor(SkillTarget target, SkillPriority priority)
	{
		// Requires a skill with this target and row; Find returns null otherwise.
		return _skillSet.Find((Skill s) => s.targets.Contains(target) && s.priority == priority).GetCurrentBonus();
	}

	/// <summary>
	/// 	Понижает скилл на выбранной строке с выбранным типом эффекта (урон, энергия...) на 1 уровень ниже
	/// </summary>
	/// <param name="priority">приоритет скилла</param>
	/// <param name="targets">цели</param>
	/// <returns>Результат понижения уровня данного скилла, возможно/нет</returns>
	public bool DegradeSkill(SkillPriority priority, List<SkillTarget> targets)
	{
		var skill = _skillSet.Find(x => x.priority == priority && x.targets.FindAll(targets.Contains).Count == targets.Count);

		if (IsAllowed(skill, ChangeSkill.Down))
		{
			// The refund equals the upgrade cost only while skill.cost stays Const.skillCost, as
			// the constructor sets it.
			DepositSkillPoints(Const.skillCost);
			skill.LevelDown();
			if (EventManager.skillLevelChanged != null)
				EventManager.skillLevelChanged();
			return true;
		}
		return false;
	}

	/// <summary>
	/// Может или нет скилл поднять уровень, или понизить уровень
	/// </summary>
	/// <param name="skill">Запрашиваемый скилл</param>
	/// <param name="change">Поднимаем или опускаем уровень</param>
	/// <returns>Возвращает информацию, возможно изменение уровня или нет</returns>
	public bool IsAllowed(Skill skill, ChangeSkill change)
	{
		// ПОДНЯТИЕ УРОВНЯ
		if (change == ChangeSkill.Up)
		{
			// скилл уже третьего уровня
			if (skill.level == SkillLevel.third)
				return false;

			// если в первом ряду
			if (skill.priority == SkillPriority.first)
				return true;

			// если Аура + Радар
			if (skill.priority == SkillPriority.second && skill.targets.Contains(SkillTarget.Energy))
			{
				// Проверяем что у нас уже есть Ранг 1 Радар
				return _skillSet.Find(x => x.priority == SkillPriority.first && (int)x.level > (int)skill.level && (int)x.targets[0] < 3) != null;
			}

			// если 4-й ряд
			if (skill.priority == SkillPriority.third && (int)skill.targets[0] < 3)
			{
				// если мы добиваемся степени в категории продолжительность аур и радаров 
				bool isBonusEnergySkillIsMaxed = _skillSet.Find((Skill x) => x.priority == SkillPriority.second && x.targets.Contains(SkillTarget.Energy) && (int)x.level > (int)skill.level) != null;
				// Third-row gating needs a second-row Energy skill above this level. The other
				// required skill is checked next.
				if (isBonusEnergySkillIsMaxed)
				{ 
					// то обязательно нужно потратить условное количество звезд в категорию
					return _skillSet.Find(x => x.priority == SkillPriority.first && x.targets.Contains(skill.targets[0] ) && (int)x.level > (int)skill.level) != null;
				}
				// Without that Energy prerequisite, the third row stays locked.
				return false;
			}

			// проверяем остальные ряды
			return _skillSet.Find(x => (int)x.priority == (int)skill.priority - 1
					 && (int)x.level > (int)skill.level
					 && this.ListContainsList(x.targets, skill.targets)) != null;
		}

		// ПОНИЖЕНИЕ УРОВНЯ
		if (skill.level == SkillLevel.none)
			return false;

		// оборона
		if (skill.priority == SkillPriority.fourth)
			return true;

		// если мы снижаем уровень первого ряда
		if (skill.priority == SkillPriority.first && (int)skill.targets[0] < 3)
		{
			// i1 - есть здесь "аура + визир"
			// i2 - есть ли здесь другая категория - не текущая
			// i3 - фильтруем первый ряд, оставляем только с меньшей степенью, при этом с такой же категорией, как хотим убавить
			// i4 - проверяем ветку - если Дизл то Ускухім и Дезінтегратор, если Масований обстріл - то Насипання, Ядерний гриб
			return
				_skillSet.Find(x =>
				x.priority == SkillPriority.second && x.targets.Count == 3 && (int)x.level < (int)skill.level  // i1
				||
				x.priority == skill.priority && x.targets[0] != skill.targets[0] && !((int)x.level < (int)skill.level)
				) != null // i2
				&&
				_skillSet.Where(s =>  // i3
					s.targets[0] == skill.targets[0] 
				).Where(
					x => (int)x.level < (int)skill.level // i4
				).Any(
					z => z.priority == SkillPriority.third // i5
				);

		}

		// визир на 3 категорию в первом и втором ряду
		if (skill.priority == SkillPriority.second && skill.targets.Count == 3)
		{
			// Compares target ordinals below 3. It may drop only while no third-row skill of those
			// targets sits at or above its level.
			return _skillSet.Find(x => x.priority == SkillPriority.third && (int)x.targets[0] < 3 && (int)x.level >= (int)skill.level) == null;
		}

		// проверка остальных рядов на "следующие первый" 
		var skillFound = _skillSet.Find(x => (int)x.priority == (int)skill.priority + 1
				&& (int)x.level >= (int)skill.level
				&& this.ListContainsList(x.targets, skill.targets));

		// Lowering is allowed only if no next-row skill covering these targets is at the same or
		// higher level.
		return skillFound == null;

	}

	public bool ListContainsList<T>(List<T> container, List<T> containee)
	{
		// An empty containee yields true, since All over an empty sequence is true.
		return (containee.All(container.Contains));
	}

	/// <summary>
	/// Возвращает тип скилла S2S, s2t, point...
	/// </summary>
	/// <param name="priority">Приоритет скилла, искомая строчка в меню скиллов</param>
	/// <param name="targets">Искомая категория в меню скиллов, тип индикативно - эффекта</param>
	/// <returns>Тип скилла(S2S, s2t, point...)</returns>
	public SkillType GetSkillType(SkillPriority priority, List<SkillTarget> targets)
	{
		// Requires a matching skill; Find returns null otherwise.
		return _skillSet.Find(x => x.priority == priority && x.targets.FindAll(targets.Contains).Count == targets.Count).type;
	}

	public SkillLevel GetSkillLevel(SkillPriority priority, List<SkillTarget> targets)
	{
		foreach (Skill skill in _skillSet) {
			if (skill.priority == priority && skill.targets.FindAll(targets.Contains).Count == targets.Count)
				return skill.level;
		}
		return SkillLevel.none;
	}

	public SkillTitle GetSkillTitle(SkillPriority priority, List<SkillTarget> targets)
	{
		foreach (Skill skill in _skillSet)
		{
			if (skill.priority == priority && skill.targets.FindAll(targets.Contains).Count == targets.Count)
				return skill.title;
		}
		// DamageKinetic is the no-match fallback, indistinguishable from a real DamageKinetic
		// match.
		return SkillTitle.DamageKinetic;
	}

	public SkillLevel GetSkillLevel(SkillTitle title)
	{
		// Requires a skill with this title to exist.
		return _skillSet.Find((Skill x) => x.title == title).level;
	}

	public bool AreAllSkillsMaxed()
	{
		int usedSkills = _skillSet.Aggregate(0, (x, y) => x + (int) y.level);
		// Each skill tops out at 3. For example, 12 maxed skills sum to 36.
		return usedSkills == _skillSet.Count * 3;
	}

	public float GetUsedSkillPointsBonus()
	{
		int usedSkills = _skillSet.Aggregate(0, (x, y) => x + (int) y.level);
		// Picks the tier with the largest spent threshold not above the used levels. Tiers at 5
		// and 10 with 7 used give tier 5; below every tier, 0.
		XmlSkillBonus bonus = GameSettings.settings.system.skillbonus_list
			.Where(x => x.spent <= usedSkills)
			.OrderByDescending(x => x.spent)
			.FirstOrDefault();
		return bonus != null ? bonus.bonus : 0;
	}
}
