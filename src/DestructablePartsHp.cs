/*
 * Gives physics-driven debris pieces hit points and a place on the map. A part falls freely until
 * its rigidbody has been fully still for half a second, then settles once. On settling it kills
 * any non-debris unit on its tile, removes the doodad, reads hit points and money value by
 * terrain, and registers itself on the tiles around it. Damage pays out to non-player owners and
 * returns the part to the pool at zero, and hibernation unregisters it from those tiles. Each save
 * event appends a record of its position, rotation and rigidbody pose.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using System.Globalization;

public class DestructablePartsHP : HP
{
    [SerializeField] private float _hitpointMultiplier = 1f;

    private float _moneyFactor;
    private float _moneyCollected = 0;

    private bool _readyToBePlaced = false;
    private float _placingTimer = 0f;

    private MeshFilter _meshFilter;
    private Rigidbody _rigidBody;

    private List<Tile> _myTiles;

    private bool _placed = false;
    private Cell _myCell;
    private Collider _collider;

    public override Transform DamageReceiver
	{
		get
		{
			// Returns a pooled dummy moved to the collider's bounds centre, so damage effects and
			// money popups appear at the middle of the collider.
			Transform dummyReceiver = ObjectPool.GetDummy();
            if (_collider != null)
            {
                dummyReceiver.position = _collider.bounds.center;
            }
			return dummyReceiver;
		}
	}

    #region unity

    public override void Init_DontCallMeManually()
    {
        NeverShowHPBar = true;

        base.Init_DontCallMeManually();

        InitialArmor = 0;

        Ablate = 0;

        parentContainer.FriendlyStatus = FriendlyStatuses.Player;

    }

    public override void WakeUp_DontCallMeManually()
    {
        _myCell = new Cell(transform.position);

        base.WakeUp_DontCallMeManually();

        EventManager.onBeforeSave += SavePartInformation;

        _readyToBePlaced = false;
        _placingTimer = 0f;

        parentContainer.SetFlag(ContainerFlags.DESTRUCTABLE_PART);

        _placed = false;

        _myTiles = new List<Tile>();

        _collider = gameObject.GetComponentInChildren<Collider>() ?? gameObject.GetComponent<Collider>();
        _rigidBody = gameObject.GetComponentInChildren<Rigidbody>();
        hp = InitialHp;
        armor = InitialArmor;
    }

    private void SetHitPoints(bool isRoad)
    {
        var mainProps = GameSettings.settings.parsed_building_list[XmlTagsUnitType.destructableParts].parsed_kit_list[Map.DestructablePartsKit];
        var roadProps = GameSettings.settings.parsed_building_list[XmlTagsUnitType.roadDestructableParts];

        // Road debris pays no money and uses the shared road hit points; elsewhere the planet's
        // debris kit supplies both.
        _moneyFactor = isRoad ? 0 : mainProps.cost;
        InitialHp = (isRoad ? roadProps.hp : mainProps.hp) * _hitpointMultiplier;
        hp = InitialHp;
    }

    private void SavePartInformation()
    {
        try
        {
            var chunkInformation = new DestructablePartInfo()
            {
                HitPoints = hp,
                Position = this.transform.position,
                Rotation = this.transform.eulerAngles,
                PrefabName = parentContainer.Prefab.name,
                LocalRigidbodyPosition = _rigidBody.transform.localPosition,
                LocalRigidbodyRotation = _rigidBody.transform.localEulerAngles
            };
            // Records are appended without removing older entries. An exception while building or
            // adding the record is swallowed, and the part is then not saved.
            Singleton<DestructablePartsSaveContainer>.Instance.PartsInformation.Add(chunkInformation);
        }
        catch
        {
           
        }
    }

    public override void Hibernate_DontCallMeManually()
    {
        RaiseDeathEvent();

        EventManager.onBeforeSave -= SavePartInformation;

        // Undoes every AddDestructableChunk done during placement.
        foreach (var tile in this._myTiles)
            tile.RemoveDestructableChunk(this);

        base.Hibernate_DontCallMeManually();
        Map.RefreshSelectionMode();
    }

    #endregion

    public override void receiveDamage(CastableEffectType Type, float damage)
    {
        SpawnHitEffect();

        float realDamage = Mathf.Min(damage, hp);
        // Money accrues from damage capped at the remaining hp, as a share of InitialHp. With cost
        // 5 and InitialHp 50, a 20-point hit adds 2 and pays $2, unless the part is player-owned.
        _moneyCollected += _moneyFactor * (realDamage / InitialHp);
        if (parentContainer.FriendlyStatus != FriendlyStatuses.Player)
        {
            if (_moneyCollected >= 1f)
            {
                int amount = (int)_moneyCollected;
                _moneyCollected -= amount;
                myGUI.HUD.ShowPopupStringMessage("$" + amount.ToString(CultureInfo.InvariantCulture), DamageReceiver.position, Const.yellow);
                GamePlay.DepositCash(amount);
            }
        }

        Hp -= damage;

        // Reaching zero returns the part to the pool, and its hibernation then unregisters it from
        // its tiles.
        if (Hp <= 0)
        {
            ReturnToPool();
        }
    }

    #region update methods

    private void Update()
    {
        if (HitEffectPrefab != null)
        {
            HitEffectTimer += Time.deltaTime;
        }

        if (_placed)
            return;

        if (!_readyToBePlaced)
        {
            // Velocity must be exactly zero; any movement resets the half-second timer.
            if (_rigidBody.velocity.sqrMagnitude == 0f)
            {
                _placingTimer += Time.deltaTime;
                if (_placingTimer >= 0.5f)
                    _readyToBePlaced = true;
            }
            else
            {
                _placingTimer = 0;
            }

        }

        if (_readyToBePlaced)
        {
            _placed = true;

            // Placement runs once, on the tile under the collider's centre.
            Tile currentTile = Map.Tiles[_collider.bounds.center];
            if (currentTile.Unit != null)
            {
                // A non-debris unit under the settled part takes damage equal to its Hp; other
                // debris is spared.
                if (currentTile.Unit.HP != null && !currentTile.Unit.HasFlag(ContainerFlags.DESTRUCTABLE_PART))
                    currentTile.Unit.HP.receiveDamage(CastableEffectType.EnergyHPDamage, currentTile.Unit.HP.Hp);
            }

            if (currentTile.Doodad != null)
                currentTile.Doodad.ReturnToPool();

            _myCell = currentTile.myCell;
            bool isRoad = currentTile.TerrType == TerrainType.Road;
            // Road parts become player-owned and cover a 3 by 3 block of road tiles. Elsewhere
            // they stay neutral and cover only their own tile.
            int offsetRange = isRoad ? 1 : 0;
            parentContainer.FriendlyStatus = isRoad ? FriendlyStatuses.Player : FriendlyStatuses.Neutral;

            SetHitPoints(isRoad);
            
            for (int xx = -offsetRange; xx <= offsetRange; xx++)
            {
                for (int zz = -offsetRange; zz <= offsetRange; zz++)
                {
                    var currentCatchingTile = Map.Tiles[_myCell.x + xx, _myCell.z + zz];
                    // Tiles in row or column 0 are skipped, and so are tiles of the other terrain
                    // kind, so road debris claims only road tiles.
                    if (currentCatchingTile.myCell.x == 0 || currentCatchingTile.myCell.z == 0)
                        continue;
                    if (isRoad != (currentCatchingTile.TerrType == TerrainType.Road))
                        continue;

                    currentCatchingTile.AddDestructableChunk(this);
                    _myTiles.Add(currentCatchingTile);
                }
            }
        }
    }
    #endregion


    #region gizmos

    void OnDrawGizmos()
    {
        // Magenta marks road debris and cyan marks other debris; each registered tile gets a
        // 2-unit vertical line.
        Gizmos.color = Map.Tiles[_myCell].TerrType == TerrainType.Road ? Color.magenta : Color.cyan;
        if (_myTiles != null)
        {
            foreach (var tile in _myTiles)
            {
                Gizmos.DrawLine(tile.Center, tile.Center + Vector3.up * 2f);
            }
        }
    }
    #endregion
}
