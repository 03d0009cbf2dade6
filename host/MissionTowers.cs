// The towers of a mission scene: every tower type and tier with its gun, ammo, range marker and
// signs; the ammo and effect prefabs; the build, tower and upgrade menus; the digger that builds a
// tower.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static partial class Scenes
{
	/// <summary>Stands in for the animation event at the end of a clip: when the clip stops playing it sends Message.</summary>
	public sealed class ClipEndEvent : MonoBehaviour
	{
		public string Clip, Message;
		private bool wasPlaying;

		void Update()
		{
			AnimationState state = GetComponent<Animation>()[Clip];
			bool playing = state != null && state.enabled;
			if (wasPlaying && !playing) SendMessage(Message);
			wasPlaying = playing;
		}
	}

	/// <summary>An effect: a sprite that fades in and out, then goes back to the pool.</summary>
	private static GameObject Fx(string name)
	{
		return Prefab.Asset(name, g => Prefab.Add<FadeoutSpriteController>(g, "FramePixelSize", new Vector2(32, 32), "FadeinSpeed", 10f, "FadeoutSpeed", 2f));
	}

	private static GameObject Ammo<T>(string name, params object[] fields) where T : iAmmo
	{
		return Prefab.Asset(name, g =>
		{
			Prefab.Add<T>(g, fields);
			Prefab.Child(g, "RocketBody").AddComponent<MeshRenderer>();
			Prefab.Child(g, "Dummy");
		});
	}

	/// <summary>A tower: root with its controller, head and gun with barrels; the gun's fields follow.</summary>
	private static GameObject Tower<TGun, TTower>(XmlTagsUnitType type, int barrels, GameObject[] upgrades, params object[] gunFields)
		where TGun : TowerGunController where TTower : TowerController
	{
		return Prefab.Asset("Tower_" + type, g =>
		{
			Prefab.Add<Container>(g, "Flags", ContainerFlags.OBJECT_TURRET, "FriendlyStatus", FriendlyStatuses.Player);
			g.AddComponent<TTower>();
			Prefab.Add<ObjectColorSelector>(g, "SelectionMaterial", new Material(Shader.Find("VertexLit")));
			g.AddComponent<MapGridConnector>();
			Prefab.Add<TurretUpgrader>(g, "firstUpgradePrefab", upgrades == null ? null : upgrades[0], "secondUpgradePrefab", upgrades == null ? null : upgrades[1]);
			Prefab.Child(g, "Head").AddComponent<MeshRenderer>();
			var gun = Prefab.Child(g, "Gun");
			Prefab.Set(Prefab.Add<TGun>(gun, "UnitType", type), gunFields);
			for (int i = 0; i < barrels; i++) Prefab.Child(gun, "BulletSpawn" + i).transform.localPosition = new Vector3(0, 0.5f, 0.3f);
		});
	}

	/// <summary>A button of the tower menu at its offset from the tower, with its texts and images.</summary>
	private static T TowerButton<T>(string name, Vector2 offset, GameObject[] images, GameObject background) where T : MenuTowerButton
	{
		return Prefab.Asset(name, g =>
		{
			g.transform.localPosition = offset;
			Prefab.Add<T>(g, "imagePrefabs", images, "Background", background, "BackgroundSize", new Vector3(64, 64, 0));
			foreach (string text in new[] { "Text", "TextMoney", "TextTech" }) Prefab.Add<TextBox>(Prefab.Child(g, text), "StringID", -1);
		}).GetComponent<T>();
	}

	/// <summary>The towers, added to the map's object prefabs; returns the build and tower menus.</summary>
	private static GameObject[] TowerMenus(List<GameObject> slots)
	{
		GameObject build = null, tower = null;
		Engine.Assets(() =>
		{
			var explosion = Fx("Explosion");
			var flash = Fx("Flash");
			var smoke = Fx("Smoke");
			var kinetic = Ammo<KineticT2RoundAmmo>("KineticRound", "explosionPrefab", explosion, "flashPrefab", flash);
			var minigun = Ammo<MiniGunRoundAmmo>("MiniGunRound", "explosionPrefab", explosion, "flashPrefab", flash);
			var howitzer = Ammo<HowitzerRoundAmmo>("HowitzerRound", "explosionPrefab", explosion, "flashPrefab", flash, "gunSmokePrefab", smoke, "gunFirePrefab", flash);
			var rocketSmall = Ammo<RocketSmallAmmo>("RocketSmall", "explosionPrefab", explosion, "smokePrefab", smoke);
			var rocketMedium = Ammo<RocketMediumAmmo>("RocketMedium", "explosionPrefab", explosion, "smokePrefab", smoke);
			var rocketBig = Ammo<RocketBigAmmo>("RocketBig", "explosionPrefab", explosion, "smokePrefab", smoke, "jetFirePrefab", flash, "rocketSpeed", 10f);
			var lightning = Ammo<LightningAmmo>("Lightning");
			var chain = Ammo<ChainLightningAmmo>("ChainLightning");

			var marker = Prefab.Asset("RangeMarker", g => g.AddComponent<MeshRenderer>());
			var chevron = Prefab.Asset("Chevron", g => Prefab.Add<ImageObjectAnimated>(g, "Material", SpriteMaterials.GUI_Sprites1, "UvCoordinates", new Rect(0, 0, 16, 16)));
			var sign = Image("UpgradeSign", 24, 24);
			var noSign = Image("UpgradeSignUnavailable", 24, 24);
			var power = Image("NoPowerSign", 24, 24);
			object[] Gun(GameObject ammo) => new object[] { "ammoPrefab", ammo, "rangeMarkerPrefab", marker, "chevronPrefab", chevron, "upgradeSignPrefab", sign,
				"unavailableUpgradeSignPrefab", noSign, "PowerIndicatorPrefab", power };
			var link = Prefab.Asset("RadarLink", g => g.AddComponent<MeshRenderer>());
			GameObject Radar(XmlTagsUnitType type, GameObject[] up)
			{
				var radar = Tower<RadarGunController, RadarTowerController>(type, 0, up, Gun(null));
				Prefab.Set(radar.GetComponent<RadarTowerController>(), "linkPrefab", link);
				return radar;
			}

			var spark = Tower<TowerGunController, TowerController>(XmlTagsUnitType.spark, 1, new[] {
				Tower<TowerGunController, TowerController>(XmlTagsUnitType.minigun, 2, null, Gun(minigun)),
				Tower<TowerGunController, TowerController>(XmlTagsUnitType.mortar, 1, null, Gun(howitzer)) }, Gun(kinetic));
			var rockets = Tower<TowerGunController, TowerController>(XmlTagsUnitType.rlauncher, 2, new[] {
				Tower<TowerContinuousGunController, TowerController>(XmlTagsUnitType.grad, 6, null, Gun(rocketMedium)),
				Tower<TowerGunController, TowerController>(XmlTagsUnitType.topol, 1, null, Gun(rocketBig)) }, Gun(rocketSmall));
			var diz = Tower<TowerGunController, TowerController>(XmlTagsUnitType.diz, 1, new[] {
				Tower<TowerGunController, TowerController>(XmlTagsUnitType.dizplus, 1, null, Gun(chain)),
				Tower<TowerGunController, TowerController>(XmlTagsUnitType.panic, 1, null, Gun(lightning)) }, Gun(lightning));
			var radarTower = Radar(XmlTagsUnitType.radar, new[] { Radar(XmlTagsUnitType.coordinator, null), Radar(XmlTagsUnitType.amplifier, null) });
			// A continued mission finds the saved towers in the map's object list by name.
			foreach (TurretUpgrader up in new[] { spark, rockets, diz, radarTower }.Select(t => t.GetComponent<TurretUpgrader>()))
				slots.AddRange(new[] { up.gameObject, up.firstUpgradePrefab, up.secondUpgradePrefab });

			// The digger's clip ends in the event that lets it put the tower up.
			var digger = Prefab.Asset("Digger", g =>
			{
				g.AddComponent<Animation>().AddClip(new AnimationClip { name = "DiggerAppear", length = 1f }, "DiggerAppear");
				g.AddComponent<DiggerController>();
				Prefab.Add<ClipEndEvent>(g, "Clip", "DiggerAppear", "Message", "setAnimationFinished");
				Prefab.Child(g, "Dust");
			});
			Prefab.Set(digger.GetComponent<DiggerController>(), "chunkPrefab", smoke, "dustPrefab", smoke);

			// The build menu: four tower items, then Ok and Cancel of the approve step.
			var items = new[] { spark, rockets, diz, radarTower }.Select(t => Button<BuildMenuButtonItem>("Build_" + t.name.Substring(6), -1, "TurretToSpawn", t, "ButtonSize", new Vector2(96, 64)))
				.Concat(new[] { Button<ButtonApproveBuildTurret>("ButtonBuildOk", 27, "ButtonSize", new Vector2(80, 48)),
					Button<ButtonApproveBuildTurret>("ButtonBuildCancel", 58, "Cancel", true, "ButtonSize", new Vector2(80, 48)) }).ToArray();
			build = Menu<MenuBuildTurret>("MenuBuildTurret", "animateAppear", false, "buttonsPrefabs", items, "diggerPrefab", digger,
				"InitialPosition", new Vector3(512, -100, 0), "FinalOnscreenPosition", new Vector3(512, 40, 0),
				"_buttonPositions", new List<Vector2> { new Vector2(-240, 0), new Vector2(-120, 0), new Vector2(0, 0), new Vector2(120, 0) });
			Prefab.Add<RangeMarker>(build, "RangeMarkerPrefab", marker);

			// The tower menu: promote below, sell above, the two upgrades beside, Ok and Cancel for a sale.
			var images = Enumerable.Repeat(Image("TowerImage", 64, 64), (int)XmlTagsUnitType.NO_TYPE + 1).ToArray();
			var back = Image("TowerButtonBack", 64, 64);
			var info = Prefab.Asset("MenuTowerInfo", g =>
			{
				var texts = new[] { "Description", "Money", "Tech" }.Select(n => Prefab.Add<TextBox>(Prefab.Child(g, n), "StringID", -1)).ToArray();
				Prefab.Add<MenuTowerInfo>(g, "imageContainer", g.transform, "imagePrefabs", images, "textDescription", texts[0], "textMoney", texts[1], "textTech", texts[2],
					"IPadPosition", new Vector2(150, 600));
			});
			var infoPart = info.GetComponent<MenuTowerInfo>();
			tower = Menu<MenuTower>("MenuTower", "animateAppear", false,
				"promoteButtonPrefab", TowerButton<MenuTowerButtonEx>("TowerPromote", new Vector2(0, -80), images, back),
				"sellButtonPrefab", TowerButton<MenuTowerButton>("TowerSell", new Vector2(0, 80), images, back),
				"upgrade1ButtonPrefab", TowerButton<MenuTowerButton>("TowerUpgrade1", new Vector2(-80, 0), images, back),
				"upgrade2ButtonPrefab", TowerButton<MenuTowerButton>("TowerUpgrade2", new Vector2(80, 0), images, back),
				"okButtonPrefab", TowerButton<MenuTowerButton>("TowerSellOk", new Vector2(-60, 80), images, back),
				"cancelButtonPrefab", TowerButton<MenuTowerButton>("TowerSellCancel", new Vector2(60, 80), images, back),
				"promoteInfoPrefab", infoPart, "upgradeInfoPrefab", infoPart, "sellInfoPrefab", infoPart, "towerInfoPrefab", infoPart);
		});
		return new[] { build, tower };
	}
}
