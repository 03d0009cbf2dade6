using System.Collections.Generic;

/// <summary>
/// One skill row entry. kit_list holds the bonus for each level, first to third.
/// </summary>
public class Skill {
	
	public XmlSkillKit[] kit_list;
	
	public Skill()
	{
	}

	public Skill(SkillTitle title, XmlSkillKit[] kit_list, SkillLevel level, SkillType type, SkillPriority priority, List<SkillTarget> targets, int cost)
	{
		this.title = title;
		this.kit_list = kit_list;
		this.level = level;
		this.type = type;
		this.priority = priority;
		this.targets = targets;
		this.cost = cost;
	}

	public SkillTitle title { get; set; }

	/// <summary>
	/// КОЛИЧЕСТВО затраченных поинтов для улучшения скилла
	/// </summary>
	/// <value>количество потраченых (SkillLevel) поинтов</value>
	public SkillLevel level { get; set; }

	/// <summary>
	/// Тип скилла - point, s2s, s2t...
	/// </summary>
	/// <value>Тип скилла (point, s2s, s2t...)</value>
	public SkillType type { get; set; }

	/// <summary>
	/// Очередь - первая/вторая..., здесь хранится НОМЕР очереди в квадратном меню улучшения скилов
	/// </summary>
	/// <value>Очередь - первая/вторая...</value>
	public SkillPriority priority { get; set; }

	/// <summary>
	/// Категория - урон, энергия..., ХРАНИТ в себе тип индикативного эаффекта
	/// </summary>
	/// <value>Категория - урон, энергия...</value>
	public List<SkillTarget> targets { get; set; }

	/// <summary>
	/// Цена улучшения этого скилла
	/// </summary>
	/// <value>Цена улучшения скилла</value>
	public int cost { get; set; }

	/// <summary>
	/// Повышает Скилл на один уровень, сразу же проверяя может он быть поднят либо нет
	/// </summary>
	/// <returns><c>true</c>, если Скилл был поднят, <c>false</c>, если скилл уже максимального уровня.</returns>
	public bool LevelUp()
	{
		// Levels climb none, first, second, third. At third it returns false without logging.
		switch (level)
		{
			case SkillLevel.none:
				level = SkillLevel.first;
				break;
			case SkillLevel.first:
				level = SkillLevel.second;
				break;
			case SkillLevel.second:
				level = SkillLevel.third;
				break;
			case SkillLevel.third:
				return false;
		}
		GlobalStats.Log(FlurryEvents.MenuSkills_IncreaseSkill, "Skill", title.ToString(), "Value", level.ToString());
		return true;
	}

	/// <summary>
	/// Если скилл вообще не поднят, то возвращает 0,
	/// иначе возвращает бонус из kit_list для текущего уровня
	/// </summary>
	/// <returns>Бонус от скилла</returns>
	public float GetCurrentBonus()
	{
		// The index is (int)level - 1, so the first level reads kit_list[0]. Reaching the top
		// level needs as many entries as that level's value.
		return level == SkillLevel.none ? 0.0f : kit_list[(int) level - 1].bonus;
	}

	/// <summary>
	/// Понижает уровень Скилла на один уровень
	/// </summary>
	/// <returns><c>true</c>, если Скилл был Опущен, <c>false</c>, если скилл не был поднят.</returns>
	public bool LevelDown()
	{
		// none is the floor. Lowering from it returns false and writes no log.
		switch (level)
		{ 
			case SkillLevel.none:
				return false;
			case SkillLevel.first:
				level = SkillLevel.none;
				break;
			case SkillLevel.second:
				level = SkillLevel.first;
				break;
			case SkillLevel.third:
				level = SkillLevel.second;
				break;
		}
		GlobalStats.Log(FlurryEvents.MenuSkills_DecreaseSkill, "Skill", title.ToString(), "Value", level.ToString());
		return true;
	}
}
