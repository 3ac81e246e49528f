/*
 * Holds the spawn settings for one vehicle type together with its pool of prebuilt instances,
 * which GetFreeCar hands out by picking an inactive one.
 */
using System;
using UnityEngine;

[System.Serializable()]
public class CarType {
    public GameObject carPrefab;

    public int chance;

    public float spawnOffset;

    public int chanceSum;

    public int[] laneChances;

    public int laneSum;

    public float carLength;

    public PickupType pickupType;

    public bool canSpawnDuringFrenzy;

    public float minimumTimeBetweenSpawns;

    public int poolSize = 12;

    public bool onlyOneActive;

    internal GameObject[] pool;

    internal float lastSpawnTime;

    internal int numSpawned;

    /// <summary>
    /// Scans in order and returns the first instance that is not active in the hierarchy; when all
    /// are in use it warns and returns null, so callers must check.
    /// </summary>
    public virtual GameObject GetFreeCar() {
        if(pool == null) {
            Debug.LogWarning("Null pool: " + carPrefab.name);
            return null;
        }
        for(int i = 0; i < pool.Length; i++) {
            if(!(pool[i].activeInHierarchy)) {
                return pool[i];
            }
        }
        Debug.LogWarning("Ran out of free cars in pool for " + carPrefab.name);
        return null;
    }

    public virtual bool IsCarActive() {
        // Looks only at the first pool slot, so an empty pool or a missing first instance gives
        // false.
        return (pool.Length > 0 && pool[0] != null && pool[0].activeInHierarchy);
    }
}
