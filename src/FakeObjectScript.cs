/*
 * Drives a placeable object linked to BuildSystem. Awake sorts child renderers into visible meshes
 * and hidden ConnectBox markers, turns every child collider into a trigger and picks the transform
 * to rotate. Update eases that transform toward the stored rotation that
 * BuildSystem.instantiate.RotationId selects for objID, and ApplyRotation snaps straight to it.
 * CheckConnect tests each marker box for overlaps with other objects, CheckBlockPoint tests the
 * BlockPoint box, and Show and Hide toggle only the collected meshes.
 */
using System.Collections.Generic;
using UnityEngine;

public class FakeObjectScript : MonoBehaviour
{
    [SerializeField] private MeshRenderer[] meshRenderers;
    [SerializeField] private Transform[] ConnectBoxes;
    [SerializeField] private BoxCollider[] BoxColliders;
    [SerializeField] private Transform[] TerrainChecks;
    [SerializeField] LayerMask lm;
    [SerializeField] private Transform BlockPoint;
    [SerializeField] private Transform RotationTransform;
    [SerializeField] private Quaternion[] Rotations = new Quaternion[0];
    [SerializeField] private int objID;
    Terrain terrain;
    Quaternion startRotation;
    /// <summary>
    /// Copies Rotations into an array one longer and appends RotationTransform's current local
    /// rotation. RotationId values index into this array.
    /// </summary>
    public void AddState()
    {
        Quaternion[] newRotations = new Quaternion[Rotations.Length + 1];
        for (int i = 0; i < Rotations.Length; i++)
        {
            newRotations[i] = Rotations[i];
        }

        newRotations[Rotations.Length] = RotationTransform.localRotation;
        Rotations = newRotations;
    }

    // Start is called before the first frame update
    void Start()
    {
        startRotation = RotationTransform.rotation;
    }

    /// <summary>
    /// Runs before Start, so RotationTransform is set before Start reads its rotation. The
    /// serialized renderer, marker and collider arrays are rebuilt here from the children.
    /// </summary>
    private void Awake()
    {
        List<MeshRenderer> Renderers = new List<MeshRenderer>();
        List<Transform> ConnectTransforms = new List<Transform>();
        List<BoxCollider> BoxColliders = new List<BoxCollider>();

        foreach (MeshRenderer renderer in GetComponentsInChildren<MeshRenderer>())
        {
            // Renderers whose name contains ConnectBox become hidden probes. Only renderers
            // already enabled count as meshes, so Show never turns on ones disabled at startup.
            if (renderer.name.Contains("ConnectBox"))
            {
                renderer.enabled = false;
                ConnectTransforms.Add(renderer.transform);
            }
            else
            {
                if(renderer.enabled)
                Renderers.Add(renderer);
            }
        }

        foreach (Collider col in GetComponentsInChildren<Collider>())
        {
            // Triggers report overlaps but get no collision response, so the object never pushes
            // others.
            col.isTrigger = true;
        }

        meshRenderers = Renderers.ToArray();
        ConnectBoxes = ConnectTransforms.ToArray();

        // Needs at least one enabled non-ConnectBox renderer, or index 0 throws. Its transform
        // becomes RotationTransform, or its parent when it sits deeper than a direct child.
        if (meshRenderers[0].transform.parent == transform)
        {
            RotationTransform = meshRenderers[0].transform;
        }
        else
        {
            RotationTransform = meshRenderers[0].transform.parent;
        }

        foreach (BoxCollider bc in RotationTransform.GetComponentsInChildren<BoxCollider>())
        {
            BoxColliders.Add(bc);
        }

        this.BoxColliders = BoxColliders.ToArray();
    }

    // Update is called once per frame
    public void Update()
    {
        // Moves 10×deltaTime of the remaining way each frame, about 0.17 at 60 fps, so it is
        // nearly settled within half a second. An index outside Rotations throws.
        RotationTransform.localRotation = Quaternion.Lerp(RotationTransform.localRotation, Rotations[BuildSystem.instantiate.RotationId[objID]],            Time.deltaTime * 10f);
    }

    /// <summary>
    /// Sets the selected rotation at once, skipping Update's easing.
    /// </summary>
    public void ApplyRotation()
    {
        RotationTransform.localRotation = Rotations[BuildSystem.instantiate.RotationId[objID]];
    }

    public void Show()
    {
        foreach (MeshRenderer renderer in meshRenderers)
        {
            renderer.enabled = true;
        }
    }

    public void Hide()
    {
        foreach (MeshRenderer renderer in meshRenderers)
        {
            renderer.enabled = false;
        }
    }

    /// <summary>
    /// Shared buffers for the non-allocating overlap queries; at most 255 hits per query are
    /// reported.
    /// </summary>
    Collider[] hitColliders = new Collider[255];
    public Collider[] hitBlockPoints = new Collider[255];

    [SerializeField] Transform collided;
    [SerializeField] private string ss;
    public LayerMask blocklm;

    Transform root;
    /// <summary>
    /// Returns true on the first hit whose root is neither this object nor tagged Player. For
    /// terrain, it counts only when some TerrainChecks point lies above the ground height;
    /// otherwise the scan goes on to the next hit.
    /// </summary>
    bool CheckBox(Vector3 center, Vector3 halfExtents, Quaternion orientation)
    {
        int hitcount = Physics.OverlapBoxNonAlloc(center, halfExtents, hitColliders, orientation, lm);
        for (int i = 0; i < hitcount; i++)
        {
            root = hitColliders[i].transform.root;
            // Skips hits whose root is this transform or whose root is tagged Player.
            if (root != transform && root.tag != "Player")
            {
                collided = hitColliders[i].transform;
                Terrain t = collided.GetComponent<Terrain>();

                // Collects the root name of every candidate, including terrain hits that are then
                // skipped; CheckConnect clears it.
                ss += hitColliders[i].transform.root.name + ", ";

                if (t && TerrainChecks.Length > 0)
                {
                    for (int h = 0; h < TerrainChecks.Length; h++)
                    {
                        // SampleHeight is relative to the terrain, so the terrain's y is added.
                        // Example: terrain at y 5, sample 2, point at y 8: 7 < 8, so it counts as
                        // a hit.
                        if (t.SampleHeight(TerrainChecks[h].position) + t.GetPosition().y < TerrainChecks[h].position.y)
                            return true;
                    }
                    // Every check point is at or below ground, so this terrain hit is ignored and
                    // the scan goes on.
                    continue;
                }
                return true;
            }
        }
        return false;
    }

    public bool CheckConnect()
    {
        collided = null;
        ss = string.Empty;
        for (int i = 0; i < ConnectBoxes.Length; i++)
        {
            // Uses the marker's world scale as the box's full size. The first overlapping marker
            // ends the loop; with no markers the result is false.
            if (CheckBox(ConnectBoxes[i].position, ConnectBoxes[i].lossyScale / 2f, ConnectBoxes[i].rotation))
            {
                return true;
            }
        }
        return false;
    }

    public bool CheckBlockPoint()
    {
        // Uses BlockPoint's local scale and this object's rotation, not BlockPoint's own world
        // values. Any collider on blocklm inside the box makes this true.
        return Physics.OverlapBoxNonAlloc(BlockPoint.position, BlockPoint.localScale / 2f, hitBlockPoints, transform.rotation, blocklm) > 0;
    }
}
