/*
 * Holds the shared enums and delegate types the game passes between its systems; none of them has
 * logic. Most enums take implicit values counted from 0 in the order written, so reordering or
 * inserting a member renumbers every later one. A few set numbers explicitly: ContainerFlags uses
 * powers of two so values combine, and FlurryEvents and PersistSlot pin fixed numbers. Several
 * enums end with a sentinel, such as MAX, LENGTH or Over, whose value equals the count of members
 * before it.
 */
using System;
using System.Xml.XPath;
using System.Xml.Xsl;
using UnityEngine;

/// <summary>
/// Twenty-one members take implicit values 0 to 20, so MissionTime is 20.
/// </summary>
public enum AchievementType
{
    GreenPlanetCompleted,
    BrownPlanetCompleted,
    RedPlanetCompleted,
    GreenPlanetCompletedGold,
    BrownPlanetCompletedGold,
    RedPlanetCompletedGold,
    BlackPlanetFailed,
    BlackPlanetCompletedGold,
    MaxBaseRadarSkill,
    MaxSkillBranch,
    TrikeKilled,
    BuggyKilled,
    BMPKilled,
    TransporterKilled,
    TankKilled,
    HoverKilled,
    KateKilled,
    MaxRankKilled,
    AllTowers,
    MissionMoney,
    MissionTime
}

/// <summary>
/// GooglePlay is 0, so it is the default value.
/// </summary>
public enum AndroidPaymentOptions
{
    GooglePlay,
    Amazon,
    Other,
}

public enum AnimatedParticleSpawnCriteria
{
    Time,
    Distance
}

/// <summary>
/// Matches any method that takes one bool and returns void.
/// </summary>
public delegate void BoolEventHandler(bool flag);

public enum BuildType
{
    IPad,
    IPhone,
    Android
}

/// <summary>
/// Nine members, 0 to 8, with the same names and order as the first nine XmlTagsUnitType members in
/// lower case, so an integer cast maps Mortar (8) to mortar (8).
/// </summary>
public enum BuildingType { Rlauncher, Grad, Topol, Diz, Dizplus, Panic, Spark, Minigun, Mortar }

/// <summary>
/// Up is 0 and Down is 1 here, but ChangeSkill puts Down at 0, so an integer cast between the two
/// swaps them.
/// </summary>
public enum ButtonSkillType { Up, Down }

/// <summary>
/// Locked is 2, after the two pressable states.
/// </summary>
public enum ButtonState { Up, Down, Locked }

/// <summary>
/// Six members, 0 to 5; SpeedChange is 5.
/// </summary>
public enum CastableEffectType
{
    KineticDamage,
    ExplosiveDamage,
    EnergyDamage,
    EnergyArmorDamage,
    EnergyHPDamage,
    SpeedChange
}

public enum ChangeSkill
{
    Down,
    Up
}

/// <summary>
/// Matches any method that takes one Container and returns void.
/// </summary>
public delegate void ContainerEventHandler(Container container);

/// <summary>
/// Each member is a distinct power of two, so values combine with bitwise OR: OBJECT_UNIT |
/// CATEGORY_KINETIC | TIER2 = 2 + 4 + 128 = 134, and (value &amp; TIER2) != 0 tests one flag. No
/// member is 0, and with no Flags attribute ToString of 134 prints the number.
/// </summary>
public enum ContainerFlags
{
    OBJECT_TURRET = 1,
    OBJECT_UNIT = 2,
    CATEGORY_KINETIC = 4,
    CATEGORY_EXPLOSIVE = 8,
    CATEGORY_ENERGY = 16,
    CATEGORY_SUPPORT = 32,
    TIER1 = 64,
    TIER2 = 128,
    TIER3 = 256,
    DESTRUCTABLE_PART = 512
}

public enum CreditsPreceeder
{
    MainMenu,
    MenuCongratulations
}



/// <summary>
/// None is 0, so an unset CustomColor reads as None.
/// </summary>
public enum CustomColor
{
    None,
    Yellow,
    Red,
    Blue,
    Green,
    Meadow
}

public enum DetailLevel
{
    Low,
    High
}

/// <summary>
/// Undefined is 3, after the three real levels, while the default value 0 is Easy.
/// </summary>
public enum DifficultyType
{
    Easy,
    Normal,
    Hard,
    Undefined
};



/// <summary>
/// Size0 to Size3 take the values 0 to 3.
/// </summary>
public enum ExplosionType
{
    Size0,
    Size1,
    Size2,
    Size3
}







