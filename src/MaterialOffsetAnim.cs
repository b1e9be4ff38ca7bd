/*
 * Scrolls the main texture of an instanced material along x by AddOffsetX per second.
 */
using UnityEngine;

public class MaterialOffsetAnim : MonoBehaviour
{
    Material material;
    public float AddOffsetX = 0.1f;
    public float repeat = 100;
    private Vector2 v = new Vector2(0, 0);

    void Start()
    {
        material = GetComponent<Renderer>().material;
    }


    void Update()
    {
        // Wraps at repeat; at 0.1 per second and repeat 100, the offset returns to 0 after 1000
        // seconds.
        v.x = (AddOffsetX * Time.deltaTime + v.x) % repeat;
        material.SetTextureOffset("_MainTex", v);

    }
}
