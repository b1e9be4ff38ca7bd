using UnityEngine;

public class ForceZeroBillboard : MonoBehaviour
{
    Terrain terrain;
    // Start is called before the first frame update
    void Start()
    {
        terrain = GetComponent<Terrain>();
        // With billboard distance zero, trees at any range draw as billboards.
        GetComponent<Terrain>().treeBillboardDistance = 0;
    }

    // Update is called once per frame
    void Update()
    {
        terrain.drawTreesAndFoliage = false;
        terrain.drawTreesAndFoliage = true;
    }
}