/// <summary>
/// Every value is explicit and runs 0 to 45 without gaps; a new member needs its own number, 46
/// next, since a repeated number would compile and alias an existing event. Empty, at 0, is the
/// default.
/// </summary>
public enum FlurryEvents
{
    Empty = 0,
    MainMenu_Play = 1,
    MainMenu_Purchase = 2,
    MainMenu_MoreGames = 3,
    MainMenu_Facebook = 4,
    MainMenu_Twitter = 5,
    MainMenu_Mail = 6,
    MainMenu_LeaderBoard = 7,
    MainMenu_Options = 8,
    MainMenu_Credits = 9,

    MenuOptions_SetSoundVolume = 10,
    MenuOptions_SetFxVolume = 11,
    MenuOptions_ChangeLanguage_English = 12,
    MenuOptions_ChangeLanguage_Russian = 13,
    MenuOptions_SelectSlot = 14,
    MenuOptions_ClearSlot = 15,

    MainMenu_SelectLevel_SelectPlanet = 16,
    MainMenu_SelectLevel_Select = 17,
    MainMenu_SelectLevel_Skill = 18,

    Game_MenuEndMission_MoreGames = 19,
    Game_Pause = 20,
    Game_Unpause = 21,
    Game_PauseMenu_BackToMainMenu = 22,
    Game_PauseMenu_Screenshot = 23,
    Game_PauseMenu_Options = 24,
    Game_PauseMenu_Ipod = 25,
    Game_IncreaseSpeed = 26,
    Game_DecreaseSpeed = 27,

    MenuSkills_IncreaseSkill = 28,
    MenuSkills_DecreaseSkill = 29,

    Game_Start = 30,
    Game_Win = 31,
    Game_Lose = 32,
    Game_Retry = 33,

    Game_Tower_PromoteTower = 34,
    Game_Tower_UpgradeTower = 35,
    Game_Tower_BuildTower = 36,
    Game_Tower_SellTower = 37,
    Game_DestroyBridge = 38,
    Game_RestoreGate = 39,
    Game_ObjectDestroyed = 40,

    Game_MenuEndMission_FacebookScreenshot = 41,
    Game_MenuEndMission_TwitterScreenshot = 42,
    Game_MenuEndMission_MoreGamesOnLose = 43,
    Game_MenuEndMission_MoreGamesOnWin = 44,
    Game_MenuEndMission_InviteChinaFriend = 45
}

public enum FontType
{
    Small,
    Big
}

/// <summary>
/// Player comes after the three CPU sides, so it has the value 3.
/// </summary>
public enum FriendlyStatuses { CPU1, CPU2, CPU3, Player, Neutral }


public enum GUIState
{
    Game, Menu
}

/// <summary>
/// None is 0, so it is the default state.
/// </summary>
public enum GameCenterState
{
    None,
    Initial,
    Achievements,
    Leaderboard
}


/// <summary>
/// Idle is 0, so it is the default value.
/// </summary>
public enum GameState
{
    Idle,
    Win,
    Loose,
    Game
}

/// <summary>
/// Center is 1 here and in VerticalAlign.
/// </summary>
public enum HorizontalAlign
{
    Left, Center, Right
}


/// <summary>
/// Twenty-five members, Kit1 = 0 through Kit25 = 24, so each value is its name's number minus one.
/// </summary>
public enum KitType
{
	Kit1,
	Kit2,
	Kit3,
	Kit4,
	Kit5,
	Kit6,
	Kit7,
	Kit8,
	Kit9,
	Kit10,
	Kit11,
	Kit12,
	Kit13,
	Kit14,
	Kit15,
	Kit16,
	Kit17,
	Kit18,
	Kit19,
	Kit20,
	Kit21,
	Kit22,
	Kit23,
	Kit24,
	Kit25
};


/// <summary>
/// EN is 0 and RU is 1.
/// </summary>
[Flags()]
public enum Lang
{
    EN,
    RU
};

/// <summary>
/// MenuExit is 0, Win 1, Lose 2; MissionEndType orders these as Won 0, Lose 1, Exit 2, so integer
/// casts between them do not line up.
/// </summary>
public enum LastMissionStatus
{
    MenuExit,
    Win,
    Lose
}

/// <summary>
/// green, red, brown and black take 0 to 3 in the same order as PlanetType, so casts match them;
/// total is 4.
/// </summary>
public enum LeaderBoardType
{
    green,
    red,
    brown,
    black,
    total
}


