/*
 * Singleton terrain helper, set in Awake, that edits tree instances and the baked lightmap at
 * runtime. DeleteTree and RemoveShadow only queue requests and start one delayed coroutine each,
 * so requests arriving within the delay are applied as one batch: trees are moved far below the
 * terrain, and queued polygons are painted into a copy of the lightmap. Repair, run in Awake,
 * moves tree instances to the positions of matching TreeScript objects, while CopyTreeInstances
 * and FillTrees fill serialized fields. CreateImpostor builds a renderable mesh for one tree
 * instance.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
public class ManageShadowOnTerrain : MonoBehaviour
{
    private static ManageShadowOnTerrain instance;
    private Terrain terrain;
    private List<Vector3[]> PolyChecks = new List<Vector3[]>();
    private List<int> HideTree = new List<int>();
    [SerializeField]
    private TreeInstance[] treeInstances;
    [SerializeField]
    private TreeScript[] repairTrees;
    [SerializeField]
    private Color fillcolor;
    public bool Edit;
    [SerializeField]
    private Mesh[] TreeMeshes;
    [SerializeField]
    private Material[] TreeMaterials;
    /// <summary>
    /// Static copy of the lightmap kept between batches; Awake clears it so a loaded scene copies
    /// its own lightmap again.
    /// </summary>
    private static Texture2D texture;

    /// <summary>
    /// The tree's prototype index picks mesh and material; reading mr.material gives an instanced
    /// material, tinted with the tree color at 90%, e.g. (1, 0.8, 0.5) becomes (0.9, 0.72, 0.45).
    /// Needs Awake to have set instance.
    /// </summary>
    public static void CreateImpostor(GameObject obj, int id)
    {
        MeshFilter meshFilter = obj.AddComponent<MeshFilter>();
        MeshRenderer mr = obj.AddComponent<MeshRenderer>();


        TerrainData data = instance.terrain.terrainData;
        TreeInstance tree = data.treeInstances[id];

        meshFilter.sharedMesh = instance.TreeMeshes[tree.prototypeIndex];
        Material mat = instance.TreeMaterials[tree.prototypeIndex];
        mr.material = mat;
        Color color = tree.color;
        color.r *= 0.9f;
        color.g *= 0.9f;
        color.b *= 0.9f;
        mr.material.color = color;
    }

    private void Awake()
    {
        texture = null;
        instance = this;
        terrain = GetComponent<Terrain>();
        Repair();
        enabled = false;
    }
    /// <summary>
    /// Point in Polygon
    /// </summary>
    /// <param name="poly"></param>
    /// <param name="x"></param>
    /// <param name="z"></param>
    /// <returns></returns>
    private static bool Pnpoly(ref Vector3[] poly, float x, float z)
    {
        // Even-odd ray test in the XZ plane, ignoring y: each edge that straddles z and crosses to
        // the right of x flips inside. For the square (0,0),(2,0),(2,2),(0,2) and point (1,1),
        // only the edge at x = 2 lies to the right, so one flip means inside.
        int count = poly.Length;
        bool inside = false;
        int i = 0;
        int j = count - 1;
        while (i < count)
        {
            if (poly[i].z > z != poly[j].z > z)
            {
                if (x < (poly[j].x - poly[i].x) * (z - poly[i].z) / (poly[j].z - poly[i].z) + poly[i].x)
                {
                    inside = !inside;
                }
            }
            // j trails i, so the first edge checked is last-to-first vertex.
            j = i++;
        }
        return inside;
    }


    public void CopyTreeInstances()
    {
        terrain = GetComponent<Terrain>();
        treeInstances = terrain.terrainData.treeInstances;
    }
    /// <summary>
    /// Ignored when the terrain is missing; ids gathered within 0.05 s are hidden together by Wait.
    /// </summary>
    public static void DeleteTree(int id)
    {
        if (instance.terrain != null)
        {
            instance.HideTree.Add(id);
            if (instance.waitc == null)
                instance.waitc = instance.StartCoroutine(instance.Wait());
        }
    }

    private Coroutine waitc;
    private IEnumerator Wait()
    {
        yield return new WaitForSeconds(0.05f);
        TerrainData data = instance.terrain.terrainData;
        TreeInstance[] trees = data.treeInstances;
        for (int i = 0; i < HideTree.Count; i++)
        {
            int id = HideTree[i];
            // Tree positions are normalized to terrain size, so this puts the tree 200 terrain
            // heights down; moving rather than removing keeps the indexes of other trees valid.
            trees[id].position += Vector3.down * 200;
        }
        data.treeInstances = trees;
        // Assigning the array back, then the data, applies the edit to the terrain.
        instance.terrain.terrainData = data;
        HideTree.Clear();
        waitc = null;
    }
    private Coroutine waitc2;
    /// <summary>
    /// The first run copies the terrain's lightmap into texture. For each queued polygon, the color
    /// at its first vertex fills every texel of its bounding box that lies inside it, and the
    /// edited copy then replaces the lightmap entry.
    /// </summary>
    private IEnumerator Wait2()
    {
        yield return new WaitForSeconds(0.5f);
        LightmapData[] litDatas = LightmapSettings.lightmaps;
        if (!texture)
        {
            Texture2D lightmap = litDatas[instance.terrain.lightmapIndex].lightmapColor;
            texture = new Texture2D(lightmap.width, lightmap.height, lightmap.format, false);
            Graphics.CopyTexture(lightmap, texture);
        }
        // Texels per world unit; e.g. a 1024-texel lightmap over a 500-unit terrain gives 2.048.
        float width = texture.width / terrain.terrainData.size.x;
        float height = texture.height / terrain.terrainData.size.z;
        Vector3 tpos = terrain.GetPosition();
        // Ratio of terrain x size to z size, applied to the x texel coordinate of the sample and
        // of each filled texel; a square terrain gives 1.
        float div = terrain.terrainData.size.x / terrain.terrainData.size.z;
        for (int i = 0; i < PolyChecks.Count; i++)
        {
            Vector3[] poly = PolyChecks[i];
            float minX = poly[0].x;
            float maxX = minX;
            float minZ = poly[0].z;
            float maxZ = minZ;
            // Sampled before the bounds loop, while minX and minZ still hold the first vertex.
            Color c = texture.GetPixel(Mathf.RoundToInt((minX - tpos.x) * div * width), Mathf.RoundToInt((minZ - tpos.z) * height));
            for (int j = 1; j < poly.Length; j++)
            {
                float value = poly[j].x;
                if (minX > value)
                    minX = value;
                if (maxX < value)
                    maxX = value;
                value = poly[j].z;
                if (minZ > value)
                    minZ = value;
                if (maxZ < value)
                    maxZ = value;
            }
            maxX = Mathf.RoundToInt((maxX - tpos.x) * width);
            maxZ = Mathf.RoundToInt((maxZ - tpos.z) * height);

            for (int z = Mathf.RoundToInt((minZ - tpos.z) * height); z < maxZ; z++)
            {
                for (int x = Mathf.RoundToInt((minX - tpos.x) * width); x < maxX; x++)
                {
                    // The texel coordinates are converted back to world x and z for the polygon
                    // test.
                    if (Pnpoly(ref poly, x / width + tpos.x, z / height + tpos.z))
                    {
                        int pixelX = Mathf.RoundToInt(x * div);
                        texture.SetPixel(pixelX, z, c);
                    }
                }
            }
        }
        PolyChecks.Clear();
        texture.Apply();
        litDatas[terrain.lightmapIndex].lightmapColor = texture;
        LightmapSettings.lightmaps = litDatas;
        waitc2 = null;
    }

    /// <summary>
    /// Ignored without an instance or with fewer than 3 vertices; polygons queued within 0.5 s are
    /// painted in one batch.
    /// </summary>
    public static void RemoveShadow(Vector3[] poly)
    {
        if (!instance || poly.Length < 3)
            return;
        instance.PolyChecks.Add(poly);
        if (instance.waitc2 == null)
            instance.waitc2 = instance.StartCoroutine(instance.Wait2());
    }
    public void FillTrees()
    {
        repairTrees = FindObjectsOfType<TreeScript>();
    }
    /// <summary>
    /// Each tree index takes the position of the first TreeScript with that id, made
    /// terrain-normalized; e.g. a terrain at (100,0,0) sized (1000,600,1000) and a tree at
    /// (600,30,250) give (0.5,0.05,0.25). Unmatched trees keep their positions. repairTrees must be
    /// set.
    /// </summary>
    public void Repair()
    {
        if (!terrain)
        {
            terrain = GetComponent<Terrain>();
        }
        TerrainData data = terrain.terrainData;
        TreeInstance[] trees = data.treeInstances;


        Vector3 size = terrain.terrainData.size;
        for (int i = 0; i < data.treeInstanceCount; i++)
        {
            for (int j = 0; j < repairTrees.Length; j++)
            {
                if (repairTrees[j].id == i)
                {
                    Vector3 pos = repairTrees[j].transform.position;
                    pos -= terrain.GetPosition();
                    pos.x /= size.x;
                    pos.y /= size.y;
                    pos.z /= size.z;
                    trees[i].position = pos;
                    break;
                }
            }
        }
        data.treeInstances = trees;
        terrain.terrainData = data;
    }
}
