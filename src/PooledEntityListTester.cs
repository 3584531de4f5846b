/*
 * Inspector test harness for a PooledEntityListManager. Context-menu commands flip the manager's
 * four list flags, open the settings dialog, or create random mock entities and add them to the
 * mock proxy's local entities. Update copies each list's item count and active flag back into this
 * component's public fields every frame, so the effect of a command shows in the inspector. The
 * entity commands dereference MockTibProxy.MockInstance, so it must exist.
 */
using System.Collections.Generic;
using TheInfiniteBlack.Unity.UI;
using UnityEngine;

using TheInfiniteBlack.Unity;
using TheInfiniteBlack.Unity.SettingsUI;

public class PooledEntityListTester : MonoBehaviour
{
    public PooledEntityListManager listManager;

    /// <summary>
    /// Mirrors of the data counts of listA to listD, refreshed in Update. A list whose data is null
    /// leaves its count at the last value seen.
    /// </summary>
    public int countA;
    public int countB;
    public int countC;
    public int countD;

    /// <summary>
    /// Mirrors of the manager's flags. Editing them in the inspector does nothing because Update
    /// overwrites them every frame; use the toggle commands.
    /// </summary>
    public bool isActiveListA;
    public bool isActiveListB;
    public bool isActiveListC;
    public bool isActiveListD;

    [ContextMenu("Toggle List A")]
    public void ToggleListA()
    {
        listManager.isActiveListA = !listManager.isActiveListA;
    }

    [ContextMenu("Toggle List B")]
    public void ToggleListB()
    {
        listManager.isActiveListB = !listManager.isActiveListB;
    }

    [ContextMenu("Toggle List C")]
    public void ToggleListC()
    {
        listManager.isActiveListC = !listManager.isActiveListC;
    }

    [ContextMenu("Toggle List D")]
    public void ToggleListD()
    {
        listManager.isActiveListD = !listManager.isActiveListD;
    }

    [ContextMenu("Open Settings Window")]
    public void OpenSettings()
    {
        var settingsWindow = DialogManager.GetDialog<SettingsWindow>();
        settingsWindow.Show();
    }

    [ContextMenu("Add Local Asteroid")]
    public void AddLocalAsteroid()
    {
        var asteroid = CreateEntity(TheInfiniteBlack.Library.Entities.EntityType.Asteroid);
        MockTibProxy.MockInstance.localEntities.AddEntity(asteroid);
    }

    [ContextMenu("Add 50 Local Npcs")]
    public void AddLocalNpc50()
    {
        // Each call builds its own random NPC, so this adds 50 separate entities.
        for (int i = 0; i < 50; i++)
        {
            AddLocalNpc();
        }
    }
    
    [ContextMenu("Add Local Npc")]
    public void AddLocalNpc()
    {
        var npc = CreateEntity(TheInfiniteBlack.Library.Entities.EntityType.Npc);
        MockTibProxy.MockInstance.localEntities.AddEntity(npc);
    }

    [ContextMenu("Add Local Player Ship")]
    public void AddLocalPlayerShip()
    {
        var playerShip = CreateEntity(TheInfiniteBlack.Library.Entities.EntityType.NpcPlayer);
        MockTibProxy.MockInstance.localEntities.AddEntity(playerShip);
    }

    /// <summary>
    /// Builds a random mock of the given type against TibProxy.gameState. Only the player ship is
    /// also placed at the mock game state's location. Any other type gives null.
    /// </summary>
    TheInfiniteBlack.Library.Entities.Entity CreateEntity(TheInfiniteBlack.Library.Entities.EntityType eType)
    {
        switch (eType)
        {
            case TheInfiniteBlack.Library.Entities.EntityType.Asteroid:
                return MockAsteroid.GenerateRandom(TibProxy.gameState);
            case TheInfiniteBlack.Library.Entities.EntityType.NpcPlayer:
                var playerShip = MockShip.GenerateRandom(TibProxy.gameState);
                playerShip.SetLocation(MockTibProxy.MockInstance.moqGameState.moqMyLoc);
                return playerShip;
            case TheInfiniteBlack.Library.Entities.EntityType.Npc:
                return MockNpc.GenerateRandom(TibProxy.gameState);
        }
        return null;
    }

    void Update()
    {
        if (listManager.listA.data != null)
        {
            countA = listManager.listA.data.Count;
        }
        if (listManager.listB.data != null)
        {
            countB = listManager.listB.data.Count;
        }
        if (listManager.listC.data != null)
        {
            countC = listManager.listC.data.Count;
        }
        if (listManager.listD.data != null)
        {
            countD = listManager.listD.data.Count;
        }
        // Unlike the counts, the flags are copied every frame with no null check.
        isActiveListA = listManager.isActiveListA;
        isActiveListB = listManager.isActiveListB;
        isActiveListC = listManager.isActiveListC;
        isActiveListD = listManager.isActiveListD;
    }
    
}