/// <summary>
/// Frames of a menu button's highlight image: Idle is frame 0, Blink is frame 1.
/// </summary>
public enum MenuHighlightMode
{
    Idle = 0,
    Blink = 1
}


/// <summary>
/// Game, Planet and Mission take 0, 1 and 2.
/// </summary>
public enum MenuSkillsPreceeder
{
    Game,
    Planet,
    Mission
}


/// <summary>
/// Undefined is 4, after the four real states.
/// </summary>
public enum MenuState
{
    TurretDrag,
    TurretApprove,
    TurretSelect,
    AnimationInProgress,
    Undefined,
}

/// <summary>
/// Eight states, 0 to 7; RedActiveBlink is 7.
/// </summary>
public enum MenuTowerButtonLedStates {
    GreenActive,
    YellowActive,
    RedActive,
    WhiteInactive,
    BlueActive,
    Idle,
    IdleActiveBlink,
    RedActiveBlink
};


public enum MissionEndType
{
	Won,
	Lose,
	Exit,
};


/// <summary>
/// Completed is 0, so an unset MissionStatus reads as Completed.
/// </summary>
public enum MissionStatus
{
    Completed,
    NotCompleted
}

/// <summary>
/// Matches any method that takes one float and returns void.
/// </summary>
public delegate void NumberEventHandler(float number);

public enum Orientation
{
    horizontal, vertical
}


/// <summary>
/// Numbering starts at 1, so the default value 0 matches no slot; Slot2 is 2.
/// </summary>
public enum PersistSlot
{
    Slot1 = 1, Slot2 = 2, Slot3 = 3
}



/// <summary>
/// Values 0 to 3 in the order green, red, brown, black.
/// </summary>
public enum PlanetType
{
    Planet1Green, Planet2Red, Planet3Brown, Planet4Black
}

/// <summary>
/// Bridge is pinned to 0, so Gate, Transporter and Gun follow as 1, 2 and 3.
/// </summary>
public enum PrefabNames { Bridge = 0, Gate, Transporter, Gun };

/// <summary>
/// MAX is 5, the count of projectile kinds before it, so it can size an array indexed by
/// ProjectileType.
/// </summary>
public enum ProjectileType
{
	MiniGunRound,
	RocketSmall,
	RocketMedium,
	RocketBig,
	HowitzerRound,

	MAX
};


public enum RotationDirection
{
    Right,
    Left
}


/// <summary>
/// Thirty-seven implicit values, 0 to 36; Money is 12 only while the twelve names above it stay in
/// place.
/// </summary>
public enum SavedParam
{
    Name,
    RotateAngleX,
    RotateAngleY,
    RotateAngleZ,
    RotateAngles,
    Experience,
    Armor,
    Hp,
    Rank,
    IsTurret,
    HasHp,
    CargoPrefabName,
    Money,
    Tech,
    PercentageGame,
    Lives,
    MapName,
    CurrentWave,
    GateHp,
    BridgeHp,
    DisturbSuffix,
    Slot,
    NumberOfUnitsEnteredBase,
    SkillPoints,
    UnitRank,
    Lang,
    MusicVolume,
    FxVolume,
    LastSelectedPlanet,
    Difficult,
    SawSkillHelp,
    BoughtHammers,
    LastVisitedPlanet,
    LastPlayedMission,
    LastGameState,
    RestoreGateCounter,
    CheckpointAfterLosePassed
}

/// <summary>
/// Seven members, Unit = 0 through DestructableParts = 6.
/// </summary>
public enum ShooterPriority
{
    Unit,
    Bridge,
	Gate,
	MainDestructableObject,
	DestructableObject,
	Crystal,
	DestructableParts
}

/// <summary>
/// none is 0, so first is 1 and each value equals its level's ordinal.
/// </summary>
public enum SkillLevel
{
    none, first, second, third
}


/// <summary>
/// first is 0 here, unlike SkillLevel.first at 1, so each value is the ordinal minus one: fourth is
/// 3.
/// </summary>
public enum SkillPriority
{
    first = 0,
    second = 1,
    third = 2,
    fourth = 3
}

/// <summary>
/// Five members; their order also sets the order of the SkillTitle blocks.
/// </summary>
public enum SkillTarget
{
    Kinetic,
    Explosive,
    Energy,
    Radar,
    Base
};


