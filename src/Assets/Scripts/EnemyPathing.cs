/*
 * Moves one spawned enemy along its wave's path and then toward the player, fires at random
 * intervals, and raises the score when hit. GameManager calls SetWaveConfig right after spawning,
 * before Start runs, because Start reads the waypoints from that config. Start places the enemy on
 * the first waypoint and launches the firing loop. Update then moves it each frame.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class EnemyPathing : MonoBehaviour
{
    [SerializeField] GameObject bullet;

    [SerializeField] Text scoreInfo;
    [SerializeField] int increment;

    [SerializeField] GameObject deathVFX;

    float minFiringTime = .5f;
    float maxFiringTime = 5f;

    Player player;

    WaveConfig waveconfig;
    List<Transform> waypoints;
    
    /// <summary>
    /// Index of the waypoint being approached; starting at 0 is what lets Start snap the enemy onto
    /// the first waypoint.
    /// </summary>
    int waypointIndex;

    // Start is called before the first frame update
    void Start()
    {
        // Cached once; once the player is destroyed, Unity's null check on this reference is true
        // and Move stops moving the enemy.
        player = FindObjectOfType<Player>();

        waypoints = waveconfig.GetWaypoints();
        transform.position = waypoints[waypointIndex].transform.position;
        StartCoroutine(Fire()); 
    }

    /// <summary>
    /// Each Text tagged ScoreInfo is parsed as an integer and raised by increment, e.g. "40" with
    /// increment 10 becomes "50"; Convert.ToInt32 throws on non-numeric text.
    /// </summary>
    void UpdateScore() 
    {
        var scores = FindObjectsOfType<Text>();
        foreach (Text t in scores)
        {
            if (t.CompareTag("ScoreInfo")) 
            {
                t.text = Convert.ToString(Convert.ToInt32(t.text) + increment);
            }
        }
    }

    public void SetWaveConfig(WaveConfig waveconfig) 
    {
        this.waveconfig = waveconfig;
    }

    /// <summary>
    /// Any trigger contact scores, destroys both objects, and leaves an explosion that is removed
    /// after one second.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D collision)
    {
        UpdateScore();
        Destroy(collision.gameObject);
        Destroy(gameObject);
        GameObject explosion = Instantiate(deathVFX, transform.position, transform.rotation);
        Destroy(explosion, 1);
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        UpdateScore();
        Destroy(collision.gameObject);
        Destroy(gameObject);
    }

    // Update is called once per frame
    void Update()
    {
        Move();
    }

    private void Move()
    {
        if (player!=null)
        {
            // MoveTowards never overshoots, so the position eventually equals the target exactly
            // and the index advances; z is ignored.
            if (waypointIndex <= waypoints.Count - 1)
            {
                var targetPosition = waypoints[waypointIndex].transform.position;
                var movementThisFrame = waveconfig.GetMoveSpeed() * Time.deltaTime;
                transform.position = Vector2.MoveTowards(transform.position, targetPosition, movementThisFrame);

                if(transform.position.x == targetPosition.x && transform.position.y == targetPosition.y) 
                { 
                    waypointIndex++;
                }
            }
            else
            {
                // Past the last waypoint, the enemy chases the player's current position at the
                // same speed.
                var movementThisFrame = waveconfig.GetMoveSpeed() * Time.deltaTime;
                transform.position = Vector2.MoveTowards(transform.position,
                player.transform.position, movementThisFrame);
            }
        }
    }

    /// <summary>
    /// Waits 0.5 to 5 seconds between unrotated shots; the loop ends only when the enemy is
    /// destroyed.
    /// </summary>
    IEnumerator<WaitForSeconds> Fire() 
    {
        while (true)
        {
            float firingTime = UnityEngine.Random.Range(minFiringTime, maxFiringTime);
            yield return new WaitForSeconds(firingTime);
            Instantiate(bullet, transform.position, Quaternion.identity); 
        }
    }
}
