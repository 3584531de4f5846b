/*
 * Keeps one unit card cell info per entity for a pooled scroll view, indexed by entity ID, plus a
 * list ordered like the entity sequence last passed to RefreshList. RefreshList compares the
 * incoming entities with the current infos. It drops infos whose entity is gone, builds infos for
 * new entities through CreateInfo using the prefab for their type, and reuses the rest. The
 * dataWasReset and dataWasModified flags store the Unity frame of the last change, so they read
 * true only during that frame. Clear unbinds any bound infos and empties both containers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

using TheInfiniteBlack.Library.Entities;

public class UnitCardCellInfoCollection : IPooledScrollViewCellInifoCollection<UnitCardCellInfoBase>
{
    #region Member Variables

    public Transform prefAsteroidCard;
    public Transform prefCapturePointCard;
    public Transform prefCargoCard;
    public Transform prefDefensePlatformCard;
    public Transform prefFighterCard;
    public Transform prefGarrisonCard;
    public Transform prefIntradictorCard;
    public Transform prefMinesCard;
    public Transform prefNpcCard;
    public Transform prefPlanetCard;
    public Transform prefRepairDroneCard;
    public Transform prefShipCard;
    public Transform prefStarPortCard;

    int _dataResetFrame;
    int _dataModifiedFrame;

    /// <summary>
    /// Ordered view behind Count, values, first and last; only RefreshList and Clear change it, so
    /// Add and Remove alone leave it unchanged.
    /// </summary>
    readonly List<UnitCardCellInfoBase> _sortedCellInfos = new List<UnitCardCellInfoBase>(1000);
    /// <summary>
    /// Every info held, keyed by entityId; after RefreshList it has exactly the infos in the sorted
    /// list.
    /// </summary>
    readonly Dictionary<int, UnitCardCellInfoBase> _cellInfoLookup = new Dictionary<int, UnitCardCellInfoBase>();

    /// <summary>
    /// Scratch buffers reused by RefreshList to avoid new allocations; they are emptied again
    /// before it returns.
    /// </summary>
    readonly List<Entity> _newSortedEntities = new List<Entity>(1000);
    readonly Dictionary<int, Entity> _newSortedEntitiesLookup = new Dictionary<int, Entity>(1000);

    #endregion

    #region IPooledScrollViewCellInifoCollection Properties

    public int Count { get { return _sortedCellInfos.Count; } }
    public IEnumerable<UnitCardCellInfoBase> values { get { return _sortedCellInfos; } }

    public UnitCardCellInfoBase first { get { return _sortedCellInfos.FirstOrDefault(); } }
    public UnitCardCellInfoBase last { get { return _sortedCellInfos.LastOrDefault(); } }

    /// <summary>
    /// Setting true stamps the current frame and setting false does nothing. If set on frame 120,
    /// the getter is true on frame 120 and false from frame 121 on.
    /// </summary>
    public bool dataWasReset { get { return (_dataResetFrame == Time.frameCount); } private set { if (value) _dataResetFrame = Time.frameCount; } }
    public bool dataWasModified { get { return (_dataModifiedFrame == Time.frameCount); } private set { if (value) _dataModifiedFrame = Time.frameCount; } }

    #endregion

    #region IPooledScrollViewCellInifoCollection Delegates

    /// <summary>
    /// Walks the lookup rather than the sorted list, so infos added with Add but not yet ordered by
    /// RefreshList are refreshed too.
    /// </summary>
    public void UpdateInfoState()
    {
        foreach (var cellInfo in _cellInfoLookup.Values)
        {
            cellInfo.UpdateCellVisuals();
        }
    }

    /// <summary>
    /// A second info with an entityId already present is ignored and the first one is kept.
    /// </summary>
    public void Add(UnitCardCellInfoBase cellInfo)
    {
        if (_cellInfoLookup.ContainsKey(cellInfo.entityId))
            return;

        _cellInfoLookup.Add(cellInfo.entityId, cellInfo);

        dataWasModified = true;
    }

    public void Remove(UnitCardCellInfoBase cellInfo)
    {
        if (!_cellInfoLookup.ContainsKey(cellInfo.entityId))
            return;

        _cellInfoLookup.Remove(cellInfo.entityId);

        dataWasModified = true;
    }

    public void RefreshList(IEnumerable<Entity> entities)
    {
        _newSortedEntities.Clear();
        _newSortedEntitiesLookup.Clear();
        
        _newSortedEntities.AddRange(entities);
        for (var i = 0; i < _newSortedEntities.Count; i++)
        {
            // An entity ID that repeats in the input makes Dictionary.Add throw here, before any
            // existing info is removed or created.
            _newSortedEntitiesLookup.Add(_newSortedEntities[i].ID, _newSortedEntities[i]);
        }

        // Keep track of which entities were added and removed
        var newEntityIds = _newSortedEntitiesLookup.Keys.ToArray();
        // Both key sets are copied to arrays because Remove and Add change _cellInfoLookup inside
        // the loops below, and enumerating live Keys would throw.
        var currEntityIds = _cellInfoLookup.Keys.ToArray();

        // Store the cell infos and entities in seperate lists
        // We then assign the cell infos to the entities and add the entities to the infos
        // This way we can rapidly access infos with the entity lookup
        // and reduce the amount of linear searching occuring

        // Run the currents to determine which are outdated and remove them
        for (var i = 0; i < currEntityIds.Length; i++)
        {
            var currEntId = currEntityIds[i];

            if (!_newSortedEntitiesLookup.ContainsKey(currEntId))
            {
                Remove(_cellInfoLookup[currEntId]);
            }
        }

        // Combine the entity ids
        for (var i = 0; i < newEntityIds.Length; i++)
        {
            var newEntId = newEntityIds[i];

            // Skip already existing cellInfos
            if (_cellInfoLookup.ContainsKey(newEntId))
                continue;

            // The entity's Type picks the info subclass and prefab.
            var cellInfo = CreateInfo(_newSortedEntitiesLookup[newEntId]);

            Add(cellInfo);
        }

        // Rebuilt in incoming order. For example, with input IDs [7, 3] and an existing info for
        // 3, the info for 7 is created, the one for 3 is reused, and the list becomes [info7,
        // info3].
        _sortedCellInfos.Clear();
        for (var i = 0; i < _newSortedEntities.Count; i++)
        {
            _sortedCellInfos.Add(_cellInfoLookup[_newSortedEntities[i].ID]);
        }

        _newSortedEntities.Clear();
        _newSortedEntitiesLookup.Clear();

        dataWasModified = true;
    }

    public void Clear()
    {
        for (var i = 0; i < _cellInfoLookup.Count; i++)
        {
            var cellInfo = _cellInfoLookup.Values.ElementAt(i);

            // Only bound infos are unbound; unbound ones are simply dropped with the lookup.
            if (cellInfo.isBound)
            {
                cellInfo.Unbind();
            }
        }
        
        _sortedCellInfos.Clear();
        _cellInfoLookup.Clear();

        // Marked as a reset, not a modification, so a consumer can tell a full clear from an
        // incremental change.
        dataWasReset = true;
    }

    #endregion
    
    #region Functions

    /// <summary>
    /// Three cargo types share the cargo card, and CapturePoint uses the generic combat info with
    /// its own prefab. Any other type returns null.
    /// </summary>
    UnitCardCellInfoBase CreateInfo(Entity entity)
    {
        switch (entity.Type)
        {
            case EntityType.Asteroid:
                return new AsteroidUnitCardCellInfo(prefAsteroidCard, (Asteroid)entity);
            case EntityType.CargoEntity:
            case EntityType.CopperCargoCrate:
            case EntityType.GoldCargoCrate:
                return new CargoUnitCardCellInfo(prefCargoCard, (CargoEntity)entity);
            case EntityType.DefensePlatform:
                return new DefensePlatformUnitCardCellInfo(prefDefensePlatformCard, (DefensePlatform)entity);
            case EntityType.Fighter:
                return new FighterUnitCardCellInfo(prefFighterCard, (Fighter)entity);
            case EntityType.Garrison:
                return new GarrisonUnitCardCellInfo(prefGarrisonCard, (Garrison)entity);
            case EntityType.Intradictor:
                return new IntradictorUnitCardCellInfo(prefIntradictorCard, (Intradictor)entity);
            case EntityType.Mine:
                return new MinesUnitCardCellInfo(prefMinesCard, (Mines)entity);
            case EntityType.Npc:
                return new NpcUnitCardCellInfo(prefNpcCard, (Npc)entity);
            case EntityType.Planet:
                return new PlanetUnitCardCellInfo(prefPlanetCard, (Planet)entity);
            case EntityType.Repairdrone:
                return new RepairDroneUnitCardCellInfo(prefRepairDroneCard, (RepairDrone)entity);
            case EntityType.Ship:
                return new PlayerShipUnitCardCellInfo(prefShipCard, (Ship)entity);
            case EntityType.StarPort:
                return new StarPortUnitCardCellInfo(prefStarPortCard, (StarPort)entity);
            case EntityType.CapturePoint:
                return new CombatUnitCardCellInfo(prefCapturePointCard, (CombatEntity)entity);
            default:
                return null;
        }
    }

    #endregion
}
