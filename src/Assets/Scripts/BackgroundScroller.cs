using UnityEngine;

public class BackgroundScroller : MonoBehaviour
{
    [SerializeField] float backgroundScrollSpeed;
    Material myMaterial;
    Vector2 offset;

    // Start is called before the first frame update
    void Start()
    {
        // Renderer.material gives this object its own material instance, so scrolling leaves other
        // renderers untouched.
        myMaterial = GetComponent<Renderer>().material;
        offset = new Vector2(0, backgroundScrollSpeed);
    }

    // Update is called once per frame
    void Update()
    {
        // Scaled by deltaTime, so the texture scrolls along y at backgroundScrollSpeed offset
        // units per second.
        myMaterial.mainTextureOffset += offset * Time.deltaTime;
    }
}