/// <summary>
/// Описывает улучшение
/// </summary>
public enum SkillTitle
{
	/// <summary>
	/// Titles run in SkillTarget order: values 0 to 3 come before the first Explosive title,
	/// DamageExplosive is 4, DamageEnergy is 7, BonusMoneyRadar is 10 and RadiusBase is 14, up to
	/// FrenzyBase at 17. Combothree (1) has no target suffix.
	/// </summary>
	DamageKinetic,
	Combothree,
	RadiusKinetic,
	IgnoreArmorKinetic,
	DamageExplosive,
	RadiusExplosive,
	RadiusExplosionExplosive,
	DamageEnergy,
	RadiusEnergy,
	VulnerabilityEnergy,
	BonusMoneyRadar,
	BonusTechRadar,
	RadiusRadar,
	BuffRadarRadar,
	RadiusBase,
	HealBaseBase,
	BuffBaseBase,
	FrenzyBase
}

/// <summary>
/// Matches any method that takes one SkillTitle and returns void.
/// </summary>
public delegate void SkillTitleEventHandler(SkillTitle t);

/// <summary>
/// Fourteen members, 0 to 13, whose values do not line up with SkillTitle: Frenzy is 13, but
/// FrenzyBase is 17.
/// </summary>
public enum SkillType
{
    Damage,
    Combo,
    Radius,
    IgnoreArmor,

    RadiusExplosion,
    Vulnerability,
    BonusMoney,
    BonusTech,

    RadiusSupply,
    BuffRadar,
    HealthArmor,

    BuffBase,
    HealBase,
    Frenzy
}

/// <summary>
/// Values run in written order, so BackgroundMainMenu is 0 and Waves_NewWave is 39.
/// </summary>
public enum SoundTrack {
    BackgroundMainMenu, BackgroundMission,
    airbag_explosion, airbag_vehicle, build_turret, button_click, button_play,
    decelerate_armour, decelerate_armour_through, decelerate_hit, decelerate_simple, gate_attacked,
    gate_demolition, gate_restore, kinetic_hit, kinetic_howitzer, kinetic_machine_gun,
    kinetic_simple, large_explosion, large_vehicle, light_explosion, light_vehicle,
    planet_select, promote, promote_available, radar_hit, radar_losses,
    radar_rate_of_fire, radar_simple, rocket_ballistic, rocket_hit, rocket_simple,
    rocket_volley, select_map, sell_turret, track_explosion, track_vehicle,
    upgrade, upgrade_available,
    Waves_NewWave,
    Base_TakingHeavyDamage,
    Base_Under10,
    Base_Under25,
    Base_Under50,
    Base_UnderAttack,
    Base_UnderOtherAttack,
    Gameplay_NotEnoughMoney,
    Gameplay_NotEnoughTech,
    Gameplay_TargetDestroyed,
    GameState_FinalMission,
    GameState_Lose,
    GameState_MissionBegin,
    GameState_Victory,
    GameState_Win,
    Menu_NeedImproveSkills,
    Menu_Congratulations,
    Menu_ContentUnlocked,
    Menu_SelectMission,
    Menu_SelectPlanet,
    Menu_SkillsImproved,
    Menu_WorldComplete,
    Tower_BuiltEnergy,
    Tower_BuiltKinetic,
    Tower_BuiltMissle,
    Tower_BuiltRadar,
    Tower_BuiltRocket,
    Tower_RankImproved,
    Tower_UpgradeComplete,
    /// <summary>
    /// LENGTH stays last so its value, 68, equals the number of tracks; new tracks go above it.
    /// </summary>
    LENGTH
};

public enum SoundType { FX, Music };

/// <summary>
/// l0 to l32 each equal their l-number, in blocks of three per kind except Hud, which has six (15
/// to 20); Over is 33, one past the last layer.
/// </summary>
public enum SpriteLayer
{
    l0_Craters,
    l1_Craters,
    l2_Craters,
    l3_Flares,
    l4_Flares,
    l5_Flares,
    l6_Smokes,
    l7_Smokes,
    l8_Smokes,
    l9_Fire,
    l10_Fire,
    l11_Fire,
    l12_GameText,
    l13_GameText,
    l14_GameText,
    l15_Hud,
    l16_Hud,
    l17_Hud,
    l18_Hud,
    l19_Hud,
    l20_Hud,
    l21_MenuBackgrounds,
    l22_MenuBackgrounds,
    l23_MenuBackgrounds,
    l24_MenuButtonsBackgrounds,
    l25_MenuButtonsBackgrounds,
    l26_MenuButtonsBackgrounds,
    l27_MenuIcons,
    l28_MenuIcons,
    l29_MenuIcons,
    l30_MenuText,
    l31_MenuText,
    l32_MenuText,
    Over
}

