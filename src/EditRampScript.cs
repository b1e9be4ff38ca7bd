/*
 * Lets the player reshape a build piece by dragging across clickable panels. Dragging sets entries
 * in states, and each UpdateStates call recolours the panels, configures the Replacer children and
 * respawns a transparent preview. On release the new shape is kept only if isValid can match it to
 * a variation under some quarter turn. Otherwise it is rolled back to lastStates, the copy taken
 * when the drag began. While a drag is active, GUI input is blocked; it is unblocked on release or
 * in OnDisable.
 */
using System.Collections.Generic;
using UnityEngine;

public class EditRampScript : MonoBehaviour
{
    [SerializeField] Material BlueMaterial;
    [SerializeField] Material RedMaterial;
    [SerializeField] Material GrayMaterial;
    [SerializeField] Material TransparentMaterial;
    [SerializeField] Types type;
    [SerializeField] LayerMask lm;
    /// <summary>
    /// Replacer entries are handled only inside the loop over Panels, so a Replacer transform acts
    /// only if it also appears in Panels, and its index i there is a panel index.
    /// </summary>
    [SerializeField] Transform[] Panels, Replacer;
    MeshRenderer[] PanelsMRs;
    [SerializeField] bool[] states;
    /// <summary>
    /// Allowed shapes; isValid compares states against each one, and the matching index becomes id.
    /// </summary>
    [SerializeField] Variation[] variations;
    /// <summary>
    /// Permutation applied as new[i] = old[Rotate[i]]; Set and isValid both count one application
    /// as one quarter turn.
    /// </summary>
    [SerializeField] int[] Rotate;
    /// <summary>
    /// Index of the variation last matched or set; stays -1 until then and is left unchanged when
    /// isValid finds no match.
    /// </summary>
    public int id = -1;
    /// <summary>
    /// Copy of states taken when a drag starts, restored when the finished shape matches no
    /// variation.
    /// </summary>
    bool[] lastStates;
    GameObject FakeObj;
    enum Types { Plane, Ramp, Wall, Roof };
    Material nowMaterial;
    bool[] variationStates;
    bool matches;
    public int rotationID;
    /// <summary>
    /// Panel indices already applied in the current drag, so each panel takes effect once per drag;
    /// cleared on every mouse press.
    /// </summary>
    List<int> touched = new List<int>();
    /// <summary>
    /// True from a drag's starting press until release or OnDisable.
    /// </summary>
    bool onTouch;
    int isReplacer;
    /// <summary>
    /// Panel index last applied, or the index of the Replacer pressed to start the drag.
    /// </summary>
    int lastState;
    /// <summary>
    /// Rebuilt in Start from the Replacer transforms, so serialized contents are replaced.
    /// </summary>
    [SerializeField] private Replacer[] ReplacerR;
    /// <summary>
    /// Set when the drag started on a Replacer; the next new panel finishes the shape in one step.
    /// </summary>
    private bool onReplacer;

    [System.Serializable]
    class Variation
    {
        public bool[] states;
    }

    void Start()
    {
        // The renderers and ReplacerR must be filled before UpdateStates runs, since it indexes
        // PanelsMRs up to 11 and ReplacerR up to 3.
        PanelsMRs = new MeshRenderer[Panels.Length];
        for (int i = 0; i < Panels.Length; i++)
        {
            PanelsMRs[i] = Panels[i].GetComponent<MeshRenderer>();
        }

        lastStates = new bool[states.Length];
        for (int i = 0; i < states.Length; i++)
        {
            lastStates[i] = states[i];
        }

        ReplacerR = new Replacer[Replacer.Length];

        for (int i = 0; i < Replacer.Length; i++)
        {
            ReplacerR[i] = Replacer[i].GetComponent<Replacer>();
        }

        UpdateStates();
    }

    /// <summary>
    /// Loads variation _id into states and turns it _rotationID quarter turns. It does not call
    /// UpdateStates, so the panels and preview only change at the next refresh.
    /// </summary>
    public void Set(int _rotationID, int _id)
    {

        states = new bool[variations[_id].states.Length];
        System.Array.Copy(variations[_id].states, states, states.Length);

        bool[] snapshot = new bool[states.Length];

        // Applies the Rotate permutation once per quarter turn. Each pass reads from the snapshot,
        // so values written earlier in the pass do not feed later indices.
        for (int x = 0; x < _rotationID; x++)
        {
            for (int i = 0; i < states.Length; i++)
            {
                snapshot[i] = states[i];
            }
            for (int i = 0; i < states.Length; i++)
            {
                states[i] = snapshot[Rotate[i]];
            }
        }

        rotationID = _rotationID;
        id = _id;
    }

