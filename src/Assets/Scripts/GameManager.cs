/*
 * Plays the fleets in list order. FleetManager shows a label for 5 seconds, starts PlayFleet, and
 * then polls the shared isFleetDone flag once a second. PlayFleet sets the flag after starting its
 * last wave, and FleetManager clears it before the next fleet. Each wave spawns in its own
 * coroutine. In every frame with no Player, Update writes the score text to score.txt.
 */
using System.Collections.Generic;
using System.Collections;
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class GameManager : MonoBehaviour
{
    [SerializeField] List<FleetConfig> fleets;

    [SerializeField] Text fleetInfo;
    [SerializeField] Text scoreInfo;

    List<WaveConfig> curr_waves;

    /// <summary>
    /// Set true only by PlayFleet and reset by FleetManager; because of the polling, the next fleet
    /// can start up to a second late.
    /// </summary>
    bool isFleetDone = false;

    // Start is called before the first frame update
    void Start()
    {
        fleetInfo.gameObject.SetActive(false);
        StartCoroutine(FleetManager());
    }

    private IEnumerator FleetManager()
    {
        foreach (FleetConfig fleet in fleets) 
        { 
            fleetInfo.text = "Wave " + Convert.ToString(fleet.GetPosition());
            fleetInfo.gameObject.SetActive(true);
            yield return new WaitForSeconds(5);
            fleetInfo.gameObject.SetActive(false);
            StartCoroutine(PlayFleet(fleet));
            while (!isFleetDone)
            {
                yield return new WaitForSeconds(1);
            }
            isFleetDone = false;
        }
    }

    IEnumerator PlayFleet(FleetConfig fleet) 
    {
        curr_waves = fleet.GetWaves();
        foreach (WaveConfig wave in curr_waves)
        {
            StartCoroutine(SpawnEnemies(wave));
            // StartCoroutine runs SpawnEnemies up to its first yield at once, so the first enemy
            // already exists when this count is checked. A non-linear fleet never yields here, so
            // all its waves start in the same frame and the flag is set immediately.
            if(fleet.GetIsLinear()) 
                while (FindObjectsOfType<EnemyPathing>().Length != 0)
                {
                    yield return new WaitForSeconds(1);
                }
        }
        isFleetDone = true;
    }

    IEnumerator SpawnEnemies(WaveConfig currentWave)
    {
        // With 5 enemies and 0.5 seconds between spawns, the last one appears 2 seconds in, at the
        // path's first waypoint.
        for (int enemyCount = 0; enemyCount < currentWave.GetNumberOfEnemies(); enemyCount++)
        {
            GameObject newEnemy = Instantiate(currentWave.GetEnemyPrefab(),
            currentWave.GetWaypoints()[0].transform.position,
            Quaternion.identity);
            newEnemy.GetComponent<EnemyPathing>().SetWaveConfig(currentWave);
            yield return new WaitForSeconds(
                currentWave.GetTimeBetweenSpawns());
        }
    }

    private void Update()
    {
        if (FindObjectsOfType<Player>().Length == 0)
        {
            // The path is relative to the working directory, and the file is rewritten in every
            // frame without a Player.
            StreamWriter writer = new StreamWriter("score.txt");
            writer.WriteLine(scoreInfo.text);
            writer.Close();
        }
    }
}
