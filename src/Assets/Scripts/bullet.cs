using UnityEngine;

public class bullet : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        Fire();
    }

    void Fire() 
    {
        // Moves down 0.1 units per frame, not per second; e.g. 6 units a second at 60 frames per
        // second.
        transform.position = new Vector2(transform.position.x, transform.position.y
            - 0.1f);
    }
}
