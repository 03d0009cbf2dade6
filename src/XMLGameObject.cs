/*
 * Describes the layout of an XML settings document for XmlSerializer. The root element holds named
 * lists of buildings, units, skills, achievements, tutorials, difficulties, hints and build tasks,
 * plus one system element. After deserializing, parse must be called to turn six of the lists into
 * dictionaries keyed by enum or index. It also cascades into building, kit and system parsing; the
 * XmlIgnore dictionaries and min/max fields are filled only there. Titles stored as strings go
 * through Enum.Parse, so an unknown title or a repeated key throws and stops parsing.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

[XmlRootAttribute("root")]
public class XmlFileSystemSettings
{
    /// <summary>
    /// With no name given, XmlArray reads the list from an element named after the field, here
    /// building_list; each item element takes its name from the item type's XmlType, here building.
    /// </summary>
    [XmlArrayAttribute]
    [XmlArrayItemAttribute(typeof(XmlBuilding))]
    public XmlBuilding[] building_list;

    [XmlArrayAttribute]
    [XmlArrayItemAttribute(typeof(XmlUnit))]
    public XmlUnit[] unit_list;

    [XmlArrayAttribute]
    [XmlArrayItemAttribute(typeof(XmlSkill))]
    public XmlSkill[] skill_list;

    [XmlArrayAttribute]
    [XmlArrayItemAttribute(typeof(XmlAchievement))]
    public XmlAchievement[] achievement_list;

    [XmlArrayAttribute]
    [XmlArrayItemAttribute(typeof(XmlTutorial))]
    public XmlTutorial[] tutorial_list;

    [XmlArrayAttribute]
    [XmlArrayItemAttribute(typeof(XmlDifficulty))]
    public XmlDifficulty[] difficulty_list;

    [XmlArrayAttribute]
    [XmlArrayItemAttribute(typeof(XmlHint))]
    public XmlHint[] hints_list;

    [XmlArrayAttribute]
    [XmlArrayItemAttribute(typeof(XmlBuildTask))]
    public XmlBuildTask[] build_task_list;

    /// <summary>
    /// parse calls system.parse unconditionally, so a document without this element fails after the
    /// lists are built.
    /// </summary>
    [XmlElementAttribute]
    public XmlSystem system;

    /// <summary>
    /// XmlIgnore keeps these lookup tables out of the XML, and they stay null until parse runs.
    /// </summary>
    [XmlIgnoreAttribute]
    public Dictionary<XmlTagsUnitType, XmlBuilding> parsed_building_list;


    [XmlIgnoreAttribute]
    public Dictionary<XmlTagsUnitType, XmlUnit> parsed_unit_list;

    [XmlIgnoreAttribute]
    public Dictionary<AchievementType, XmlAchievement> parsed_achievement_list;

    [XmlIgnoreAttribute]
    public Dictionary<SkillTitle, XmlSkill> parsed_skill_list;

    [XmlIgnoreAttribute]
    public Dictionary<TutorialEvents, XmlTutorial> parsed_tutorial_list;

    [XmlIgnoreAttribute]
    public Dictionary<int, XmlBuildTask> parsed_build_task_list;

    /// <summary>
    /// XmlSerializer needs a public parameterless constructor to create the root object.
    /// </summary>
    public XmlFileSystemSettings()
    {
        
    }

    /// <summary>
    /// Creates all six dictionaries anew, so a second call rebuilds them from the arrays. Each of
    /// the six arrays must be present, because a missing list leaves its field null and reading its
    /// Length throws. difficulty_list and hints_list are not read here.
    /// </summary>
    public void parse()
    {
        parsed_building_list = new Dictionary<XmlTagsUnitType, XmlBuilding>();
        parsed_unit_list = new Dictionary<XmlTagsUnitType, XmlUnit>();
        parsed_achievement_list = new Dictionary<AchievementType, XmlAchievement>();
        parsed_skill_list = new Dictionary<SkillTitle, XmlSkill>();
        parsed_tutorial_list = new Dictionary<TutorialEvents, XmlTutorial>();
        parsed_build_task_list = new Dictionary<int, XmlBuildTask>();

        for (int i = 0; i < building_list.Length; ++i)
        {
            // Null items are skipped; otherwise each building parses its kits before its title is
            // converted to XmlTagsUnitType and used as the key.
            if (building_list[i] == null)
                continue;

			building_list[i].parse();
            // Buildings and units share the XmlTagsUnitType key space but live in separate
            // dictionaries, so the same title may appear once in each.
            parsed_building_list.Add((XmlTagsUnitType)System.Enum.Parse(typeof(XmlTagsUnitType), building_list[i].title), building_list[i]);
        }

        for (int i = 0; i < unit_list.Length; ++i)
        {
            if (unit_list[i] == null)
                continue;

			unit_list[i].parse();
            parsed_unit_list.Add((XmlTagsUnitType)System.Enum.Parse(typeof(XmlTagsUnitType), unit_list[i].title), unit_list[i]);
        }

        for (int i = 0; i < achievement_list.Length; ++i)
        {
            if (achievement_list[i] == null)
                continue;

            // Achievements and skills have no parse of their own; only their title strings are
            // converted to AchievementType and SkillTitle.
            parsed_achievement_list.Add((AchievementType)System.Enum.Parse(typeof(AchievementType), achievement_list[i].title), achievement_list[i]);
        }

        for (int i = 0; i < skill_list.Length; ++i)
        {
            if (skill_list[i] == null)
                continue;

            parsed_skill_list.Add((SkillTitle)System.Enum.Parse(typeof(SkillTitle), skill_list[i].title), skill_list[i]);
        }

        for (int i = 0; i < tutorial_list.Length; ++i)
        {
            if (tutorial_list[i] == null)
                continue;

            // Tutorial titles are already TutorialEvents values, read by XmlSerializer from the
            // enum member name, so no Enum.Parse is needed here.
            parsed_tutorial_list.Add(tutorial_list[i].title, tutorial_list[i]);
        }

        for (int i = 0; i < build_task_list.Length; ++i)
        {
            if (build_task_list[i] == null)
                continue;

            // Build tasks are keyed by their index element, not by array position, and two tasks
            // with the same index make Add throw.
            parsed_build_task_list.Add(build_task_list[i].index, build_task_list[i]);
        }

        system.parse();
    }
}

//  BUILDING
[XmlTypeAttribute("building")]
public class XmlBuilding
{
    [XmlElementAttribute]
    public string title;

    [XmlElementAttribute]
    public string landscapes;

    [XmlElementAttribute]
    public float expmult;

    [XmlElementAttribute]
    public float hp;

    [XmlElementAttribute]
    public int title_string_id;

    [XmlElementAttribute]
    public int desc_string_id;

    [XmlArrayAttribute]
    [XmlArrayItemAttribute(typeof(XmlBuildingUpgrade))]
    public XmlBuildingUpgrade[] upgrade_list;

    [XmlArrayAttribute]
    [XmlArrayItemAttribute(typeof(XmlBuildingKit))]
    public XmlBuildingKit[] kit_list;

    [XmlIgnoreAttribute]
    public Dictionary<int, XmlBuildingKit> parsed_kit_list;

    [XmlIgnoreAttribute]
    public int minKit;

    [XmlIgnoreAttribute]
    public int maxKit;

    /// <summary>
    /// Fills parsed_kit_list and the level range. Example with kit levels 2, 1, 3: min and max
    /// start at 2, level 1 lowers min to 1, and level 3 raises max to 3. An empty kit_list gives a
    /// range of 1 to 1; a null one leaves the dictionary null and both bounds at 0. A repeated
    /// level makes Add throw.
    /// </summary>
    public void parse()
    {
        if (kit_list != null)
        {
            parsed_kit_list = new Dictionary<int, XmlBuildingKit>();
            if (kit_list.Length > 0)
            {
                minKit = kit_list[0].level;
                maxKit = kit_list[0].level;
                for (int i = 0; i < kit_list.Length; ++i)
                {
                    parsed_kit_list.Add(kit_list[i].level, kit_list[i]);
                    if (kit_list[i].level < minKit)
                        minKit = kit_list[i].level;
                    else if(kit_list[i].level > maxKit)
                        maxKit = kit_list[i].level;

					// Each kit turns its effect elements into CastableEffect objects after it is
					// registered.
					kit_list[i].parse();
                }
            }
            else
            {
                minKit = 1;
                maxKit = 1;
            }
        }
    }
}

[XmlTypeAttribute("upgrade")]
public class XmlBuildingUpgrade
{
    [XmlElementAttribute]
    public XmlTagsUnitType tower;

    [XmlElementAttribute]
    public int upgrade_string_id;

    [XmlElementAttribute]
    public float cost;

    [XmlElementAttribute]
    public float tech;
}

[XmlTypeAttribute("kit")]
public class XmlBuildingKit
{
    [XmlElementAttribute]
    public int level;

    [XmlElementAttribute]
    public int promote_string_id;

    [XmlElementAttribute]
    public float cost_upgrade;

    [XmlElementAttribute]
    public float cost_promote;

	[XmlElementAttribute]
	public float cost;

	[XmlElementAttribute]
	public float tech_upgrade;

	[XmlElementAttribute]
	public float cooldown;

	[XmlElementAttribute]
    public float radius;

	[XmlElementAttribute]
	public float hp;

	[XmlElementAttribute]
	public float money_bonus;

	[XmlElementAttribute]
	public float damage_bonus;

	[XmlElementAttribute]
	public float firerate_bonus;

	[XmlArrayAttribute]
    [XmlArrayItemAttribute(typeof(XmlEffect))]
    public XmlEffect[] effect_list;

    [XmlIgnoreAttribute]
    public CastableEffect[] parsed_effect_list;

    public void parse()
    {
        parsed_effect_list = CastableEffect.deserialize(effect_list);
    }
}

[XmlTypeAttribute("effect")]
public class XmlEffect
{
    /// <summary>
    /// Kept as raw text here; turning it into an effect is left to CastableEffect.deserialize.
    /// </summary>
    [XmlElementAttribute]
    public string type;

    [XmlElementAttribute]
    public float duration;

    [XmlElementAttribute]
    public float min;

    [XmlElementAttribute]
    public float max;
}

//  UNIT
[XmlTypeAttribute("unit")]
public class XmlUnit
{
    [XmlElementAttribute]
    public string title;

    [XmlElementAttribute]
    public float cooldown;

    [XmlElementAttribute]
    public float radius;

    [XmlElementAttribute]
    public float tech_chance;

    [XmlElementAttribute]
    public float tech_limit;

    [XmlArrayAttribute]
    [XmlArrayItemAttribute(typeof(XmlEffect))]
    public XmlEffect[] effect_list;

    /// <summary>
    /// Items are read from elements named kit, overriding the unitkit type name.
    /// </summary>
    [XmlArrayAttribute]
    [XmlArrayItemAttribute("kit", typeof(XmlUnitKit))]
    public XmlUnitKit[] kit_list;

    [XmlIgnoreAttribute]
    public Dictionary<int, XmlUnitKit> parsed_kit_list;

    [XmlIgnoreAttribute]
    public int minKit;

    [XmlIgnoreAttribute]
    public int maxKit;

    /// <summary>
    /// Uses the same level-range logic as XmlBuilding.parse, except that unit kits have no parse
    /// step of their own.
    /// </summary>
    public void parse()
    {
        if (kit_list != null)
        {
            parsed_kit_list = new Dictionary<int, XmlUnitKit>();
            if (kit_list.Length > 0)
            {
                minKit = kit_list[0].level;
                maxKit = kit_list[0].level;
                for (int i = 0; i < kit_list.Length; ++i)
                {
                    parsed_kit_list.Add(kit_list[i].level, kit_list[i]);
                    if (kit_list[i].level < minKit)
                        minKit = kit_list[i].level;
                    else if (kit_list[i].level > maxKit)
                        maxKit = kit_list[i].level;
                }
            }
            else
            {
                minKit = 1;
                maxKit = 1;
            }
        }
    }
}

[XmlTypeAttribute("unitkit")]
public class XmlUnitKit
{
    [XmlElementAttribute]
    public int level;

    [XmlElementAttribute]
    public float hp;

    [XmlElementAttribute]
    public float armor;

    [XmlElementAttribute]
    public float ablate;

    [XmlElementAttribute]
    public float score;

    [XmlElementAttribute]
    public float minmoney;

    [XmlElementAttribute]
    public float maxmoney;

    [XmlElementAttribute]
    public float mintech;

    [XmlElementAttribute]
    public float maxtech;

    [XmlElementAttribute]
    public XmlUnitSpeed speed;
}

[XmlTypeAttribute("speed")]
public class XmlUnitSpeed
{
    [XmlElementAttribute]
    public float road;

    [XmlElementAttribute]
    public float plato;

    [XmlElementAttribute]
    public float water;
}

//  SKILL
[XmlTypeAttribute("skill")]
public class XmlSkill
{
    [XmlElementAttribute]
    public string type;

    [XmlElementAttribute]
    public int row;

    [XmlElementAttribute]
    public string title;

    [XmlElementAttribute]
    public int title_string_id;

    [XmlElementAttribute]
    public int desc_string_id;

    /// <summary>
    /// Skill kits and targets are deserialized but never indexed; target items are plain strings in
    /// elements named target.
    /// </summary>
    [XmlArrayAttribute]
    [XmlArrayItemAttribute("kit", typeof(XmlSkillKit))]
    public XmlSkillKit[] kit_list;

    [XmlArrayAttribute]
    [XmlArrayItemAttribute("target", typeof(string))]
    public string[] target_list;
}

[XmlTypeAttribute("skillkit")]
public class XmlSkillKit
{
    [XmlElementAttribute]
    public int level;

    [XmlElementAttribute]
    public float bonus;

    [XmlElementAttribute]
    public float radius;

    [XmlElementAttribute]
    public float dmg;
}

//  System
[XmlTypeAttribute("system")]
public class XmlSystem
{
    [XmlElementAttribute]
    public float starting_money;

    [XmlElementAttribute]
    public float price_limit;

    [XmlElementAttribute]
    public float price_growth;

    [XmlElementAttribute]
    public float sellrate;

    [XmlElementAttribute]
    public float tech_limit;

    [XmlElementAttribute]
    public int starting_lives;

    [XmlElementAttribute]
    public float tech_lifetime;

    [XmlElementAttribute]
    public float achievement_lifetime;

    [XmlArrayAttribute]
    [XmlArrayItemAttribute(typeof(XmlExp))]
    public XmlExp[] exp_list;

    [XmlArrayAttribute]
    [XmlArrayItemAttribute(typeof(XmlSkillBonus))]
    public XmlSkillBonus[] skillbonus_list;

    [XmlArrayAttribute]
    [XmlArrayItemAttribute(typeof(XmlPlanetBonus))]
    public XmlPlanetBonus[] planetbonus_list;

    [XmlArrayAttribute]
    [XmlArrayItemAttribute(typeof(XmlMission))]
    public XmlMission[] mission_list;


	[XmlIgnoreAttribute]
	public Dictionary<PlanetType, XmlPlanetBonus> parsed_planetbonus_list;

	/// <summary>
	/// Keys planet bonuses by planet, so a second bonus for the same planet makes Add throw.
	/// exp_list, skillbonus_list and mission_list stay as plain arrays.
	/// </summary>
	public void parse()
	{
		parsed_planetbonus_list = new Dictionary<PlanetType, XmlPlanetBonus>();
		for (int i = 0; i < planetbonus_list.Length; ++i)
		{
			parsed_planetbonus_list.Add(planetbonus_list[i].planet, planetbonus_list[i]);
		}
	}
}


[XmlTypeAttribute("mission")]
public class XmlMission
{
    /// <summary>
    /// Enum-typed elements such as planet are read from the text of the member name.
    /// </summary>
    [XmlElementAttribute]
    public PlanetType planet;

    [XmlElementAttribute]
    public int code;

    [XmlElementAttribute]
    public int stars_req;

    [XmlElementAttribute]
    public int title_string_id;

    [XmlElementAttribute]
    public int desc_string_id;

    [XmlElementAttribute]
    public int iphone_desc_string_id;

    [XmlElementAttribute]
    public int hint_string_id;

    [XmlElementAttribute]
    public XmlMissionTarget task;
}

[XmlTypeAttribute("skillbonus")]
public class XmlSkillBonus
{
    [XmlElementAttribute]
    public int spent;

    [XmlElementAttribute]
    public float bonus;
}

[XmlTypeAttribute("exp")]
public class XmlExp
{
    [XmlElementAttribute]
    public int level;

    [XmlElementAttribute]
    public float value;
}

[XmlTypeAttribute("planetbonus")]
public class XmlPlanetBonus
{
    [XmlElementAttribute]
    public PlanetType planet;

    [XmlElementAttribute]
    public CastableEffectType target;

    [XmlElementAttribute]
    public float bonus;

    [XmlElementAttribute]
    public int title_string_id;
}

//  ACHIEVEMENT
[XmlTypeAttribute("achievement")]
public class XmlAchievement
{
    [XmlElementAttribute]
    public string title;

    [XmlElementAttribute]
    public float value;

    [XmlElementAttribute]
    public int title_string_id;

    [XmlElementAttribute]
    public int desc_string_id;
}


//  Tutorial
[XmlTypeAttribute("tutorial")]
public class XmlTutorial
{
    /// <summary>
    /// Used as the key in parsed_tutorial_list, so each event may appear only once in
    /// tutorial_list.
    /// </summary>
    [XmlElementAttribute]
    public TutorialEvents title;

    [XmlElementAttribute]
    public int message_string_id;
}

[XmlTypeAttribute("difficulty")]
public class XmlDifficulty
{
    /// <summary>
    /// Difficulties are not indexed by any parse method.
    /// </summary>
    [XmlElementAttribute]
    public DifficultyType value;

    [XmlElementAttribute]
    public int title_string_id;

    [XmlElementAttribute]
    public float score_multiplier;

    [XmlArrayAttribute]
    [XmlArrayItemAttribute(typeof(XmlPlanetDifficulty))]
    public XmlPlanetDifficulty[] planet_difficulty_list;
}

[XmlTypeAttribute("planet_difficulty")]
public class XmlPlanetDifficulty
{
    [XmlElementAttribute]
    public PlanetType planet;

    [XmlElementAttribute]
    public float damage_bonus;
}

[XmlTypeAttribute("hint")]
public class XmlHint
{
    [XmlElementAttribute]
    public int hint_string_id;
}

[XmlTypeAttribute("build_task")]
public class XmlBuildTask
{
    /// <summary>
    /// The element names are given explicitly and match the field names; index becomes the key in
    /// parsed_build_task_list.
    /// </summary>
    [XmlElementAttribute("index")]
    public int index;

    [XmlElementAttribute("target_tower_rank")]
    public int target_tower_rank;

    [XmlArrayAttribute]
    [XmlArrayItemAttribute(typeof(XmlBuildPlaceKitTower))]
    public XmlBuildPlaceKitTower[] target_tower_list;
}

[XmlTypeAttribute("tower")]
public class XmlBuildPlaceKitTower
{
    /// <summary>
    /// Read from a title element inside each tower item of target_tower_list, as an XmlTagsUnitType
    /// member name.
    /// </summary>
    [XmlElementAttribute("title")]
    public XmlTagsUnitType title;
}
