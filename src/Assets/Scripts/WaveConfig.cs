/*
 * Asset describing one enemy wave: its enemy prefab, count, spawn interval, movement speed and
 * path. GameManager reads it to spawn enemies, and EnemyPathing uses its speed and waypoints to
 * move them.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Enemy Wave Config")]
public class WaveConfig : ScriptableObject
{
    [SerializeField] float timeBetweenSpawns = .5f;
    [SerializeField] float spawnRandomFactor = .3f;
    [SerializeField] int numerOfEnemies = 5;

    [SerializeField] float moveSpeed = 2f;

    [SerializeField] GameObject enemyPrefab;
    [SerializeField] GameObject pathPrefab;

    public GameObject GetEnemyPrefab()
    {
        return enemyPrefab;
    }

    /// <summary>
    /// Builds a new list on each call from the path prefab's direct children, in hierarchy order,
    /// so that order is the route. Index 0 is the spawn point, so a path with no children makes
    /// GameManager's [0] lookup throw.
    /// </summary>
    public List<Transform> GetWaypoints()
    {
        var waveWaypoints = new List<Transform>();
        foreach(Transform child in pathPrefab.transform) 
        {
            waveWaypoints.Add(child);
        }
        return waveWaypoints;
    }

    public void SetWaveConfig(WaveConfig variable) 
    { 
        variable = this;
    }

    public GameObject GetPathPrefab()
    {
        return pathPrefab;
    }
    public float GetTimeBetweenSpawns()
    {
        return timeBetweenSpawns;
    }
    public float GetSpawnRandomFactor()
    {
        return spawnRandomFactor;
    }
    public float GetMoveSpeed() 
    {
        return moveSpeed;
    }

    public int GetNumberOfEnemies()
    {
        return numerOfEnemies;
    }
}
