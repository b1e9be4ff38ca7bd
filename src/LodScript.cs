/*
 * Switches the mesh shown by this object's renderer among level-of-detail meshes by the squared
 * distance to the main camera, polling every 0.1 s in a coroutine. OnEnable picks one of three
 * loops: Check for a skinned renderer, Check2 for a mesh filter whose meshes are already in Lods,
 * and Check3 when meshes are loaded by name from Resources one at a time. A static flag lets only
 * one Check3 across all instances wait on a load at a time. A static map shares one simplified
 * material copy per source material. Start runs after OnEnable but before the first poll at 0.05
 * s, so the last distance is already infinite when polling begins.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LodScript : MonoBehaviour
{
    /// <summary>
    /// Ordered from nearest (index 0) to farthest; each index i pairs with distances[i] and, when
    /// MaterialLod is set, with materials[i].
    /// </summary>
    public Mesh[] Lods = new Mesh[] { };
    [SerializeField]
    private string[] AsyncLods;
    /// <summary>
    /// Thresholds are compared with the squared camera distance, so 4000 is about 63 units at
    /// lodBias 1; Start replaces the last entry with infinity.
    /// </summary>
    public float[] distances = new float[] { 4000, 400000 };
    public float Multiplier = 1;
    private MeshFilter meshFilter;
    private MeshRenderer meshRenderer;
    private SkinnedMeshRenderer skinnedMeshRenderer;
    /// <summary>
    /// Filled only by CreateLodMaterials, with one material array per LOD index.
    /// </summary>
    private List<Material[]> materials = new List<Material[]>();
    /// <summary>
    /// First LOD index the loops consider; quality levels 0 and 1 raise it to 1 in async mode.
    /// </summary>
    public int startIndex = 0;

    [SerializeField]
    private bool MaterialLod;

    [SerializeField]
    private bool isAsync;
    public void SetLods(Mesh[] _Lods)
    {
        Lods = _Lods;
    }

    private Vector3 campos;
    private float dist;
    [SerializeField]
    private MeshFilter[] InsideMeshFilters;
    [SerializeField]
    private Mesh[] InsideMeshes;
    [SerializeField]
    private int LodIndex;

    /// <summary>
    /// Every LOD but the last gets the renderer's own shared materials, and the last gets copies
    /// switched to the Mobile/Diffuse shader. Copies are cached in the static materialD, so objects
    /// with the same source material share one copy. If the renderer already shows the last mesh,
    /// the copies are applied at once, because the loops set materials only when the mesh changes.
    /// </summary>
    private void CreateLodMaterials()
    {
        Material[] baseM;
        if (skinnedMeshRenderer)
            baseM = skinnedMeshRenderer.sharedMaterials;
        else
            baseM = meshRenderer.sharedMaterials;

        // With 3 LODs this adds two entries here and the copied array below makes three, matching
        // Lods by index.
        for (int i = 0; i < Lods.Length - 1; i++)
        {
            materials.Add(baseM);
        }
        Material[] last = new Material[baseM.Length];
        for (int i = 0; i < baseM.Length; i++)
        {
            Material copy;
            if (materialD.TryGetValue(baseM[i], out copy))
            {
                last[i] = copy;
                continue;
            }

            copy = Instantiate(baseM[i]);
            copy.shader = Shader.Find("Mobile/Diffuse");
            materialD.Add(baseM[i], copy);
            last[i] = copy;

        }
        materials.Add(last);

        if (skinnedMeshRenderer)
        {
            if (skinnedMeshRenderer.sharedMesh == Lods[Lods.Length - 1])
                skinnedMeshRenderer.sharedMaterials = last;

        }
        else
        {
            if (meshFilter.sharedMesh == Lods[Lods.Length - 1])
                meshRenderer.sharedMaterials = last;
        }

    }
    private void Start()
    {
        if (MaterialLod)
            CreateLodMaterials();
        // With an infinite last threshold, a camera at any distance matches the final LOD once the
        // loop reaches it.
        distances[distances.Length - 1] = float.PositiveInfinity;
    }
    private void OnEnable()
    {

        // A skinned renderer takes precedence over a mesh filter; LodIndex records which LOD the
        // current mesh is.
        skinnedMeshRenderer = GetComponent<SkinnedMeshRenderer>();
        if (skinnedMeshRenderer)
        {

            StartCoroutine(Check());
            for (int i = 0; i < Lods.Length; i++)
            {
                if (skinnedMeshRenderer.sharedMesh == Lods[i])
                {
                    LodIndex = i;
                    break;
                }
            }
            return;
        }
        meshFilter = GetComponent<MeshFilter>();
        meshRenderer = GetComponent<MeshRenderer>();
        if (isAsync == false)
        {
            for (int i = 0; i < Lods.Length; i++)
            {
                if (meshFilter.sharedMesh == Lods[i])
                {
                    LodIndex = i;
                    break;
                }
            }
            StartCoroutine(Check2());
            return;
        }
        // Low quality levels skip LOD 0, and higher ones stretch the second-to-last range, once.
        switch (qualityApplied ? -1 : QualitySettings.GetQualityLevel())
        {
            case 0:
                startIndex = 1;
                break;
            case 1:
                startIndex = 1;
                // qualityApplied is per instance, so re-enabling skips the switch (-1 matches no
                // case). With the default distances, the second-to-last entry 4000 becomes 8000
                // here and 10000 at levels 2 and 3.
                distances[distances.Length - 2] *= 2;
                break;
            case 2:
                distances[distances.Length - 2] *= 2.5f;
                break;
            case 3:
                distances[distances.Length - 2] *= 2.5f;
                break;
            case 4:
                distances[distances.Length - 2] *= 3;
                break;
            case 5:
                distances[distances.Length - 2] *= 3;
                break;
        }
        qualityApplied = true;
        // systemMemorySize is in megabytes; with at least 600 the named meshes are loaded
        // synchronously into Lods and Check2 takes over, otherwise Check3 loads each LOD on
        // demand.
        if (isAsync && SystemInfo.systemMemorySize >= 600)
        {
            AsyncLodOff(startIndex);
            for (int i = 0; i < Lods.Length; i++)
            {
                if (meshFilter.sharedMesh == Lods[i])
                {
                    LodIndex = i;
                    break;
                }
            }
            StartCoroutine(Check2());
            return;
        }
        StartCoroutine(Check3());
    }
    private IEnumerator Check()
    {
        yield return new WaitForSeconds(0.05f);
        while (true)
        {
            campos = Camera.main.transform.position;
            dist = (transform.position - campos).sqrMagnitude;
            // The first index whose threshold exceeds the distance wins; e.g. dist 9000 at lodBias
            // 1 fails 4000 and matches the infinite last entry. Multiplier scales thresholds only
            // in this loop.
            for (int i = startIndex; i < Lods.Length; i++)
            {
                if (dist < distances[i] * QualitySettings.lodBias * Multiplier)
                {
                    // Leaving an already shown mesh alone avoids reassigning mesh and materials on
                    // every poll.
                    if (skinnedMeshRenderer.sharedMesh == Lods[i])
                        break;
                    skinnedMeshRenderer.sharedMesh = Lods[i];
                    if (MaterialLod && materials.Count > 0)
                        skinnedMeshRenderer.sharedMaterials = materials[i];
                    break;
                }
            }
            yield return new WaitForSeconds(0.1f);
        }
    }

    /// <summary>
    /// One cached zero-second wait, reused for the per-frame waits in Check3.
    /// </summary>
    private WaitForSeconds w0 = new WaitForSeconds(0);
    private IEnumerator Check2()
    {
        yield return new WaitForSeconds(0.05f);
        while (true)
        {
            campos = Camera.main.transform.position;
            dist = (transform.position - campos).sqrMagnitude;
            for (int i = startIndex; i < Lods.Length; i++)
            {
                if (dist < distances[i] * QualitySettings.lodBias)
                {
                    if (meshFilter.sharedMesh == Lods[i])
                        break;
                    meshFilter.sharedMesh = Lods[i];
                    if (MaterialLod && materials.Count > 0)
                        meshRenderer.sharedMaterials = materials[i];
                    break;
                }
            }


            yield return new WaitForSeconds(0.1f);
        }
    }
    private IEnumerator Check3()
    {
        yield return new WaitForSeconds(0.05f);
        while (true)
        {
            campos = Camera.main.transform.position;
            dist = (transform.position - campos).sqrMagnitude;

            for (int i = startIndex; i < Lods.Length; i++)
            {
                if (dist < distances[i] * QualitySettings.lodBias)
                {
                    // Check3 tracks the shown LOD by LodIndex, because the mesh comes from a
                    // loaded asset rather than from Lods.
                    if (LodIndex == i)
                        break;
                    LodIndex = i;
                    ResourceRequest rr = Resources.LoadAsync(AsyncLods[i]);
                    // Waits while another instance holds the static flag; holdsWaiting marks that
                    // this instance holds it, so OnDisable can release it.
                    while (waiting)
                        yield return w0;
                    waiting = holdsWaiting = true;
                    while (rr.isDone == false)
                        yield return w0;
                    waiting = holdsWaiting = false;
                    // The loaded asset is cast to GameObject and its first child MeshFilter
                    // supplies the mesh; UnloadUnusedAssets then frees assets no longer
                    // referenced.
                    meshFilter.sharedMesh = ((GameObject)rr.asset).GetComponentInChildren<MeshFilter>().sharedMesh;
                    Resources.UnloadUnusedAssets();
                    break;
                }
            }

            yield return new WaitForSeconds(0.1f);
        }
    }

    /// <summary>
    /// Loads each named mesh from startIndex on synchronously into the same index of Lods, so Lods
    /// needs at least as many slots as AsyncLods; then shows Lods[0] and leaves async mode.
    /// </summary>
    public void AsyncLodOff(int startIndex = 0)
    {
        for (int i = startIndex; i < AsyncLods.Length; i++)
        {
            Lods[i] = ((GameObject)Resources.Load(AsyncLods[i])).GetComponentInChildren<MeshFilter>().sharedMesh;
        }
        GetComponent<MeshFilter>().sharedMesh = Lods[0];
        LodIndex = 0;
        isAsync = false;
    }

    /// <summary>
    /// A load cut short by disabling or destroying frees the static flag for the others.
    /// </summary>
    private void OnDisable()
    {
        if (holdsWaiting)
            waiting = holdsWaiting = false;
    }

    /// <summary>
    /// Static, so the cache of simplified material copies is shared by every LodScript instance.
    /// </summary>
    private static Dictionary<Material, Material> materialD = new Dictionary<Material, Material>();
    private static bool waiting;
    private bool holdsWaiting, qualityApplied;
}
