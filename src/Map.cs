/*
 * Builds the game map from a tile-map XML document at scene start and keeps it as static state
 * that other code reads through static properties. Start caches child containers and materials,
 * then LoadMap reads the XML from a resource or downloads it. DisembowelMap parses it, marks the
 * map loaded and, for a continued game, restores saved state. parseMap decodes the landscape,
 * gameobjects and waves layers from base64 into per-tile terrain, spawned pooled objects and a
 * wave prefab grid, and copies map properties into static settings. SaveMap, hooked to the save
 * event, writes per-tile unit and doodad state under keys built from tile coordinates, and
 * RestoreMap reads the same keys back, so both must keep one key scheme.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System.Xml;

/// <summary>
/// Holds its live instance in Instance, but most data sits in static fields, so a second Map in a
/// scene would overwrite the first one's statics in its own Start.
/// </summary>
public sealed class Map : MonoBehaviour {
    public GameObject[] tilePrefabs;
    public GameObject GridCellPrefab;
    public GameObject FilledGridCellPrefab;
    public Material DefaultMaterial;
    public Material MaterialTileAvailable;
    public Material MaterialTileUnavailable;
    public GameObject[] DestructableParts;
    public GameObject[] PreloadedObjects;
    /// <summary>
    /// Counts paired by index with PreloadedObjects; PreloadObjects refuses to run when the two
    /// arrays differ in length.
    /// </summary>
    public int[] PreloadedObjectsQuantity;
    public static GameObject gate;
    public static Map Instance;
    /// <summary>
    /// Static copies of the inspector materials and grid prefab, filled in Start, so static members
    /// such as RefreshSelectionMode can reach them; they stay null until Start has run.
    /// </summary>
    private static Material _defaultMaterial;
    private static Material _materialTileAvailable;
    private static Material _materialTileUnavailable;
    private static GameObject _gridCellPrefab;
    public Texture[] TerrainTextures;
    /// <summary>
    /// Child transforms found by name in Start; a missing child leaves the matching property null.
    /// </summary>
    private static Transform _ammoObjects;
    private static Transform _doodadObjects;
    private static Transform _landscapeObjects;
    private static Transform _fxObjects;
    private static Transform _objectObjects;
    private static Transform _unitsObjects;
    private static Transform _turretObjects;
    private static Transform _waterObjects;
    private static Transform _pathNodeObjects;
    /// <summary>
    /// Tile grid indexed [x, z] with x in 0..Width-1 and z in 0..Length-1; replaced only when
    /// parseMap reads positive dimensions.
    /// </summary>
    private static TileCollection _tiles;
    private static int _mLength;
    private static int _mWidth;
    private static Cell _rallyPointCell;
    /// <summary>
    /// Static flag set once the map has been parsed, before saved state is restored; the instance
    /// Loaded flag is set only after restoration.
    /// </summary>
    private static bool _loaded;
    private static bool _selected;
    private static Tile _currentBuildTile;
    private static Container _filledGridCell;
    public bool Loaded;
    public bool Loading;

    /// <summary>
    /// Kit level read from the destructablePartsLevel map property; it stays 1 when the property is
    /// missing or not an integer.
    /// </summary>
    private static int _destructablePartsLevel = 1;

    public static Material TheDefaultMaterial
    {
        get { return _defaultMaterial; }
    }

    /// <summary>
    /// Setting the same value again does nothing, so tile materials are only reassigned on an
    /// actual change.
    /// </summary>
    public static bool SelectionMode {
        get { return _selected; }
        set {
            if (_selected == value) return;
            _selected = value;
            RefreshSelectionMode();
        }
    }

    public static Transform TransformAmmo {
        get { return _ammoObjects; }
    }

    public static Transform TransformDoodads {
        get { return _doodadObjects; }
    }

    public static Transform TransformLandscape {
        get { return _landscapeObjects; }
    }

    public static Transform TransformFX {
        get { return _fxObjects; }
    }

    public static Transform TransformObjects {
        get { return _objectObjects; }
    }

    public static Transform TransformUnits {
        get { return _unitsObjects; }
    }

    public static Transform TransformTurrets {
        get { return _turretObjects; }
    }

    public static Transform TransformWater {
        get { return _waterObjects; }
    }
    public static Transform TransformPathNodes {
        get { return _pathNodeObjects; }
    }

    public static Cell RallyCell {
        get { return _rallyPointCell; }   
        set { _rallyPointCell = value;}
    }

    public static int Width {
        get { return _mWidth; }
    }

    public static int Length {
        get { return _mLength; }
    }

    public static bool isLoaded {
        get { return _loaded; }
    }

    /// <summary>
    /// Коллекция тайлов карты.
    /// </summary>
    public static TileCollection Tiles {
        get { return _tiles; }
    }

    public static int DestructablePartsKit {
        get { return _destructablePartsLevel; }
    }

	// Use this for initialization

	void Start() {
        // Start resets the flags and registers the instance, then fills the static transforms,
        // materials and pathing before LoadMap, because parsing and RestoreMap read those statics.
        Loaded = false;
        Loading = false;
        Instance = this;

        _loaded = false;

        RenderSettings.ambientLight = new Color(0.63f, 0.63f, 0.63f, 1);

        _ammoObjects = transform.Find("Ammo");
        _doodadObjects = transform.Find("Doodads");
        _landscapeObjects = transform.Find("Landscape");
        _fxObjects = transform.Find("FX");
        _objectObjects = transform.Find("Objects");
        _unitsObjects = transform.Find("Units");
        _turretObjects = transform.Find("Turrets");
        _waterObjects = transform.Find("Water");
        _pathNodeObjects = transform.Find("PathNodes");

        _mLength = 0;
        _mWidth = 0;
        _defaultMaterial = DefaultMaterial;
        _materialTileAvailable = MaterialTileAvailable;
        _materialTileUnavailable = MaterialTileUnavailable;
        // The terrain texture is picked by the first of four substrings found in the level name,
        // checked in order; a name with none of them leaves land null, which clears the main
        // texture of all three materials. The materials are shared assets, so every renderer using
        // them changes.
        Texture land = null;
        if(Application.loadedLevelName.Contains("Green"))
        {
            land = TerrainTextures[0];
        }
        else if(Application.loadedLevelName.Contains("Red"))
        {
            land = TerrainTextures[1];
        }
        else if(Application.loadedLevelName.Contains("Brown"))
        {
            land = TerrainTextures[2];
        }
        else if(Application.loadedLevelName.Contains("Black"))
        {
            land = TerrainTextures[3];
        }
        _defaultMaterial.mainTexture = land;
        _materialTileAvailable.mainTexture = land;
        _materialTileUnavailable.mainTexture = land;
        _gridCellPrefab = GridCellPrefab;
        // A pooled filled-grid-cell container is taken once and woken at a far-off position, so it
        // exists in the scene but sits outside the visible map.
        _filledGridCell = ObjectPool.Get(FilledGridCellPrefab);
        _filledGridCell.WakeUp(transform, new Vector3(100500, 100500, 0));
        // Pathing is initialised before the map loads, and LateUpdate recalculates its wave maps
        // every frame from then on.
        Pathing.init();

        // SaveMap runs on every onBeforeSave event and itself returns early unless the game state
        // is Game.
        EventManager.onBeforeSave += SaveMap;
        LoadMap();
    }

    /// <summary>
    /// Загрузить карту.
    /// </summary>
    public void LoadMap() {
        // Loading keeps a second call from starting another parse while one is in progress.
        if (Loading) return;
        Loaded = false;
        Loading = true;
        if (!Const.DownloadXmlSettings) {
            // In the lightweight build the text asset is looked up under a Lite/ folder with the
            // same name, so a level named Map1 loads Lite/Map1.
            var path = Main.IsLightweightVersion ? "Lite/" + Application.loadedLevelName : Application.loadedLevelName;
            var asset = Resources.Load(path) as TextAsset;
            DisembowelMap(asset.text);
        } else {
            // The download path parses asynchronously, so Loaded becomes true only after the
            // coroutine has finished.
            StartCoroutine(DownloadXmlMap());
        }
  }

    private System.Collections.IEnumerator DownloadXmlMap()
    {
        using (var www = new WWW(String.Format("http://maps.example/TotalDefense/DownloadResource?filename={0}", Application.loadedLevelName)))
        {
            // The yield waits until the request completes; an error or an empty body throws, which
            // ends the coroutine without parsing or setting Loaded.
            yield return www;

            if (www.error != null) {
                throw new FuckingException();
            }
            var resultstr = www.text;
            if (!String.IsNullOrEmpty(resultstr)) {
                DisembowelMap(resultstr);
            }
            else {
                throw new FuckingException();
            }
        }
    }

    private void DisembowelMap(string content) {
        parseMap(content);
        // Order matters: parsing creates tiles and objects, then the water animation starts, the
        // static loaded flag is set, saved state is applied over the freshly spawned objects, and
        // the instance Loaded flag comes last so observers see a fully restored map.
        _waterObjects.gameObject.animation.Play();
        _loaded = true;

        // Saved state is applied only when a save file exists and the game is a continuation; a
        // new game keeps the map exactly as parsed.
        if (Persist.FileExists && !GamePlay.IsNewGame) {
            RestoreMap();
        }

        Loaded = true;
    }

    private void LateUpdate() {
        debugDrawTileOccupation();
        // Runs after every Update call of the frame, recalculating the pathing wave maps each
        // frame.
        Pathing.recalculateWaveMaps();
    }

    public static void InvalidateRadarPower() {
        // The null check skips the call when nothing has subscribed, since invoking a null
        // delegate throws.
        if (EventManager.InvalidateRadarPower != null)
            EventManager.InvalidateRadarPower();
    }

    public static void SetTileSelection(Tile tile) {

    }

    public static void RemoveTileSelection() {

    }

    public static void RefreshSelectionMode() {
        // Subscribers are told first, then every tile gets a material: in selection mode buildable
        // tiles use the available material and the rest the unavailable one; outside it all tiles
        // go back to the default material.
        if (EventManager.onMapSelectionRefresh != null)
            EventManager.onMapSelectionRefresh(_selected);
        for (var x = 0; x < Width; x++) {
            for (var z = 0; z < Length; z++) {
                var t = Tiles[x, z];
                var mat = _selected ?
                             (t.Buildable ? _materialTileAvailable : _materialTileUnavailable)
                            : _defaultMaterial;
                t.ObjMaterial = mat;
            }
		}
        // The map frame takes the opposite pairing: the unavailable material while selection is
        // on, the available material while it is off.
        Main.MapFrame.GetComponentInChildren<Renderer>().material = _selected ? _materialTileUnavailable : _materialTileAvailable;
	}

    /// <summary>
    /// Landscape frame numbers (layer value minus one) that defineTerrainType maps to CanyonShore;
    /// the three arrays below map to CanyonBottom, Plato and Road in the same way.
    /// </summary>
    int[] canyonBorderFrames = new int[] { 259, 260, 261, 262, 263, 274, 275, 276, 290, 291, 294, 300, 312, 330, 348, 366, 319, 337, 355, 373, 385, 386, 387, 388, 389, 390, 362, 380, 398, 416, 435, 453, 454, 455, 456, 457, 458, 440, 423, 405};

    int[] canyonFrames = new int[] { 418, 419, 420, 421, 436, 437, 438, 439};

    int[] platoFrames = new int[] { 5, 6, 7, 8, 9, 10, 23, 24, 25, 26, 27, 28, 45, 46, 47, 48, 49, 60, 61, 67, 86, 105, 112, 113, 123, 141, 148, 159, 166, 184, 192, 202, 210, 211, 212, 213, 214, 215, 221, 227, 233, 239, 240, 241, 242, 243, 245, 251, 269, 287, 305};

    int[] roadFrames = new int[] { 80, 81, 82, 83, 84, 102, 103, 104, 114, 117, 120, 121, 122, 131, 135, 138, 139, 140, 149, 153, 156, 157, 158, 167, 174, 185, 204, 209, 222, 223, 224, 225, 226 };

    /// <summary>
    /// Prefab table indexed by the shifted values of the gameobjects and waves layers and searched
    /// by prefab name in RestoreMap, so its order must match the values stored in map files.
    /// </summary>
    public List<GameObject> objectAndDoodadPrefabs = new List<GameObject>();

    private void parseMap(string text) {
        var document = new XmlDocument();
        // With no resolver the parser does not fetch external DTDs or entities that the document
        // refers to.
        document.XmlResolver = null;
        document.LoadXml(text);
        var node = document.DocumentElement;
        // Загружаем размеры карты:
        var n = node.SelectSingleNode("//map/@width");
        // The width and height attributes must exist and be integers; otherwise the null node or
        // int.Parse throws and loading stops.
        _mWidth = int.Parse(n.InnerText);
        n = node.SelectSingleNode("//map/@height");
        _mLength = int.Parse(n.InnerText);
        // With a zero or negative dimension no new grid is made and the previous collection, if
        // any, is kept.
        if (Width > 0 && Length > 0)
            _tiles = new TileCollection(Width, Length);

        // Разбираем карточку:
        n = node.SelectSingleNode("//map/layer[@name=\"landscape\"]/data");
        // Rows are stored top first: the first value goes to x 0 at z Length-1. With Width 3 and
        // Length 2, values 0 to 2 fill z 1 and values 3 to 5 fill z 0.
        var landLayerTiles = DecodeBase64ToInt(n.InnerText);
        var Cx = 0;
        var Cz = Length - 1;
        // Пошла распаковечка...
        foreach (var frame in from e in landLayerTiles
                           select e - 1) {
            // Each stored value is reduced by one, so a 0 becomes -1 and leaves the tile
            // untouched, while a 1 selects tilePrefabs[0].
            if (frame >= 0) {
                _tiles[Cx, Cz].TerrType = defineTerrainType(frame);
                // A frame beyond tilePrefabs or with a null slot gets no landscape prefab, and the
                // tile is forced to Rock, overriding the type just chosen.
                if (frame < tilePrefabs.Length && tilePrefabs[frame] != null) {
                    _tiles[Cx, Cz].LandscapePrefab = tilePrefabs[frame];
                } else {
                    _tiles[Cx, Cz].TerrType = TerrainType.Rock;
                }
            }
            Cx++;
            if (Cx >= Width) {
                Cx = 0;
                Cz--;
                // DecodeBase64ToInt returns exactly Width*Length values, so this clamp only
                // triggers after the last row and keeps Cz a valid index.
                if (Cz < 0) {
                    Cz = 0;
                }
            }
        }

        var bridgeLevel = 1;

        n = node.SelectSingleNode("//map/properties/property[@name=\"bridgeLevel\"]");
        // int.TryParse writes 0 when it fails, so each property read resets its value to the
        // default afterwards; a missing node or value attribute gives the same default.
        if (n == null || n.Attributes["value"] == null || !int.TryParse(n.Attributes["value"].Value, out bridgeLevel))
            bridgeLevel = 1;

        var destructableLevel = 1;

        n = node.SelectSingleNode("//map/properties/property[@name=\"destroyableLevel\"]");
        if (n == null || n.Attributes["value"] == null || !int.TryParse(n.Attributes["value"].Value, out destructableLevel))
            destructableLevel = 1;

        _destructablePartsLevel = 1;

        n = node.SelectSingleNode("//map/properties/property[@name=\"destructablePartsLevel\"]");
        if (n == null || n.Attributes["value"] == null || !int.TryParse(n.Attributes["value"].Value, out _destructablePartsLevel))
            _destructablePartsLevel = 1;

        var crystalLevel = 1;

        n = node.SelectSingleNode("//map/properties/property[@name=\"crystalLevel\"]");
        if (n == null || n.Attributes["value"] == null || !int.TryParse(n.Attributes["value"].Value, out crystalLevel))
            crystalLevel = 1;

        var towerLevel = 1;

        n = node.SelectSingleNode("//map/properties/property[@name=\"mainDestroyable\"]");
        if (n == null || n.Attributes["value"] == null || !int.TryParse(n.Attributes["value"].Value, out towerLevel))
            towerLevel = 1;

        n = node.SelectSingleNode("//map/properties/property[@name=\"buildTaskIndex\"]");
        // BuildPlace.KitIndex falls back to -1, not 1, when buildTaskIndex is missing or
        // unparsable.
        if (n == null || n.Attributes["value"] == null || !int.TryParse(n.Attributes["value"].Value, out BuildPlace.KitIndex))
            BuildPlace.KitIndex = -1;

        // Раскладка static объектов
        n = node.SelectSingleNode("//map/layer[@name=\"gameobjects\"]/data");
        landLayerTiles = DecodeBase64ToInt(n.InnerText);
        Cx = 0;
        Cz = Length - 1;
        for (var i = 0; i < landLayerTiles.Length; i++) {
            // Layer values are shifted down by 505, and values still at or past the end of the
            // prefab table by a further 504. With a 300-entry table, 510 gives index 5, and 1200
            // gives 695 and then 191. A 0 gives a negative index and spawns nothing.
            var prefabIndex = landLayerTiles[i] - 505;

            GameObject pref = null;
            try {
                if (prefabIndex >= objectAndDoodadPrefabs.Count) {
                    prefabIndex -= 504;
                }
                if (prefabIndex >= 0) {
                    pref = objectAndDoodadPrefabs[prefabIndex];
                }
			} catch {
                // An index still out of range after shifting makes the list indexer throw; the
                // exception is caught and the cell treated as empty.
                pref = null;
            }

            if (pref != null) {
                var spawnedObj = ObjectPool.Get(pref);
                // The switch uses the shifted index, so its cases are positions in
                // objectAndDoodadPrefabs: 51 gets a horizontal rally point, 193 and 284 a
                // horizontal spawner, and 106 is turned 90 degrees about Y and given the map's
                // bridge kit.
                switch (prefabIndex) {
                    case 51:
                        spawnedObj.myGameObject.GetComponent<RallyPoint>().Orient = Orientation.horizontal;
                        break;
                    case 193:
                    case 284:
                        spawnedObj.myGameObject.GetComponent<UnitSpawner>().Orient = Orientation.horizontal;
                        break;
                    case 106:
                        spawnedObj.myTransform.eulerAngles += new Vector3(0, 90, 0);
                        var bridgeHp = spawnedObj.HP as Bridge;
                        
                        if (bridgeHp != null)
                            bridgeHp.setKit(bridgeLevel);
                        break;
                }

                // Crystals and destroyable objects get the kit level read from the map properties
                // before the object is woken.
                var crystalComponent = spawnedObj.HP as Crystal;

                if (spawnedObj.HP is Crystal)
                    crystalComponent.setKit(crystalLevel);

                var destroyableObject = spawnedObj.HP as DestroyableObjectHp;
                if (spawnedObj.HP is DestroyableObjectHp)
                    destroyableObject.setKit(destructableLevel);

                // Each object wakes at the centre of its tile, found with the same top-row-first
                // order as the landscape layer.
                spawnedObj.WakeUp(_tiles[Cx, Cz].Center);
            }
            Cx++;
            if (Cx >= Width) {
                Cx = 0;
                Cz--;
                if (Cz < 0) {
                    Cz = 0;
                }
            }
        }

        // Wave prefabs go into a grid indexed [row, column] with Length rows and Width columns;
        // unlike the other layers the rows fill from index 0 upward, in the order the data lists
        // them.
        var waves = new GameObject[Length, Width];
        // Раскладка волн
        n = node.SelectSingleNode("//map/layer[@name=\"waves\"]/data");
        landLayerTiles = DecodeBase64ToInt(n.InnerText);
        Cx = 0;
        Cz = 0;
        foreach (var t in landLayerTiles) {
            var currentTileKit = t - 505;
            if (currentTileKit >= 0) {
                if (currentTileKit >= objectAndDoodadPrefabs.Count) {
                    currentTileKit -= 504;
                }
                // Values still out of range after shifting, or cells outside the grid, are
                // skipped, and cells without a valid prefab stay null.
                if (currentTileKit >= 0 && currentTileKit < objectAndDoodadPrefabs.Count &&
                    Cz < waves.GetLength(0) && Cx < waves.GetLength(1)) {
                    var pref = objectAndDoodadPrefabs[currentTileKit];
                    if (pref != null)
                        waves[Cz, Cx] = pref;
                }
            }
            Cx++;
            if (Cx >= Width) {
                Cx = 0;
                Cz++;
                if (Cz > Length - 1) {
                    Cz = 0;
                }
            }
        }

        // The finished grid goes to UnitsWave before the wave-related properties below are read.
        UnitsWave.UnitPrefabs = waves;

        var unitLevel = 1;

        n = node.SelectSingleNode("//map/properties/property[@name=\"initUnitLevel\"]");
        if (n == null || n.Attributes["value"] == null || !int.TryParse(n.Attributes["value"].Value, out unitLevel))
            unitLevel = 1;
        UnitsWave.initUnitLevel = unitLevel;

        n = node.SelectSingleNode("//map/properties/property[@name=\"stepUnitLevel\"]");

        // stepUnitLevel is parsed as a float and falls back to 1.
        if (n == null || n.Attributes["value"] == null || !Single.TryParse(n.Attributes["value"].Value, out UnitsWave.stepUnitLevel))
            UnitsWave.stepUnitLevel = 1;

        n = node.SelectSingleNode("//map/properties/property[@name=\"victoryTriggerMoney\"]");
        float modifier;
        // The money victory trigger is added only for a value above 0, while the built-towers
        // trigger accepts 0 and is floored, so 2.7 becomes 2.
        if (n != null && n.Attributes["value"] != null && Single.TryParse(n.Attributes["value"].Value, out modifier) && modifier > 0) {
            GamePlay.VictoryTrigger.Add(VictoryTrigger.VictoryTriggerTypes.EarnedMoney, modifier);
        }

        n = node.SelectSingleNode("//map/properties/property[@name=\"victoryTriggerBuiltTowers\"]");
        if (n != null && n.Attributes["value"] != null && Single.TryParse(n.Attributes["value"].Value, out modifier) && modifier >= 0) {
            GamePlay.VictoryTrigger.Add(VictoryTrigger.VictoryTriggerTypes.TowerPlaceBuilding, Mathf.Floor(modifier));
        }

        n = node.SelectSingleNode("//map/properties/property[@name=\"extendedWavesCount\"]");
        if (n != null && n.Attributes["value"] != null && Single.TryParse(n.Attributes["value"].Value, out modifier)) {
            // The value is parsed as a float and cast, which truncates toward zero: 3.9 becomes 3.
            UnitsWave.extendUnitPrefabs((int)modifier);
        }

        n = node.SelectSingleNode("//map/properties/property[@name=\"wavesInterval\"]");
        if (n == null || n.Attributes["value"] == null || !Single.TryParse(n.Attributes["value"].Value, out UnitsWave.WavesInterval))
        {
            // Without a usable wavesInterval property the interval defaults to 20.
            UnitsWave.WavesInterval = 20;
        }
        // onMapLoadFinished fires at the end of parsing, before DisembowelMap starts the water
        // animation and restores saved state.
        if (EventManager.onMapLoadFinished != null)
            EventManager.onMapLoadFinished();
    }

    private int[] DecodeBase64ToInt(string layerContent) {
        // The output always has Width*Length entries: extra data is ignored, short data leaves
        // trailing zeros, and a final group of fewer than four bytes is dropped.
        var result = new int[_mWidth * _mLength];
        var bytes = Convert.FromBase64String(layerContent);

        var cur = 0;
        for (var i = 0; i <= bytes.Length - 4 && cur < result.Length; i = i + 4) {
            // Each group of four bytes is read as a little-endian integer, so bytes 05 02 00 00
            // give 5 + 2*256 = 517. Invalid base64 makes Convert.FromBase64String throw.
            result[cur] = (bytes[i + 3] << 24) |
                          (bytes[i + 2] << 16) |
                          (bytes[i + 1] << 8) |
                          (bytes[i + 0] << 0);
            cur = cur + 1;
        }

        return result;
    }

    private TerrainType defineTerrainType(int val) {
        // The arrays are checked in order and the first one holding the value decides the type; a
        // value in none of them is Rock.
        for (var i = 0; i < canyonBorderFrames.Length; i++) {
            if (canyonBorderFrames[i] == val) {
                return TerrainType.CanyonShore;
            }
        }

        for (var i = 0; i < canyonFrames.Length; i++) {
            if (canyonFrames[i] == val) {
                return TerrainType.CanyonBottom;
            }
        }

        for (var i = 0; i < platoFrames.Length; i++) {
            if (platoFrames[i] == val) {
                return TerrainType.Plato;
            }
        }

        for (var i = 0; i < roadFrames.Length; i++) {
            if (roadFrames[i] == val) {
                return TerrainType.Road;
            }
        }
        return TerrainType.Rock;
    }

    #region save/load Map
    public void RestoreMap() {
        // Restores the wave counter, then for each tile swaps the parsed unit for the saved one
        // and applies the saved doodad state, and finally respawns saved destructable parts.
        UnitsWave.CurrentWave = Persist.GetValue<int>(SavedParam.CurrentWave);
        for (var Cx = 0; Cx < Width; Cx++) {
            for (var Cz = 0; Cz < Length; Cz++) {
                // Обработаем первое: динамические юниты и их состояния:
                var partialPrefix = GetUnitNamePrefix(Cx, Cz);
                // Unit and doodad keys use separate prefixes for the same tile, so the two kinds
                // of saved data never collide.
                var doodadPartialPrefix = GetDoodadNamePrefix(Cx, Cz);
                var currentTile = Tiles[Cx, Cz];
                // Грохнем текущий объект:
                if (currentTile.Unit != null) {
                    // A tile whose unit has MainDestroyableHP or DestroyableObjectHp is skipped
                    // entirely by these continue statements, doodad state included.
                    if (currentTile.Unit.HP is MainDestroyableHP) { // В этом нет НАДОБНОСТИ... ни-ни... обойдемся
                        continue;
                    }
                    if (currentTile.Unit.HP is DestroyableObjectHp) {
                        continue;
                    }
                    // Bridges stay and only receive their saved hp, gates stay untouched, and any
                    // other parsed unit goes back to the pool and the tile is cleared before the
                    // saved unit is spawned.
                    if (currentTile.Unit.Prefab.name.Contains(PrefabNames.Bridge.ToString())) {
                        var bridge = currentTile.Unit.HP as Bridge;
                        bridge.SetHp(Persist.GetValue<float>(partialPrefix + SavedParam.BridgeHp));
                        // Мосты не будем удалять...
                    } else if (!currentTile.Unit.Prefab.name.Contains(PrefabNames.Gate.ToString())) {
                        // Ворота не будем удалять
                        currentTile.Unit.ReturnToPool();
                        currentTile.Unit = null;
                    }
                }
                // Теперь проставим новый объект:
                if (Persist.HasKey(partialPrefix + SavedParam.Name)) {
                    // Keys join the tile prefix and the enum name, so the Name entry of tile 3,7
                    // is map_unit_3_7_Name; SaveMap writes the same keys.
                    var unitPrefabName = Persist.GetValue<string>(partialPrefix + SavedParam.Name);
                    if (!string.IsNullOrEmpty(unitPrefabName)) {
                        // Prefabs are found by name in objectAndDoodadPrefabs; a saved name with
                        // no matching prefab leaves the tile empty.
                        var prefab = objectAndDoodadPrefabs.Find(o => o != null && o.name == unitPrefabName);
                        if (prefab != null) {
                            Container c = ObjectPool.Get(prefab);
                            if (c.Prefab.name == PrefabNames.Transporter.ToString()) {
                                var transporterGun = c.myTransform.FindChild(PrefabNames.Gun.ToString()).GetComponent<TransporterGunController>();
                                if (transporterGun != null) {
                                    var cargoGameObjectName = Persist.GetValue<string>(partialPrefix + SavedParam.CargoPrefabName);
                                    // A transporter saved without a cargo name goes back to the
                                    // pool unwoken and the code jumps past the unit restoration to
                                    // the doodad step.
                                    if (string.IsNullOrEmpty(cargoGameObjectName)) {
                                        c.ReturnToPool();
                                        goto doodads;
                                    }
                                    GameObject pref = objectAndDoodadPrefabs.Find(o => o != null && o.name == cargoGameObjectName);
                                    transporterGun.SetCargo(pref);
                                }
                            }
                            // The container is placed at the tile centre and then given its three
                            // saved rotation angles.
                            c.WakeUp(currentTile.Center);
                            c.myTransform.eulerAngles = new Vector3(
                                x: Persist.GetValue<float>(partialPrefix + SavedParam.RotateAngleX),
                                y: Persist.GetValue<float>(partialPrefix + SavedParam.RotateAngleY),
                                z: Persist.GetValue<float>(partialPrefix + SavedParam.RotateAngleZ));
                            // Turrets are counted in TowerCost again and get back their rank and
                            // experience.
                            if (Persist.GetValue<bool>(partialPrefix + SavedParam.IsTurret)) {
                                TowerCost.AddTurret(c.Shoot.UnitType);
                                c.Shoot.Rank = Persist.GetValue<int>(partialPrefix + SavedParam.Rank);
                                c.Shoot.Experience = Persist.GetValue<float>(partialPrefix + SavedParam.Experience);
                            }

                            // Unit rank, hp and armour come back only when HasHp was saved, and
                            // each part only when the matching component exists on the container.
                            if (Persist.GetValue<bool>(partialPrefix + SavedParam.HasHp)) {
                                if (c.Unit != null) {
                                    c.Unit.setRank(Persist.GetValue<int>(partialPrefix + SavedParam.UnitRank));
                                }
                                if (c.HP != null) {
                                    c.HP.Hp = Persist.GetValue<float>(partialPrefix + SavedParam.Hp);
                                    c.HP.Armor = Persist.GetValue<float>(partialPrefix + SavedParam.Armor);
                                }
                            }
                        }
                    }
                }
                // Вторая часть - декорации
                doodads:
                var doodadPrefix = doodadPartialPrefix + SavedParam.DisturbSuffix;
                // The key is written only for tiles with a doodad by default: true disturbs the
                // doodad, false removes it, and a missing key leaves it as parsed.
                if (currentTile.Doodad != null && Persist.HasKey(doodadPrefix)) {
                    var disturbed = Persist.GetValue<bool>(doodadPrefix);
                    if (disturbed) {
                        currentTile.disturbDoodad(true);
                    } else {
                        currentTile.RemoveDoodad();
                    }
                }
            }
        }
        // Destructable parts are matched by prefab name against DestructableParts and set to their
        // saved world pose and hit points, with the child rigidbody's local pose restored when one
        // exists.
        foreach (var item in Singleton<DestructablePartsSaveContainer>.Instance.PartsInformation) {
            var pref = DestructableParts.FirstOrDefault(part => part.name == item.PrefabName);
            if (pref != null) {
                var cont = ObjectPool.Get(pref);
                cont.WakeUp();
                cont.myTransform.position = item.Position;
                cont.myTransform.eulerAngles = item.Rotation;
                cont.HP.Hp = item.HitPoints;
                var rigidbody = cont.myGameObject.GetComponentInChildren<Rigidbody>(); // а вдруг
                if (rigidbody != null) {
                    rigidbody.transform.localPosition = item.LocalRigidbodyPosition;
                    rigidbody.transform.localEulerAngles = item.LocalRigidbodyRotation;
                }
            }
        }

    }

    private static string GetUnitNamePrefix(int x, int z) {
        // Tile 3,7 gives map_unit_3_7_, to which an enum name is appended.
        return String.Format("map_unit_{0}_{1}_", x, z);
    }

    private static string GetDoodadNamePrefix(int x, int z) {
        return String.Format("map_doodad_{0}_{1}_", x, z);
    }

    public static void SaveMap() {
        // Nothing is written outside the Game state.
        if (GamePlay.State != GameState.Game) return;
        Persist.SetValue(SavedParam.MapName.ToString(), Application.loadedLevelName);
        Persist.SetValue(SavedParam.CurrentWave.ToString(), UnitsWave.CurrentWave);
        // GateHp is written as 0 first and overwritten only if a gate is still found on some tile.
        Persist.SetValue(SavedParam.GateHp.ToString(), 0f); // a fallen gate; a standing one writes its hp below
        for (var Cx = 0; Cx < Width; Cx++) {
            for (var Cz = 0; Cz < Length; Cz++) {
                // Обработаем первое: динамические юниты и их состояния:
                var partialPrefix = GetUnitNamePrefix(Cx, Cz);
                var doodadPartialPrefix = GetDoodadNamePrefix(Cx, Cz);
                var currentTile = Tiles[Cx, Cz];
                // Сначала удалим свой юнит:
                var unitNamePrefix = partialPrefix + SavedParam.Name;
                // Deleting the name and turret flag first means a tile emptied since the last save
                // is not refilled, as RestoreMap spawns only when the name key exists.
                if (Persist.HasKey(unitNamePrefix)) {
                    Persist.DeleteKey(unitNamePrefix);
                    Persist.DeleteKey(partialPrefix + SavedParam.IsTurret);
                }
                if (currentTile.Unit != null) {
                    var unit = currentTile.Unit;
                    if (currentTile.Unit.myTransform == null) {
                        // Tiles left by any of these continue statements also skip their doodad
                        // state below.
                        continue;
                    }
                    if (currentTile.Unit.HP is MainDestroyableHP) { // в этом нет НАДОБНОСТИ... ни-ни.. обойдемся
                        continue;
                    }
                    if (currentTile.Unit.HP is DestroyableObjectHp) {
                        continue;
                    }
                    // The saved name comes from the game object's name through GetSourceName, and
                    // RestoreMap matches it against prefab names.
                    var currentUnitName = ContainerComponent.GetSourceName(currentTile.Unit.myTransform.gameObject.name);
                    if (currentUnitName == PrefabNames.Gate.ToString()) {
                        Persist.SetValue(SavedParam.GateHp.ToString(), unit.HP.Hp);
                        continue; // Ворота не будем удалять совсем, а просто поправим hp
                    }
                    // A bridge gets only its hp written and no name key, so RestoreMap keeps the
                    // parsed bridge and sets that hp.
                    if (currentUnitName == PrefabNames.Bridge.ToString()) {
                        Persist.SetValue(partialPrefix + SavedParam.BridgeHp, unit.HP.Hp);
                        continue; // Мосты не будем удалять...
                    }
                    if (currentUnitName == PrefabNames.Transporter.ToString()) {
                        var transporterGun = unit.myTransform.FindChild(PrefabNames.Gun.ToString()).GetComponent<TransporterGunController>();
                        if (transporterGun != null) {
                            Persist.SetValue(partialPrefix + SavedParam.CargoPrefabName, (transporterGun.GetCargoName()));
                        }
                    }
                    // имя юнита.
                    Persist.SetValue(unitNamePrefix, ContainerComponent.GetSourceName(currentTile.Unit.myTransform.gameObject.name));
                    // углы поворотов
                    Persist.SetValue(partialPrefix + SavedParam.RotateAngleX, currentTile.Unit.myTransform.eulerAngles.x);
                    Persist.SetValue(partialPrefix + SavedParam.RotateAngleY, currentTile.Unit.myTransform.eulerAngles.y);
                    Persist.SetValue(partialPrefix + SavedParam.RotateAngleZ, currentTile.Unit.myTransform.eulerAngles.z);
                    // Turret fields are written only for tower turrets; the IsTurret flag was
                    // deleted above, so a tile whose turret is gone no longer carries it.
                    if (unit.Shoot != null && unit.Shoot.isTowerTurret) {
                        Persist.SetValue(partialPrefix + SavedParam.Experience, unit.Shoot.Experience);
                        Persist.SetValue(partialPrefix + SavedParam.Rank, unit.Shoot.Rank);
                        Persist.SetValue(partialPrefix + SavedParam.IsTurret, true);
                    }
                    if (unit.HP != null) {
                        Persist.SetValue(partialPrefix + SavedParam.HasHp, true);
                        Persist.SetValue(partialPrefix + SavedParam.Hp, unit.HP.Hp);
                        Persist.SetValue(partialPrefix + SavedParam.Armor, unit.HP.Armor);
                    }
                    if (unit.Unit != null) {
                        Persist.SetValue(partialPrefix + SavedParam.UnitRank, unit.Unit.getRank());
                    }
                }
                // Теперь обработаем декорации:
                var doodadPrefix = doodadPartialPrefix + SavedParam.DisturbSuffix;
                // Only tiles with a doodad by default are recorded: false when the doodad is gone,
                // true when it is disturbed, and nothing when it is intact.
                if (currentTile.GotDoodadByDefault) {
                    if (currentTile.Doodad == null || !currentTile.IsDoodadExists()) {
                        Persist.SetValue(doodadPrefix, false);
                    } else if (currentTile.Doodad.Disturbed) {
                        Persist.SetValue(doodadPrefix, true);
                    }
                }
            }
        }
    }
    #endregion

    public void PreloadObjects() {
        // Each prefab in PreloadedObjects pairs with the count at the same index in
        // PreloadedObjectsQuantity, so unequal lengths abort the whole preload.
        if (PreloadedObjects.Length != PreloadedObjectsQuantity.Length) {
            Debug.LogError("Map.PreloadedObjects[] should match Map.PreloadedObjectsQuantity[] in size, aborting preload.");
            return;
        }
        for (int i = 0; i < PreloadedObjects.Length; i++) {
            GameObject obj = PreloadedObjects[i];
            int preloadedQuantity = PreloadedObjectsQuantity[i];
            // A count of 0 is treated as 1, so every listed prefab is preloaded at least once.
            if (preloadedQuantity == 0)
                preloadedQuantity = 1;
            Container[] containers = new Container[preloadedQuantity];
            // All containers of a batch are taken before any is returned, so the batch holds
            // preloadedQuantity containers at the same time before they all go back to the pool.
            for (int j = 0; j < preloadedQuantity; j++) {
                containers[j] = ObjectPool.Get(obj);
            }
            for (int j = 0; j < preloadedQuantity; j++) {
                if (containers[j] != null)
                    containers[j].ReturnToPool();
            }
        }

    }

    private void debugDrawTileOccupation() {
    }
}
