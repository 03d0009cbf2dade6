/*
 * Holds global settings read across the game: build and debug switches, and a 1024 × 768 reference
 * resolution with helpers that rescale the real screen to it. It also keeps numeric text ids,
 * gameplay counts, UI colours, service identifiers and lookup tables from enums to ids and from
 * planets to mission scenes. Nearly every member is static readonly and set by an initializer,
 * while the size helpers recompute from Screen on each read. The two free-content lists are plain
 * static fields that other code can change. Two helpers at the end pick a colour by enum and
 * rescale a hierarchy.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

    /// <summary>
    /// One mission of a planet: its scene name, its title and description text ids, and its 1-based
    /// position.
    /// </summary>
    public struct PlanetMissionParam
    {
        public string SceneName { get; set; }
        public int DescStringId { get; set; }
        public int TitleStringId { get; set; }
        public int Index { get; set; }
    }

    public class Const
    {
        /// <summary>
        /// Payment option chosen for Android builds.
        /// </summary>
        public static readonly AndroidPaymentOptions AndroidPaymentOptions = AndroidPaymentOptions.GooglePlay;
        /// <summary>
        /// Debug switches are static readonly booleans, so changing one means editing its
        /// initializer; what each one enables is decided by the code that reads it.
        /// </summary>
        public static readonly bool DebugIPhoneVersion = true;
        public static readonly bool DebugLiteVersion = true;
        public static readonly bool DebugPaidVersion = true;
        public static readonly bool DebugPurchased = false;
        public static readonly bool DebugMaxWave = false;
        public static readonly bool DebugUnlimitedStars = false;
        public static readonly bool DownloadXmlSettings = false;
        public static readonly bool DebugDisableSound = false;
		public static readonly bool DebugDisableSaveOnApplicationFocusLost = false;
        /// <summary>
        /// Reference resolution that the normalising helpers below scale the real screen to; 1024 ×
        /// 768 is 4:3.
        /// </summary>
        public static readonly float ScreenWidth = 1024;
        public static readonly float ScreenHeight = 768;
        public static readonly float iPhoneNormalizedWidth = 1152;
        public static readonly float DefaultIPhoneScale = 0.77f;

        /// <summary>
        /// Real screen width rescaled to a 768-high reference: a 1136 × 640 screen gives 1136 × 768
        /// / 640 = 1363.2.
        /// </summary>
        public static float ScreenWidthNormalized
        {
            get
            {
                return Screen.width*ScreenHeight/Screen.height;
            }
        }

        /// <summary>
        /// Reference width minus the normalised width: 1024 − 1363.2 = −339.2 for that screen, zero
        /// on 4:3 and negative on anything wider.
        /// </summary>
        public static float ScreenZeroWidthNormalized
        {
            get
            {
                return ScreenWidth - ScreenWidthNormalized;
            }
        }

        public static readonly Vector2 ScreenSize = new Vector2(ScreenWidth, ScreenHeight);

		public static Vector2 ScreenSizeNormalized
		{
            get { return new Vector2(ScreenWidthNormalized, ScreenHeight); }
		}
		
		/// <summary>
		/// Half the extra normalised width over the platform's base width, which is the margin on
		/// each side. For a 1136 × 640 screen on iPhone this is (1363.2 − 1152) / 2 = 105.6; a 1024
		/// × 768 screen elsewhere gives 0.
		/// </summary>
		public static float ScreenWidthDelta
		{
			get 
			{
				return (ScreenWidthNormalized - (Main.IsIphoneVersion?iPhoneNormalizedWidth:ScreenWidth))/2f;
			}
		}
		
		/// <summary>
		/// The same margin measured against the 1024 base, whatever the platform.
		/// </summary>
		public static float ScreenWidthDeltaIPad
		{
			get 
			{
				return (ScreenWidthNormalized - ScreenWidth)/2f;
			}
		}

        /// <summary>
        /// Reciprocals of the reference size, so callers can multiply instead of divide.
        /// </summary>
        public static readonly Vector2 ScreenSizeInversed = new Vector2(1 / ScreenWidth, 1 / ScreenHeight);

        public static readonly float InitialMenuBuildTurretDelay = 60;
        public static readonly float AdditionalMenuBuildTurretDelay = 3;
        public static readonly int StringIdMissionPattern = 352;
        public static readonly int StringIdCurrentPlanetUnlock = 355;
        public static readonly int StringIdNextPlanetUnlock = 356;
        public static readonly int StringIdPlay = 19;
        public static readonly int StringIdSelect = 359;
        public static readonly int StringIdX2 = 361;
        public static readonly int StringIdX1 = 362;
        public static readonly int StringIdSelectPlanet = 363;
        public static readonly int StringIdSelectMission = 364;
        public static readonly int StringIdPromote = 365;
        public static readonly int StringIdExp = 366;
        public static readonly int StringIdPts = 367;
        public static readonly int StringIdUnknownDifficulty = 2403;
        public static readonly int StringIdMissionHint = 3000;
        public static readonly int StringIdGameHint = 3100;
        public static readonly int StringIdMissionTargetTemplate = 794;
        public static readonly int StringIdUnlimitedWaves = 793;
        public static readonly int StringIdWaveInfo = 799;
        public static readonly int StringIdEnemyFactoryInfo = 790;
        public static readonly int StringIdMoneyCollectedInfo = 789;
        public static readonly int StringIdFeedLoserPartial = 791;
        public static readonly int StringIdFeedLoserFull = 792;
        public static readonly int StringIdSkillsHelp = 4000;
        public static readonly int HammersPurchaseCount = 3;
        public static readonly int SkillpointsPurchaseCount = 3;
        public static readonly int SkillpointsPerMission = 3;
        public static readonly int InitialRestoreGateCounter = 2;
        public static readonly int PurchaseRestoreGateCount = 3;
        public static readonly int LifesThresholdBeforePause = 5;
        public static readonly Color yellow = new Color(1f, 0.78039217f, 0.10980392f, 1f);
        public static readonly Color red = new Color(0.91764706f, 0.3019608f, 0f, 1f);
        public static readonly Color blue = new Color(0.2901961f, 0.6117647f, 0.67058825f, 1f);
        public static readonly Color green = new Color(0.47843137f, 0.7529412f, 0f, 1f);
        public static readonly Color meadow = new Color(0.98039216f, 0.8627451f, 0.3529412f, 1f);
        public static readonly int PersistCapacity = 950;
        /// <summary>
        /// Key prefixes ending in an underscore, ready for a suffix to be appended.
        /// </summary>
        public static readonly string DonateKey = "Donated_";
        public static readonly string RestorationKey = "RestorationShow_";
        public static readonly BuildType Build = BuildType.IPad;
        public static readonly float WAVEMAP_RECALC_PERIOD = 1f;
        public static readonly float MAX_FLOAT = 999999;

        public static readonly float GarbageCollectorInterval = 3f;

        public static readonly float HalfCell = 0.5f;

        /// <summary>
        /// MissionQuantity equals the six missions listed for each of the first three planets in
        /// PlanetMissionDict. freeMissions equals the three green maps in freeMisssionsNames.
        /// </summary>
        public static readonly int MissionQuantity = 6;
        public static readonly int freeMissions = 3;

        /// <summary>
        /// Maps each listed achievement to its string identifier; all 21 share one prefix. Some
        /// identifiers do not repeat the enum name, such as BMPKilled and KateKilled, so take them
        /// from here rather than building them. Indexing with a type that has no entry throws
        /// KeyNotFoundException.
        /// </summary>
        public static readonly Dictionary<AchievementType, string> IOSAchievements = new Dictionary<AchievementType, string>
            {
                {AchievementType.GreenPlanetCompleted, "grp.GreenPlanetCompleted"},
                {AchievementType.RedPlanetCompleted, "grp.RedPlanetCompleted"},
                {AchievementType.BrownPlanetCompleted, "grp.BrownPlanetCompleted"},
                {AchievementType.GreenPlanetCompletedGold, "grp.GreenPlanetCompletedGold"},
                {AchievementType.RedPlanetCompletedGold, "grp.RedPlanetCompletedGold"},
                {AchievementType.BrownPlanetCompletedGold, "grp.BrownPlanetCompletedGold"},
                {AchievementType.BlackPlanetFailed, "grp.BlackPlanetFailed"},
                {AchievementType.BlackPlanetCompletedGold, "grp.BlackPlanetCompletedGold"},
                {AchievementType.MaxBaseRadarSkill, "grp.MaxBaseRadarSkill"},
                {AchievementType.MaxSkillBranch, "grp.MaxTurretSkillBranch"},
                {AchievementType.TrikeKilled, "grp.TrikesKilled"},
                {AchievementType.BuggyKilled, "grp.BuggiesKilled"},
                {AchievementType.BMPKilled, "grp.IFVsKilled"},
                {AchievementType.TransporterKilled, "grp.TransportersKilled"},
                {AchievementType.TankKilled, "grp.TanksKilled"},
                {AchievementType.HoverKilled, "grp.AmphibiansKilled"},
                {AchievementType.KateKilled, "grp.ArtilleryKilled"},
                {AchievementType.MaxRankKilled, "grp.MaxRankedTankKilled"},
                {AchievementType.AllTowers, "grp.AllTowers"},
                {AchievementType.MissionMoney, "grp.MissionMoney"},
                {AchievementType.MissionTime, "grp.MissionTime"}
            };

        /// <summary>
        /// The same scheme for the five leaderboards, one identifier per LeaderBoardType listed.
        /// </summary>
        public static readonly Dictionary<LeaderBoardType, string> IOSLeaderboards = new Dictionary
            <LeaderBoardType, string>
            {
                {LeaderBoardType.black, "grp.black"},
                {LeaderBoardType.brown, "grp.brown"},
                {LeaderBoardType.green, "grp.green"},
                {LeaderBoardType.red, "grp.red"},
                {LeaderBoardType.total, "grp.total"}
            };

        /// <summary>
        /// Scene names counted as free: the menu plus the first three green maps. Unlike most
        /// members, this list is a mutable static field.
        /// </summary>
        public static List<string> freeMisssionsNames = new List<string>()
        {
            "MainMenu",
            "Map01Green",
            "Map02Green",
            "Map03Green"
        };

        /// <summary>
        /// Planets counted as free; only the green one is listed, and this is also a mutable static
        /// field.
        /// </summary>
        public static List<PlanetType> freePlanets = new List<PlanetType>()
        {
            PlanetType.Planet1Green
        };

        public static readonly string ScreenshotName = "screenshot.png";

		public static readonly string
			MoVendAppId = "YOUR_MOVEND_APP_ID",
            MoVendApiKey = "YOUR_MOVEND_API_KEY",
			GooglePlayPublicKey = 
				"YOUR_GOOGLE_PLAY_PUBLIC_KEY";
		
		public static readonly string MainDownloadLink = "http://bit.ly/tMqPqx";
        public static readonly string ScreenshotDownloadLink = "http://bit.ly/shCzfk";
        public static readonly string GameLogoUrl = "http://www.gamestudio.example/images/game/iconfb.png";
        public static readonly string LansarixUrl = "http://www.gamestudio.example";
        public static readonly int skillCost = 1;
        /// <summary>
        /// The listed skill block indices are 5 and 6. readonly fixes only the list reference, so
        /// items can still be added or removed.
        /// </summary>
        public static readonly List<int> skippedSkillBlockIndices = new List<int>() {5, 6};
        public static readonly string TwitterConsumerKey = "YOUR_TWITTER_CONSUMER_KEY";
        public static readonly string TwitterConsumerSecret = "YOUR_TWITTER_CONSUMER_SECRET";
        public static readonly string TwiLansarixPageLink = "https://twitter.com/examplestudio";

        public static readonly string TwiLansarixReadPageLink = "https://twitter.com/intent/follow?screen_name=examplestudio";
        public static readonly string FbLansarixPageLink = "http://www.facebook.com/ExampleStudio";
        public static readonly string FacebookLansarixPageId = "YOUR_FACEBOOK_PAGE_ID";
        /// <summary>
        /// Built once by string.Format, which puts FacebookAppId into the {0} slot. Reading it
        /// during static initialisation works because FacebookAppId is a property returning a
        /// literal, not a field that could still be unset.
        /// </summary>
        public static readonly string FacebookLogin = string.Format("http://m.facebook.com/login.php?app_id={0}&sdk=ios&cancel=fbYOUR_FACEBOOK_APP_ID%3A%2F%2Fauthorize%2F%3Ferror_reason%3Duser_denied%26error%3Daccess_denied%26error_description%3DThe%2Buser%2Bdenied%2Byour%2Brequest.&fbconnect=1&next=https%3A%2F%2Fwww.facebook.com%2Fdialog%2Fpermissions.request%3F_path%3Dpermissions.request%26app_id%3DYOUR_FACEBOOK_APP_ID%26redirect_uri%3DfbYOUR_FACEBOOK_APP_ID%253A%252F%252Fauthorize%26sdk%3Dios%26display%3Dtouch%26type%3Duser_agent%26fbconnect%3D1%26perms%3Dpublish_stream%26sso%3Diphone-safari%26from_login%3D1&rcount=1&_rdr", FacebookAppId);

        /// <summary>
        /// These identifiers are properties returning literals, so every read yields the same
        /// string and their order of initialisation never matters.
        /// </summary>
        public static string FlurryId
        {
            get { return "YOUR_FLURRY_ID"; }
        }

        public static string FacebookAppId
        {
            get { return "YOUR_FACEBOOK_APP_ID"; }
        }

        public static string FacebookAppSecret
        {
            get { return "YOUR_FACEBOOK_APP_SECRET"; }
        }

        public static readonly string PlayHavenAppToken = "YOUR_PLAYHAVEN_APP_TOKEN";
        public static readonly string PlayHavenSecret = "YOUR_PLAYHAVEN_SECRET";

		
		/// <summary>
		/// Android gets a bare package identifier rather than a web address; every other platform
		/// gets the web review page.
		/// </summary>
		public static string LinkToReview	
		{
			get
			{
				switch( Application.platform )
				{
				    case RuntimePlatform.Android:
				        return "com.examplestudio.towergame";
				    default:
				        return "https://userpub.itunes.apple.com/WebObjects/MZUserPublishing.woa/wa/addUserReview?id=YOUR_APPSTORE_ID&type=ExampleStudio";
				}
			}
		

		}
		

		
        /// <summary>
        /// Matches the first name in freeMisssionsNames.
        /// </summary>
        public static readonly string menuSceneName = "MainMenu";
        /// <summary>
        /// Maps each of the four mission target kinds to a numeric id.
        /// </summary>
        public static readonly Dictionary<XmlMissionTarget, int> MissionTargetsDictionary = new Dictionary<XmlMissionTarget, int>()
        {
            {XmlMissionTarget.survive, 795},
            {XmlMissionTarget.mine, 796},
            {XmlMissionTarget.destroy, 797},
            {XmlMissionTarget.build, 798}
        };

        /// <summary>
        /// Offset per victory trigger type, read through NextWaveOffsets; AllUnitsKilled and
        /// TowerPlaceBuilding both map to 0.
        /// </summary>
        private static readonly Dictionary<VictoryTrigger.VictoryTriggerTypes, int> _nextWaveOffsets = new Dictionary
            <VictoryTrigger.VictoryTriggerTypes, int>()
            {
                {VictoryTrigger.VictoryTriggerTypes.AllUnitsKilled, 0},
                {VictoryTrigger.VictoryTriggerTypes.EarnedMoney, 182},
                {VictoryTrigger.VictoryTriggerTypes.EnemyBuildingsDestroyed, 104},
                {VictoryTrigger.VictoryTriggerTypes.TowerPlaceBuilding, 0}
            };

        /// <summary>
        /// Typed as IDictionary, so callers see the interface rather than the concrete Dictionary.
        /// </summary>
        public static IDictionary<VictoryTrigger.VictoryTriggerTypes, int> NextWaveOffsets
        {
            get { return _nextWaveOffsets; }
        }

        /// <summary>
        /// Missions per planet in play order. The green, red and brown arrays hold six entries each
        /// and the black one holds four, so a planet's count comes from its array Length, not
        /// MissionQuantity.
        /// </summary>
        public static readonly Dictionary<PlanetType, PlanetMissionParam[]> PlanetMissionDict = new Dictionary<PlanetType, PlanetMissionParam[]>()
        {
            {
                PlanetType.Planet1Green,
                new[]
                {
                    new PlanetMissionParam
                    {
                        // SceneName is MapNN followed by the planet colour, and Index equals NN,
                        // counting from 1.
                        SceneName = "Map01Green",
                        TitleStringId = 195,
                        DescStringId = 196,
                        Index = 1
                    },
                    new PlanetMissionParam
                    {
                        SceneName = "Map02Green",
                        TitleStringId = 197,
                        DescStringId = 198,
                        Index = 2
                    },
                    new PlanetMissionParam
                    {
                        SceneName = "Map03Green",
                        TitleStringId = 199,
                        DescStringId = 200,
                        Index = 3
                    },
                    new PlanetMissionParam
                    {
                        SceneName = "Map04Green",
                        TitleStringId = 201,
                        DescStringId = 202,
                        Index = 4
                    },
                    new PlanetMissionParam
                    {
                        SceneName = "Map05Green",
                        TitleStringId = 203,
                        DescStringId = 204,
                        Index = 5
                    },
                    new PlanetMissionParam
                    {
                        SceneName = "Map06Green",
                        TitleStringId = 205,
                        DescStringId = 206,
                        Index = 6
                    },
                }
            },
            {
                PlanetType.Planet2Red,
                new[]
                {
                    new PlanetMissionParam
                    {
                        SceneName = "Map01Red",
                        TitleStringId = 207,
                        DescStringId = 208,
                        Index = 1
                    },
                    new PlanetMissionParam
                    {
                        SceneName = "Map02Red",
                        TitleStringId = 209,
                        DescStringId = 210,
                        Index = 2
                    },
                    new PlanetMissionParam
                    {
                        SceneName = "Map03Red",
                        TitleStringId = 211,
                        DescStringId = 212,
                        Index = 3
                    },
                    new PlanetMissionParam
                    {
                        SceneName = "Map04Red",
                        TitleStringId = 213,
                        DescStringId = 214,
                        Index = 4
                    },
                    new PlanetMissionParam
                    {
                        SceneName = "Map05Red",
                        TitleStringId = 215,
                        DescStringId = 216,
                        Index = 5
                    },
                    new PlanetMissionParam
                    {
                        SceneName = "Map06Red",
                        TitleStringId = 217,
                        DescStringId = 218,
                        Index = 6
                    },
                }
            },
            {
                PlanetType.Planet3Brown,
                new[]
                {
                    new PlanetMissionParam
                    {
                        SceneName = "Map01Brown",
                        TitleStringId = 219,
                        DescStringId = 220,
                        Index = 1
                    },
                    new PlanetMissionParam
                    {
                        SceneName = "Map02Brown",
                        TitleStringId = 221,
                        DescStringId = 222,
                        Index = 2
                    },
                    new PlanetMissionParam
                    {
                        SceneName = "Map03Brown",
                        TitleStringId = 223,
                        DescStringId = 224,
                        Index = 3
                    },
                    new PlanetMissionParam
                    {
                        SceneName = "Map04Brown",
                        TitleStringId = 225,
                        DescStringId = 226,
                        Index = 4
                    },
                    new PlanetMissionParam
                    {
                        SceneName = "Map05Brown",
                        TitleStringId = 227,
                        DescStringId = 228,
                        Index = 5
                    },
                    new PlanetMissionParam
                    {
                        SceneName = "Map06Brown",
                        TitleStringId = 229,
                        DescStringId = 230,
                        Index = 6
                    },
                }
            },
            {
                PlanetType.Planet4Black,
                new[]
                {
                    new PlanetMissionParam
                    {
                        // All four black-planet missions share the same title and description ids.
                        SceneName = "Map01Black",
                        TitleStringId = 231,
                        DescStringId = 232,
                        Index = 1
                    },
                    new PlanetMissionParam
                    {
                        SceneName = "Map02Black",
                        TitleStringId = 231,
                        DescStringId = 232,
                        Index = 2
                    },
                    new PlanetMissionParam
                    {
                        SceneName = "Map03Black",
                        TitleStringId = 231,
                        DescStringId = 232,
                        Index = 3
                    },
                    new PlanetMissionParam
                    {
                        SceneName = "Map04Black",
                        TitleStringId = 231,
                        DescStringId = 232,
                        Index = 4
                    }
                }
            }
        };

        /// <summary>
        /// Returns the matching colour defined above; any CustomColor value without a case yields
        /// white.
        /// </summary>
        public static Color SelectCustomColor(CustomColor color)
        {
            switch (color)
            {
                case CustomColor.Red:
                    return red;
                case CustomColor.Blue:
                    return blue;
                case CustomColor.Yellow:
                    return yellow;
                case CustomColor.Green:
                    return green;
                case CustomColor.Meadow:
                    return meadow;
                default:
                    return Color.white;
            }
        }

        /// <summary>
        /// Sets a uniform scale on target and its active descendants, skipping parent if it is
        /// among them; GetComponentsInChildren includes target itself. Scale 0.77 gives (0.77,
        /// 0.77, 0.77), which replaces any non-uniform scale.
        /// </summary>
        public static void ScaleChildren(float scale, Transform target, Transform parent)
        {
            foreach (var tr in target.GetComponentsInChildren<Transform>().Where(x => x != parent))
            {
                tr.localScale = Vector3.one * scale;
            }
        }
    }