/// <summary>
/// MAX is 15, the count of materials before it.
/// </summary>
public enum SpriteMaterials
{
    Fx_Additive,
    Fx_Alphablend,
    GUI_Sprites1,
    GUI_Sprites2,
    Space_Alphablend,
    Planet1_Missions,
    Planet2_Missions,
    Planet3_Missions,
    Planet4_Missions,
    Menu_Background,
    Menu_Skills,
    Menu_Credits_Background,
    Menu_Credits_Frame,
    ImageScreen,
    BunnySprite,
    MAX
};

/// <summary>
/// Идентификаторы продуктов в Itunes connect.
/// </summary>
public enum StoreProducts
{
    // PurchaseCategory_Donate
    Donate0, Donate1, Donate2,
    // PurchaseCategory_Missions
    AllPlanets, RedPlanet, BrownPlanet, BlackPlanet,
    // PurchaseCategory_ExtraContent
    GateRestoration
}

/// <summary>
/// Road, Plato and Water are 0, 1 and 2, the same values as road, plato and water in
/// XmlTagsMoveSpeed.
/// </summary>
public enum TerrainType
{
    Road,
    Plato,
    Water,
    Rock,
    Spawn,
    Shore,
    CanyonBottom,
    CanyonShore,
    Bridge
}

public enum TextMessage
{
    Mail,
    Theme,
    Message,
    FacebookText
}

/// <summary>
/// Tier1 is 0, so each value is the tier number minus one; these differ from the ContainerFlags
/// TIER bits, 64, 128 and 256.
/// </summary>
public enum TierType {
	Tier1 = 0,
	Tier2 = 1,
	Tier3 = 2
};

public enum TilePriority
{
    None,
    High,
    Critical
}

/// <summary>
/// Each value equals the count in its name, from None = 0 to Three = 3.
/// </summary>
public enum TileComboStatus
{
    None = 0,
    One = 1,
    Two = 2,
    Three = 3
}

/// <summary>
/// Matches any method that takes one Transform and returns void.
/// </summary>
public delegate void TransformEventHandler(Transform t);

public enum TutorialEvents { FirstEnemyUnitAppear, FirstTechBox, FirstPromoteEnabled, FirstUpgradeEnabled, FirstEnemyUnitAttack, ShowHelpScreen };

public enum UnitBehave
{
    Idle, MoveStart, Move, RotateStart, Rotate
}

/// <summary>
/// Типы юнитов в игре
/// </summary>
public enum UnitType
{
    /// <summary>
    /// Eight unit kinds, 0 to 7, with MAX at 8 as their count; this order differs from
    /// XmlTagsUnitType.
    /// </summary>
    Trike, Buggy, Ifv, Transporter, Tank, RocketLauncher, Amphibian, Digger,
    MAX
}

public enum VerticalAlign
{
    Top, Center, Bottom
}

/// <summary>
/// The signature of the Death event in iHP.
/// </summary>
public delegate void VoidEventHandler();

public enum WaveState
{
    Start,
    InProgress,
    Finished,
    CountDownToNextWave
}

/// <summary>
/// Names are lower case, so ToString gives that exact text and a case-sensitive Enum.Parse accepts
/// only it.
/// </summary>
public enum XmlMissionTarget
{
    survive,
    mine,
    destroy,
    build
}

/// <summary>
/// road, plato and water are 0, 1 and 2, matching TerrainType Road, Plato and Water.
/// </summary>
public enum XmlTagsMoveSpeed
{
    road,
    plato,
    water
}

/// <summary>
/// Fourteen members, level = 0 through effect_list = 13.
/// </summary>
public enum XmlTagsShooterParameter
{
    level,
    min,
    max,
    condition,
    time,
    cooldown,
    speed,
    radius,
    debuff,
    cost_promote,
    cost_upgrade,
    cost,
    tech_upgrade,
    effect_list
}

/// <summary>
/// Spellings mix cases, such as BMP and destructableParts, so a case-sensitive Parse needs them
/// exactly; NO_TYPE is 28, after the 28 real tags.
/// </summary>
public enum XmlTagsUnitType
{
    rlauncher,
    grad,
    topol,
    diz,
    dizplus,
    panic,
    spark,
    minigun,
    mortar,
    trike,
    buggy,
    BMP,
    transport,
    tank,
    kate,
    hover,
    radar,
    coordinator,
    amplifier,
    gate,
    bridge,
    destroyable,
    unknown,
    digger,
    crystal,
    destructableParts,
    roadDestructableParts,
    mainDestroyable,
    NO_TYPE
}