    /// <summary>
    /// Tries the current states and three rotated copies against every variation, taking the first
    /// match. Only the first variationStates.Length entries are compared. The fields matches and
    /// variationStates serve as scratch space. On failure id and rotationID keep their old values.
    /// </summary>
    bool isValid()
    {
        bool isOk = false;

        bool[] nowStates = new bool[states.Length];
        for (int i = 0; i < states.Length; i++)
        {
            nowStates[i] = states[i];
        }

        for (int x = 0; x < 4; x++)
        {
            for (int i = 0; i < variations.Length; i++)
            {
                matches = true;
                variationStates = variations[i].states;
                for (int a = 0; a < variationStates.Length; a++)
                {
                    if (variationStates[a] != nowStates[a])
                    {
                        matches = false;
                        break;
                    }
                }
                if (matches)
                {
                    // A match after x turns gives rotationID (4 - x) % 4: one turn gives 3, none
                    // gives 0. Set turning that variation rotationID more times then completes
                    // four turns, which gives back the current states when Rotate returns to the
                    // start after four applications.
                    rotationID = (4 - x) % 4;
                    isOk = true;
                    id = i;
                    break;
                }
            }
            if (isOk) break;
            // Snapshot before rotating, so each read comes from the unrotated array rather than
            // from values just written.
            bool[] buffer = new bool[nowStates.Length];
            for (int i = 0; i < buffer.Length; i++)
            {
                buffer[i] = nowStates[i];
            }
            for (int i = 0; i < nowStates.Length; i++)
            {
                nowStates[i] = buffer[Rotate[i]];
            }
        }
        return isOk;
    }

