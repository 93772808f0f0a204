/*
 * Runs the player ship: clamped horizontal movement, a laser stream while Fire1 is held, and
 * health shown in healthInfo. Fire starts FireContinuously on press and stops the stored coroutine
 * on release. A contact with anything not named like the laser prefab costs one health. At zero
 * health, both objects are destroyed and scene index 2 is loaded.
 */
using System.Collections;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Player : MonoBehaviour 
{
    [SerializeField] GameObject laserPrefab;

    [SerializeField] Text healthInfo;

    /// <summary>
    /// Not serialized, so each new instance starts with 3 hit points.
    /// </summary>
    int playerHealth = 3;

    [SerializeField] float moveSpeed = 10f;
    [SerializeField] float projectileSpeed;
    [SerializeField] float projectileFiringPeriod;

    Coroutine firingCoroutine;

    [SerializeField] GameObject deathVFX;

    AudioSource source;

    float xMin;
    float xMax;

    // Start is called before the first frame update
    void Start()
    {
        source = GetComponent<AudioSource>();
        healthInfo.text = Convert.ToString(playerHealth);
    }

    // Update is called once per frame
    void Update()
    {
        Move();
        Fire();
    }

    private void Move()
    {
        // Any exception thrown inside is caught and discarded, so the rest of Update still runs.
        try 
        {
            if (this.gameObject != null) 
            {
                var deltaX = Input.GetAxis("Horizontal") * Time.deltaTime * moveSpeed;
                var xPos = transform.position.x + deltaX;
                // Fixed bounds of -5 to 5 world units; for example, x 4.9 plus deltaX 0.3 becomes
                // 5.
                xPos = Mathf.Clamp(xPos, -5f, 5f);
                transform.position = new Vector2(xPos, transform.position.y);
            }
        }
        catch { }
    }
    private void Fire()
    {
        try 
        {
            if (this.gameObject != null)
            {
                if (Input.GetButtonDown("Fire1"))
                {
                    // Each press overwrites the stored handle, and release stops whichever
                    // coroutine was stored last.
                    firingCoroutine = StartCoroutine(FireContinuously());
                }
                if (Input.GetButtonUp("Fire1"))
                {
                    StopCoroutine(firingCoroutine);
                }
            }
        }
        catch { }
    }

    IEnumerator FireContinuously()
    {
        while (true)
        {
            var deltaY = 1f;
            // The laser spawns 1 unit above the ship's centre and needs a Rigidbody2D to receive
            // its upward velocity.
            var spawnPos = new Vector2(transform.position.x, transform.position.y + deltaY);
            GameObject laser = Instantiate(laserPrefab, spawnPos,
            Quaternion.identity);

            laser.GetComponent<Rigidbody2D>().velocity = new Vector2(0, projectileSpeed);
            source.Play();

            // The first shot fires on the press frame, then one follows every
            // projectileFiringPeriod seconds.
            yield return new WaitForSeconds(projectileFiringPeriod);
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        // Objects whose name equals the laser prefab's name are ignored.
        if(collision.name!=laserPrefab.name) 
        {
            playerHealth = playerHealth - 1;
            healthInfo.text = Convert.ToString(playerHealth);
            // At zero, the other object and the ship are destroyed and scene index 2 loads;
            // otherwise an explosion is shown for one second.
            if (playerHealth <= 0) 
            {
                Destroy(collision.gameObject);
                Destroy(gameObject);
                SceneManager.LoadScene(2);
            }
            else 
            {
                GameObject explosion = Instantiate(deathVFX, transform.position, transform.rotation);
                Destroy(explosion, 1);
            }
        }
    }

    /// <summary>
    /// Same damage rules as the trigger path, for non-trigger collisions.
    /// </summary>
    private void OnCollisionEnter2D(Collision2D collision)
    {
        if(collision.collider.gameObject.name!=laserPrefab.name) 
        {
            playerHealth = playerHealth - 1;
            healthInfo.text = Convert.ToString(playerHealth);
            if (playerHealth <= 0) 
            {
                Destroy(collision.gameObject);
                Destroy(gameObject);
                SceneManager.LoadScene(2);
            }
            else 
            { 
                GameObject explosion = Instantiate(deathVFX, transform.position, transform.rotation);
                Destroy(explosion, 1);
            }
        }
    }
}
