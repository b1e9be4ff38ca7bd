/*
 * Keeps a renderer's texture tiling proportional to the object's x scale, so stretching along x
 * repeats the texture instead of stretching it. Start picks the material and texture property by
 * quality level and records the starting scale and tiling, and Update recomputes the tiling from
 * those baselines every frame.
 */
using UnityEngine;

public class TilingX : MonoBehaviour
{
    public Material material;
    float fullX;
    Vector2 scale;
    float sfullX;
    [SerializeField]
    Material LowMaterial;
    int qualityLevel;
    void Start()
    {
       qualityLevel = QualitySettings.GetQualityLevel();
        Renderer renderer = GetComponent<Renderer>();
        if (qualityLevel == 0 || qualityLevel == 1)
        {
            renderer.material = LowMaterial;
            material = renderer.material;
            fullX = transform.localScale.x;
            scale = material.GetTextureScale("_MainTex");
        }
        else
        {
            material = renderer.material;
            fullX = transform.localScale.x;
            scale = material.GetTextureScale("_NoiseTex");
        }
        sfullX = scale.x;
        
    }

    private void Update()
    {
        
        // For example, a starting tiling of 2 at x scale 4 and a current scale of 8 give 2 * 8 / 4
        // = 4 repeats.
        scale.x = sfullX * transform.localScale.x / fullX;
        if (qualityLevel == 0 || qualityLevel == 1)
        {
            
            material.SetTextureScale("_MainTex", scale);
        }
        else
        {
            material.SetTextureScale("_NoiseTex", scale);
        }
    }
}