    void UpdateStates()
    {
        // The result is ignored, so an unmatched shape keeps the last matched id and rotationID
        // for the preview.
        isValid();


        nowMaterial = BlueMaterial;

        // The first entry of each three-entry group drives its own panel: blue when set, gray when
        // not.
        for (int i = 0; i < 4; i++)
        {
            PanelsMRs[i * 3].material = states[i * 3] ? nowMaterial : GrayMaterial;
        }
        for (int i = 0; i < 4; i++)
        {
            // (i + 1) % 4 * 3 is the first entry of the next group, wrapping back to 0; for i = 3
            // the middle panel is blue only if states[9] and states[0] are both set.
            if (states[i * 3] && states[(i + 1) % 4 * 3])
            {
                PanelsMRs[i * 3 + 1].material = nowMaterial;
            }
            else
            {
                PanelsMRs[i * 3 + 1].material = GrayMaterial;
            }

            // The middle entry takes priority over the last; with neither set, both Replacer flags
            // are cleared.
            if (states[i * 3 + 1])
            {
                ReplacerR[i].Set(true, false);
            }
            else if (states[i * 3 + 2])
            {
                ReplacerR[i].Set(false, true);
            }
            else
            {
                ReplacerR[i].Set(false, false);

                // For variation ids 6 and 4, a group with neither flag keeps its middle panel gray
                // even when both neighbouring first entries are set.
                if (id == 6 || id == 4)
                {
                    PanelsMRs[i * 3 + 1].material = GrayMaterial;
                }

            }
        }

        // The old preview is removed before the new one is spawned, so only one exists at a time.
        if (FakeObj) Destroy(FakeObj);

        // The preview uses the matched variation id, turned 90 degrees about Y for each quarter
        // turn in rotationID.
        FakeObj = BuildSystem.instantiate.SpawnSimpleObject(0, id, transform.position, Quaternion.Euler(0f, 90 * rotationID, 0f));

        // Behaviours, the PhotonView and every collider are removed, so the copy is only a visual
        // mesh, and its renderers all get TransparentMaterial.
        Destroy(FakeObj.GetComponent<BuildObjScript>());
        Destroy(FakeObj.GetComponentInChildren<Animator>());
        Destroy(FakeObj.GetComponentInChildren<ColliderStart>());
        Destroy(FakeObj.GetComponentInChildren<BuildingAnimator>());
        Destroy(FakeObj.GetComponent<PhotonView>());

        foreach (Collider c in FakeObj.GetComponentsInChildren<Collider>()) Destroy(c);

        foreach (MeshRenderer m in FakeObj.GetComponentsInChildren<MeshRenderer>()) m.material = TransparentMaterial;
    }
    void Update()
    {
        // A new press starts a new drag, so panels touched in the previous drag can be applied
        // again.
        if (Input.GetMouseButtonDown(0))
        {
            touched.Clear();
        }

        if (Input.GetMouseButton(0))
        {
            RaycastHit hit;

            // Ray from the main camera through the pointer, up to 100 units, hitting only layers
            // in lm.
            if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, 100f, lm) && hit.collider != null)
            {
                for (int i = 0; i < Panels.Length; i++)
                {
                    if (!touched.Contains(i) && Panels[i] == hit.transform)
                    {
                        // Finishes a drag that began on a Replacer. Every index goes into touched,
                        // so nothing else changes until release. Every group's first entry is set,
                        // plus (lastState + 4) % 12 and lastState - 3 wrapped into 0..11; for
                        // lastState 4 that sets entries 8 and 1.
                        if (onReplacer)
                        {
                            for (int n = 0; n < states.Length; n++)
                            {
                                touched.Add(n);
                            }

                            for (int x = 0; x < 4; x++)
                            {
                                states[x * 3] = true;
                            }

                            states[(lastState + 4) % 12] = true;

                            int nn = lastState - 3;

                            if (nn < 0) nn += 12;

                            states[nn] = true;

                            UpdateStates();

                            break;
                        }

                        isReplacer = -1;
                        for (int x = 0; x < Replacer.Length; x++)
                        {
                            if (Replacer[x] == hit.transform)
                            {
                                isReplacer = x;
                                break;
                            }
                        }

                        // A normal panel, not a Replacer.
                        if (isReplacer == -1)
                        {
                            if (Input.GetMouseButtonDown(0))
                            {
                                // A press within 32.5 pixels of the BuildTick button does not
                                // start a drag, so tapping that button does not edit the shape.
                                if (Vector2.Distance(Input.mousePosition, GuiManager.instance.BuildTick.position) > 32.5f)
                                {
                                    GuiManager.instance.ShowButtonBlocker(true);
                                    ControlFreak2.CF2Input.activeRig.blockInput = true;

                                    // The shape is saved for rollback and then cleared, so the
                                    // drag draws a new shape from empty.
                                    for (int n = 0; n < states.Length; n++)
                                    {
                                        lastStates[n] = states[n];
                                        states[n] = false;
                                    }

                                    onTouch = true;

                                    lastState = i;
                                }
                            }

                            if (onTouch)
                            {
                                // Moving to a new panel also sets the entry between it and the
                                // previous one. From 3 to 6 it sets 5, from 6 to 3 it sets 4, from
                                // 9 to 0 it sets 11, and from 0 to 9 it sets 10.
                                if (lastState != i)
                                {
                                    if (lastState == 9 && i == 0)
                                    {
                                        states[lastState + 2] = true;
                                    }
                                    else if (lastState == 0 && i == 9)
                                    {
                                        states[i + 1] = true;
                                    }
                                    else if (lastState < i)
                                    {

                                        states[i - 1] = true;

                                    }
                                    else
                                    {

                                        states[i + 1] = true;

                                    }
                                    states[i] = true;
                                }

                                states[i] = true;

                                touched.Add(i);

                                UpdateStates();

                                lastState = i;
                            }
                            break;
                        }

                        // A press on a Replacer at index i sets entries i - 1 and (i + 2) % 12 and
                        // marks i, i + 1 and those two as touched. For i = 4 it sets 3 and 6 and
                        // touches 3, 4, 5 and 6.
                        if (Input.GetMouseButtonDown(0))
                        {
                            if (Vector2.Distance(Input.mousePosition, GuiManager.instance.BuildTick.position) > 32.5f)
                            {
                                GuiManager.instance.ShowButtonBlocker(true);
                                ControlFreak2.CF2Input.activeRig.blockInput = true;

                                for (int n = 0; n < states.Length; n++)
                                {
                                    lastStates[n] = states[n];
                                    states[n] = false;
                                }

                                onTouch = true;

                                int nn = i - 1, mm = (i + 2) % 12;

                                touched.Add(i);
                                touched.Add(i + 1);
                                touched.Add(nn);
                                touched.Add(mm);

                                states[nn] = true;
                                states[mm] = true;

                                onReplacer = true;

                                UpdateStates();

                                lastState = i;
                            }
                        }

                        break;
                    }
                }
            }
        }
        else
        {
            // On release a shape that matches no variation is replaced by lastStates; a matched
            // shape stays, with id and rotationID updated by isValid.
            if (onTouch)
            {
                if (!isValid())
                {
                    for (int i = 0; i < states.Length; i++)
                    {
                        states[i] = lastStates[i];
                    }
                    UpdateStates();
                }

                onTouch = false;
                onReplacer = false;
                GuiManager.instance.ShowButtonBlocker(false);
                ControlFreak2.CF2Input.activeRig.blockInput = false;
            }
        }

        // Pulses the preview tint alpha between -0.2 and 0.3 with a period of about 3.14 seconds,
        // writing to the TransparentMaterial asset every frame.
        TransparentMaterial.SetColor("_TintColor", new Color(0.038f, 0.038f, 0.038f, 0.05f + 0.25f * Mathf.Sin(Time.time * 2f)));
    }

    /// <summary>
    /// Runs the same end-of-drag rollback and input unblock as a mouse release, then removes the
    /// preview.
    /// </summary>
    void OnDisable()
    {
        if (onTouch)
        {
            if (!isValid())
            {
                for (int i = 0; i < states.Length; i++)
                {
                    states[i] = lastStates[i];
                }
                UpdateStates();
            }

            onTouch = false;
            onReplacer = false;
            GuiManager.instance.ShowButtonBlocker(false);
            ControlFreak2.CF2Input.activeRig.blockInput = false;
        }



        if (FakeObj) Destroy(FakeObj);
    }
}
