/*
 * Splits one combined mesh into numbered pieces that can be hidden one by one, and keeps those
 * cuts across distance-based LOD switches and across the network. Check polls the main camera's
 * distance and swaps the shown LOD, either loaded from Resources or taken from Lods, then replays
 * the hidden pieces on the new mesh through HideObject(-1). Damage and HideByName send the
 * HideObject RPC to all clients. HideObject removes a piece's triangle ranges from each submesh
 * and schedules DelayedDestroy, which two seconds later drops links to neighbouring pieces and
 * hides any that FindRoot can no longer connect to a root. Destroyed, kept ascending, and the
 * per-LOD shift tables in MeshTrisM are the state these methods share.
 */
using CoverShooter;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MergeMesh : MonoBehaviour
{
    [SerializeField]
    private Mesh[] Lods = new Mesh[0];
    [SerializeField]
    private float[] distances = new float[] { 250, 530, 10000 };
    /// <summary>
    /// Each piece owns seven entries in MeshRandomPoints: its center first, then six scatter
    /// points. Piece 3's center is entry 21, and index -1 yields the origin.
    /// </summary>
    public Vector3 GetCenter(int index)
    {
        if (index != -1)
            return MeshRandomPoints[7*index];
        return Vector3.zero;
    }
    [System.Serializable]
    public class IntW
    {
        public int[] i;
    }
    [System.Serializable]
    public class IntW2
    {
        public IntW[] i;
    }

    [System.Serializable]
    public class Connections
    {
        public int[] mid;
        public int[] id;
    }
    public Connections[] connections;
    /// <summary>
    /// Live link count per piece. Hidden pieces are set to zero, which is how FindRoot treats them
    /// as dead ends.
    /// </summary>
    public int[] MeshConnectCount;
    public Transform[] Meshtrans;
    private void Awake()
    {
        if (enabled)
        {
            // Protected pieces get an extra (-1, -1) link and one more count, so FindRoot reaches
            // a root from them while their count is above zero.
            for (int j = 0; j < MeshNames.Length; j++)
            {
                var isNoDestroy = false;
                var meshName = MeshNames[j];
                for (int i = 0; i < noDestroy.Length; i++)
                {
                    if (noDestroy[i] == meshName)
                    {
                        isNoDestroy = true;
                        break;
                    }
                }
                if (isNoDestroy)
                {
                    var m = connections[j];
                    var id = m.mid;
                    var ids = new int[m.mid.Length + 1];
                    for (int i = 0; i < id.Length; i++)
                    {
                        ids[i] = id[i];
                    }
                    ids[m.mid.Length] = -1;
                    id = m.id;
                    var ids2 = new int[id.Length + 1];
                    for (int i = 0; i < id.Length; i++)
                    {
                        ids2[i] = id[i];
                    }
                    ids2[m.id.Length] = -1;
                    m.mid = ids;
                    m.id = ids2;
                    MeshConnectCount[j]++;
                }
            }
            
            // Scratch buffers sized for every piece being cut in one pass: Destroyc lists the
            // pieces to cut and mtms their shifts.
            Destroyc = new int[Meshtrans.Length];
            mtms = new int[Meshtrans.Length];
            // One slot per LOD in DestroyedAll, which records the pieces already cut from each LOD
            // mesh; four slots bound how many LODs can be recorded.
            for (int i = 0; i < 4; i++)
            {
                DestroyedAll.Add(new int[0]);
            }
            meshFilter = GetComponent<MeshFilter>();
            photonView = GetComponent<PhotonView>();
            // Low quality levels skip the finer LODs: level 1 starts at LOD 1, and level 0 starts
            // at LOD 2 and keeps only the first material.
            if (QualitySettings.GetQualityLevel() == 1)
                startIndex = 1;
            if (QualitySettings.GetQualityLevel() == 0)
            {
                
                startIndex = 2;
                var mr = GetComponent<MeshRenderer>();
                mr.sharedMaterials = new Material[] { mr.sharedMaterials[0] };
            }
            // With enough system memory, the LODs from startIndex on are loaded up front and async
            // switching is turned off.
            if (isAsync && SystemInfo.systemMemorySize >= 600)
            {
                AsyncLodOff(true, startIndex);
                Resources.UnloadUnusedAssets();
            }
            StartCoroutine(Check());
        }
    }
    private void Start()
    {
        destroyHelper = DestroyHelper.instance;
        // The last distance becomes infinite, so the coarsest LOD matches at any range. The one
        // before it grows with quality; for example, 530 becomes 1590 at level 2.
        distances[distances.Length - 1] = float.PositiveInfinity;

        switch (QualitySettings.GetQualityLevel())
        {

            case 1:
                {
                    distances[distances.Length - 2] *= 2;
                    break;
                }
            case 2:
                {

                    distances[distances.Length - 2] *= 3;
                    break;
                }
            case 3:
                {
                    distances[distances.Length - 2] *= 4;
                    break;
                }
            case 4:
                {
                    distances[distances.Length - 2] *= 5;
                    break;
                }
            case 5:
                {
                    distances[distances.Length - 2] *= 5;
                    break;
                }
        }
    }
    /// <summary>
    /// Cached zero wait, yielded to poll once per frame.
    /// </summary>
    WaitForSeconds w0 = new WaitForSeconds(0);
    IEnumerator Check()
    {
        while (true)
        {
            campos = Camera.main.transform.position;
            // dist is a squared distance, so distances hold squared thresholds. At 20 units dist
            // is 400, which misses 250 but passes 530, picking LOD 1 when lodBias is 1 and
            // startIndex is 0.
            dist = (transform.position - campos).sqrMagnitude;
            // The first LOD whose threshold passes wins; if it is the current LOD, the scan stops
            // with no change.
            for (int i = startIndex; i < Lods.Length; i++)
            {
                if (dist < distances[i] * QualitySettings.lodBias)
                {
                    if (LodIndex == i)
                        break;
                    if (isAsync)
                    {
                        // The request starts at once. The static waiting flag lets only one
                        // instance at a time wait on and apply its load, and holdsWaiting tells
                        // OnDisable which one to release.
                        var loadAsync = Resources
                        .LoadAsync(AsyncLods[i]);
                        while (waiting)
                        {
                            yield return w0;
                        }
                        waiting = holdsWaiting = true;
                        while (!loadAsync.isDone)
                        {
                            yield return w0;
                        }
                        waiting = holdsWaiting = false;
                        // The loaded asset must be a GameObject with a MeshFilter on it or on a
                        // child, and its mesh arrives uncut.
                        meshFilter.sharedMesh = ((GameObject)loadAsync.asset).GetComponentInChildren<MeshFilter>().sharedMesh;
                        Resources.UnloadUnusedAssets();
                    }
                    else
                    {
                        meshFilter.sharedMesh = Lods[i];
                    }
                    // Before switching, the outgoing LOD is recorded as cut for every piece hidden
                    // so far. In the non-async path HideObject writes cut meshes back into Lods,
                    // which keeps that record true.
                    DestroyedAll[LodIndex] = Destroyed.ToArray();
                    LodIndex = i;
                    // A replay is needed when pieces are hidden and the new mesh is either fresh
                    // from Resources or lacks some of the cuts.
                    if (Destroyed.Count > 0 && (isAsync || Destroyed.Count != DestroyedAll[LodIndex].Length))
                    {
                        if (isAsync)
                        {
                            // A freshly loaded mesh has no triangles removed, so its per-piece
                            // shifts for this LOD restart at zero before the full replay.
                            var subMeshShifts = MeshTrisM[LodIndex].i;

                            for (int i0 = 0; i0 < subMeshShifts.Length; i0++)
                            {
                                var shifts = subMeshShifts[i0].i;
                                for (int i1 = 0; i1 < shifts.Length; i1++)
                                {
                                    shifts[i1] = 0;
                                }
                            }
                        }
                        // -1 requests a replay: HideObject cuts all pending pieces instead of
                        // hiding one.
                        HideObject(-1, default(PhotonMessageInfo));
                    }
                    break;
                }
            }
            // Distance is rechecked ten times a second.
            yield return new WaitForSeconds(0.1f);
        }
    }
    /// <summary>
    /// A load cut short by disabling or destroying frees the static flag for the others.
    /// </summary>
    private void OnDisable()
    {
        if (holdsWaiting)
            waiting = holdsWaiting = false;
    }
    [SerializeField]
    private List<int[]> DestroyedAll = new List<int[]>();
    /// <summary>
    /// Pieces in d that are not yet hidden are added, get their link count zeroed and have their
    /// objects destroyed. The mesh is cut once for all of them, and only if at least one was new.
    /// Each delaydestroy piece then restarts its two-second link check.
    /// </summary>
    public void Load(int[] delaydestroy, int[] d)
    {
        // The pieces hidden so far are already cut from the current mesh.
        DestroyedAll[LodIndex] = Destroyed.ToArray();
        bool b = false;
        for (int i = 0; i < d.Length; i++)
        {
            if (!Destroyed.Contains(d[i]))
            {
                Destroyed.Add(d[i]);
                b = true;
                MeshConnectCount[d[i]] = 0;
                Destroy(Meshtrans[d[i]].gameObject);
            }
        }

        // Kept ascending, as the cut's single forward pass needs.
        Destroyed.Sort();
        if (b)
            HideObject(-1, default(PhotonMessageInfo));
        DelayDestroy.AddRange(delaydestroy);
        for (int i = 0; i < delaydestroy.Length; i++)
        {
            StartCoroutine(DelayedDestroy(delaydestroy[i]));
        }
    }
    [PunRPC]
    public void HideObject(int index, PhotonMessageInfo info)
    {
        // Index -1 is the replay request; any other index must be valid in every per-piece array.
        if (index < -1 || index >= Meshtrans.Length || index >= MeshConnectCount.Length || index >= connections.Length)
            return;
        // A piece that is already hidden is ignored, so repeated RPCs for it change nothing.
        if(Destroyed.Contains(index))
            return;
        var mf = GetComponent<MeshFilter>();
        // MeshFilter.mesh gives this filter its own mesh instance, so the cuts land on that
        // instance rather than on the shared asset.
        var mesh = mf.mesh;
            // mti holds, per submesh, a (first triangle, triangle count) pair for each piece at
            // [2p] and [2p+1], counted on the uncut mesh; a negative start means the piece has no
            // triangles there. mti0 holds, per submesh, how many triangles before each piece are
            // already gone.
            mti = MeshTrisIndex[LodIndex].i;
            mti0 = MeshTrisM[LodIndex].i;
            int delc;
            // Hiding one piece zeroes its links, schedules a two-second neighbour check, spawns
            // three pool effects at random scatter points (entries 7p+1 to 7p+6) and destroys its
            // object.
            if (index != -1)
            {
                MeshConnectCount[index] = 0;
            DelayDestroy.Add(index);
            StartCoroutine(DelayedDestroy(index));
            for (int i = 0; i < 3; i++)
            {
                Pool.Spawn(4, MeshRandomPoints[Random.Range(index * 7 + 1, index * 7 + 7)]);
            }
            Destroy(Meshtrans[index].gameObject);
        }

            if (index == -1)
            {

                // A fresh async mesh needs every hidden piece cut. Otherwise only the pieces not
                // yet recorded in DestroyedAll for this LOD are cut, still in ascending order.
                if (isAsync)
                {
                    Destroyc = Destroyed.ToArray();
                    delc = Destroyed.Count;
                }
                else
                {
                    delc = 0;
                    for (int i = 0; i < Destroyed.Count; i++)
                    {
                        var b = false;
                        for (int i0 = 0; i0 < DestroyedAll[LodIndex].Length; i0++)
                        {
                            if (Destroyed[i] == DestroyedAll[LodIndex][i0])
                            {
                                b = true;
                                break;
                            }
                        }
                        if (!b)
                            Destroyc[delc++] = Destroyed[i];
                    }
                }
            }
            else
            {
                if (Destroyed.Contains(index))
                    return;

                int ind = -1;

                // Inserted before the first larger entry so Destroyed stays ascending; if nothing
                // is larger, it goes last.
                for (int i = 0; i < Destroyed.Count; i++)
                {
                    if (Destroyed[i] > index)
                    {
                        Destroyed.Insert(i, index);
                        ind = i;
                        break;
                    }
                }
                if (ind == -1)
                {
                    Destroyed.Add(index);
                }
                delc = 1;
                Destroyc[0] = index;
            }
            for (int i = 0; i < mesh.subMeshCount; i++)
            {
                int[] triangles = mesh.GetTriangles(i);
                int[] mtii = mti[i].i;
                mtii0 = mti0[i].i;
                int triangleRemoveCount = 0;
                // Counts the indices to drop in this submesh, three per triangle, over the pieces
                // present in it.
                for (int del = 0; del < delc; del++)
                {
                    if (mtii[Destroyc[del] * 2] >= 0)
                        triangleRemoveCount += mtii[Destroyc[del] * 2 + 1] * 3;
                }
                if (triangleRemoveCount <= 0)
                    continue;
                // j0 is the read position in the old index array, and j is the write position in
                // the new one.
                int j0 = 0;
                int j = 0;
                int[] newTriangles = new int[triangles.Length - triangleRemoveCount];
                // Shifts are copied before any are updated, so every start in this pass refers to
                // the same old array.
                for (int j1 = 0; j1 < delc; j1++)
                {
                    index = Destroyc[j1];
                    mtms[j1] = MeshTrisM[LodIndex].i[i].i[index];
                }
                for (int del = 0; del < delc; del++)
                {
                 
                    // From here on, index holds the piece being cut, not the argument.
                    index = Destroyc[del];
                    // Example with no earlier cuts: piece 2 is at triangle 10 with 4 triangles and
                    // piece 5 is at 30 with 2. Indices 0-29 are copied, 30-41 skipped, 42-89
                    // copied and 90-95 skipped. Piece 5's shift becomes 4 + 2 = 6, so a later cut
                    // of a piece at 40 starts at 34.
                    int start = mtii[index * 2] - mtms[del];
                    int length = mtii[index * 2 + 1] * 3;

                    if (start >= 0)
                    {
                        for (int ja = j0; ja < start * 3; ja++)
                        {
                            newTriangles[j++] = triangles[ja];
                        }
                        j0 = start * 3 + length;
                        // Shifts count triangles, not indices. Adding them only to the same and
                        // later piece numbers relies on each submesh laying pieces out in
                        // ascending piece order.
                        length = MeshTrisIndex[LodIndex].i[i].i[index * 2 + 1];
                        // Every later piece moves forward by this piece's count.
                        for (int ks = index; ks < mtii0.Length; ks++)
                        {
                            mtii0[ks] += length;
                        }
                    }
                }
                mti0[i].i = mtii0;
                // Indices after the last cut piece are copied unchanged.
                for (int ja = j0; ja < triangles.Length; ja++)
                {
                    newTriangles[j++] = triangles[ja];
                }
                mesh.SetTriangles(newTriangles, i);
            }
            MeshTrisM[LodIndex].i = mti0;
        mf.mesh = mesh;
        // Without async loading the cut mesh replaces its Lods entry, so returning to this LOD
        // keeps the cuts that DestroyedAll records.
        if (!isAsync)
        {
            Lods[LodIndex] = mesh;
        }
        Resources.UnloadUnusedAssets();
    }
    /// <summary>
    /// Loads LOD meshes synchronously from Resources into Lods, from startindex when instance is
    /// true and from 0 otherwise. It then shows LOD startindex and moves Check onto the Lods path.
    /// Lods must be at least as long as AsyncLods.
    /// </summary>
    public void AsyncLodOff(bool instance, int startindex = 0)
    {
        {
            if (instance)
            {

                for (int i = startindex; i < AsyncLods.Length; i++)
                {
                    Lods[i] = ((GameObject)Resources.Load(AsyncLods[i]))
                        .GetComponentInChildren<MeshFilter>().sharedMesh;
                }

            }
            else
            {
                for (int i = 0; i < AsyncLods.Length; i++)
                {
                    Lods[i] = ((GameObject)Resources.Load(AsyncLods[i])).GetComponentInChildren<MeshFilter>().sharedMesh;
                }
            }
            GetComponent<MeshFilter>().sharedMesh = Lods[startindex];
            isAsync = false;
            LodIndex = startindex;
        }


    }
    /// <summary>
    /// Two seconds after a piece goes, each neighbour linked to it loses one link. A neighbour
    /// hides when it has no links left, or when it still has links but FindRoot finds no path to a
    /// root. Hiding it schedules its own check, so a collapse spreads in two-second steps.
    /// </summary>
    private IEnumerator DelayedDestroy(int index)
    {
        yield return new WaitForSeconds(2);
        DelayDestroy.Remove(index);
        connection = connections[index];
        var mid = connection.mid;
        var id = connection.id;
        for (int i = 0; i < mid.Length; i++)
        {
            if (mid[i] != -1)
            {
                var m = destroyHelper.mergeMeshes[mid[i]];
                // The search starts with the neighbour itself marked visited. Keys are
                // mesh*1000+piece, so piece 12 of mesh 3 is 3012; keys stay distinct while piece
                // indices are below 1000.
                rootb.Clear();
                rootb.Add(mid[i] * 1000 + id[i]);
                var linksLeft = --m.MeshConnectCount[id[i]];

                if (linksLeft == 0 || (!m.FindRoot(id[i]) && linksLeft > 0))
                {
                    // Called directly rather than through the RPC, so each client that ran the
                    // first hide runs this cascade itself.
                    m.HideObject(id[i], default(PhotonMessageInfo));
                }
            }
        }
    }

    /// <summary>
    /// Visited set shared by all instances for one root search; DelayedDestroy clears it before
    /// each search.
    /// </summary>
    static List<int> rootb = new List<int>();
    /// <summary>
    /// Depth-first search over links. It returns true as soon as a -1 link is reached from a piece
    /// with links left; a piece with a count of zero, including any hidden piece, ends that branch.
    /// </summary>
    public bool FindRoot(int index)
    {
        if (MeshConnectCount[index] > 0)
        {
            connection = connections[index];
            var mid = connection.mid;
            var id = connection.id;
            for (int i = 0; i < mid.Length; i++)
            {
                if (mid[i] == -1)
                {
                    return true;
                }
                else if (!rootb.Contains(mid[i] * 1000 + id[i]))
                {
                    var m = destroyHelper.mergeMeshes[mid[i]];

                    rootb.Add(mid[i] * 1000 + id[i]);
                    if (m.FindRoot(id[i]))
                        return true;
                }
            }
            return false;
        }
        return false;
    }

    /// <summary>
    /// Protected names are ignored and unknown names do nothing; any other listed piece is hidden
    /// on every client by RPC.
    /// </summary>
    public void HideByName(string ObjName)
    {

        int Index = -1;
        for (int i = 0; i < noDestroy.Length; i++)
        {
            if (noDestroy[i] == ObjName)
            {
                return;
            }
        }
        for (int i = 0; i < MeshNames.Length; i++)
        {
            if (MeshNames[i] == ObjName)
            {
                Index = i;
                break;
            }
        }
        if (Index != -1)
            photonView.RPC("HideObject", PhotonTargets.All, new object[] { Index });
    }
    /// <summary>
    /// Health drops by amount/120, so 60 damage takes 0.5. Below zero the piece is hidden on all
    /// clients; otherwise the local player sees a health bar at the piece center and three pool
    /// effects. Returns the piece index, or -1 for protected or unknown names.
    /// </summary>
    public int Damage(float amount, GameObject g, bool isMyPlayer)
    {
        int Index = -1;
        for (int i = 0; i < noDestroy.Length; i++)
        {
            if (noDestroy[i] == g.name)
            {
                return -1;
            }
        }
        for (int i = 0; i < MeshNames.Length; i++)
        {
            if (MeshNames[i] == g.name)
            {
                Index = i;
                break;
            }
        }
        if (Index != -1)
        {
            MeshHealth[Index] -= amount / 120;
            if (MeshHealth[Index] < 0)
            {

                photonView.RPC("HideObject", PhotonTargets.All, new object[]{Index});
            }
            else
            if (isMyPlayer)
            {
                GuiManager.instance.ShowTreeHealth(MeshHealth[Index] / MeshMaxHealth[Index], g.transform, MeshRandomPoints[Index * 7]
                    , false, false);
                for (int i = 0; i < 3; i++)
                {
                    Pool.Spawn(3, MeshRandomPoints[Random.Range(Index * 7 + 1, Index * 7 + 7)]);
                }
            }
        }
        else
        {
            Debug.LogError("Dont Exist" + g.name + ", " + transform.name);
        }
        return Index;
    }
    private MeshFilter meshFilter;
    private PhotonView photonView;
    [SerializeField]
    private int startIndex;
    private DestroyHelper destroyHelper;
    private Vector3 campos;
    private float dist;
    /// <summary>
    /// Shared by all instances: set while one of them waits on its async LOD load.
    /// </summary>
    private static bool waiting;
    private bool holdsWaiting;
    /// <summary>
    /// LOD currently shown; it keys DestroyedAll, MeshTrisIndex and MeshTrisM.
    /// </summary>
    public int LodIndex;
    int[] Destroyc;
    int[] mtms;
    IntW[] mti;
    [SerializeField]
    private IntW[] MeshIndex;
    [SerializeField]
    private IntW2[] MeshTrisIndex;
    [SerializeField]
    private int[] MTSub;
    [SerializeField]
    private int[] MTLod;

    [SerializeField]
    private int[] MeshTris;
    [SerializeField]
    private IntW2[] MeshTrisM;
    IntW[] mti0, mti1, mti2, mti3;
    [SerializeField]
    private string[] MeshNames;

    [SerializeField]
    private float[] MeshHealth;
    [SerializeField]
    private float[] MeshMaxHealth;
    [SerializeField]
    private Vector3[] MeshRandomPoints;
    int[] mtii0 = new int[0], mtii1 = new int[0], mtii2 = new int[0], mtii3 = new int[0];
    /// <summary>
    /// Hidden pieces in ascending order, walked by the cut in HideObject in one forward pass.
    /// </summary>
    public List<int> Destroyed = new List<int>();

    /// <summary>
    /// Pieces whose two-second neighbour check has not run yet.
    /// </summary>
    public List<int> DelayDestroy = new List<int>();
    Connections connection;

    [SerializeField]
    private Material[] Materials;
    [SerializeField]
    private bool isAsync = true;
    /// <summary>
    /// Resource paths per LOD, parallel to Lods.
    /// </summary>
    [SerializeField]
    private string[] AsyncLods;
    /// <summary>
    /// Names of pieces that Damage and HideByName never hide; Awake gives them a root link.
    /// </summary>
    [SerializeField]
    private string[] noDestroy;
}
