/*
 * Destroys every object that enters this object's trigger collider.
 */
using UnityEngine;

public class Shredder : MonoBehaviour
{
    private void OnTriggerEnter2D(Collider2D collision)
    {
        Destroy(collision.gameObject);   
    }
}
