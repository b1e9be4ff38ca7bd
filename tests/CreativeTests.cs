/*
 * Checks, in creative mode, the piece editor (EditRampScript), the placement preview
 * (FakeObjectScript) and the level save (LevelSaveSystem) in the "Western" match scene. Each
 * fixture writes the mode to PlayerPrefs, loads the scene through the host and builds its objects
 * inactive. It fills their private fields by name with Scenes.Set and only then activates them, so
 * the scripts wake with everything wired. Editor tests drive frames with the host's mouse:
 * OnScreen turns a panel index into a pixel, Touch presses or lifts, and On and Lit read the
 * result back. Save tests spawn pieces, send OnApplicationPause or OnApplicationQuit and read the
 * JSON kept per map.
 */
using System;
using System.Linq;
using System.Reflection;
using ControlFreak2;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

public class CreativeTests : TestBase
{
    /// <summary>
    /// Passes when the two points lie within 0.001 of each other, which absorbs float error from
    /// rotations and from the save's rounding; the failure message shows both vectors.
    /// </summary>
    static void Near(Vector3 expected, Vector3 actual) => Assert.True(Vector3.Distance(expected, actual) < 0.001f, expected + " != " + actual);

    // The match scene in a mode, its first frame run.
    static void Load(int mode = 4)
    {
        // The mode goes into PlayerPrefs before the load so the scene's scripts read it as they
        // start; 4 is the mode the save tests treat as creative.
        PlayerPrefs.SetInt("Mode", mode);
        SceneManager.LoadScene("Western");
        Host.Frame();
    }

    /// <summary>
    /// With worldPositionStays false the given position stays local to the parent, and a null
    /// parent makes a root object; the layer is set before any component is added.
    /// </summary>
    static GameObject Child(string name, Transform parent, Vector3 pos, int layer = 0, params Type[] comps)
    {
        var g = new GameObject(name) { layer = layer };
        g.transform.SetParent(parent, false);
        g.transform.localPosition = pos;
        foreach (var c in comps) g.AddComponent(c);
        return g;
    }

    // ---- the piece editor, twelve panels in a row in front of the match camera (at 250, 60, 200, looking +z) ----
    static readonly Material Blue = new Material((Shader)null), Gray = new Material((Shader)null), Clear = new Material((Shader)null);

    // The editor as the builder opens it on shape id turned rotation times, after its first frame.
    static EditRampScript Editor(int rotation, int id)
    {
        Scenes.Register();
        Load();
        var g = new GameObject("RampEdit");
        // Kept inactive until setup ends, so the editor and the panels' components wake only after
        // panels, variations and the chosen shape are all set.
        g.SetActive(false);
        // Ten units in front of the camera at z 200, the depth OnScreen divides by.
        g.transform.position = new Vector3(250f, 60f, 210f);
        var panels = new Transform[12];
        for (int i = 0; i < 12; i++)
        {
            // Panels sit one unit apart from local x -5.5 to 5.5 on layer 8, the layer in the
            // editor's lm mask; colliders 0.9 wide leave a gap between neighbours.
            panels[i] = Child("Panel" + i, g.transform, new Vector3(i - 5.5f, 0f, 0f), 8, typeof(MeshRenderer), typeof(BoxCollider)).transform;
            panels[i].GetComponent<BoxCollider>().size = new Vector3(0.9f, 0.9f, 0.1f);
            // Panels 1, 4, 7 and 10 carry a Replacer with First and Second children; the same four
            // are passed below as "Replacer".
            if (i % 3 == 1)
                Scenes.Set(panels[i].gameObject.AddComponent<Replacer>(), "First", Child("First", panels[i], Vector3.zero), "Second", Child("Second", panels[i], Vector3.zero));
        }
        // Shapes: 0 flat (the corners 0, 3, 6, 9), 1 ramp, 2 what a replacer drag completes; a quarter turn moves each panel by 3.
        var vt = typeof(EditRampScript).GetNestedType("Variation", BindingFlags.NonPublic);
        // Variation is a private nested type, so the array and its items are made by reflection,
        // with Activator's nonPublic flag reaching its constructor.
        var variations = Array.CreateInstance(vt, 3);
        int[][] shapes = { new[] { 0, 3, 6, 9 }, new[] { 3, 4, 5, 6 }, new[] { 0, 1, 3, 6, 8, 9 } };
        for (int v = 0; v < 3; v++)
        {
            variations.SetValue(Activator.CreateInstance(vt, true), v);
            // Each states array holds twelve flags, true where the index is in the shape; shape 1
            // gives true at 3, 4, 5 and 6.
            vt.GetField("states").SetValue(variations.GetValue(v), Enumerable.Range(0, 12).Select(i => shapes[v].Contains(i)).ToArray());
        }
        // Rotate maps i to (i + 3) % 12. The tests expect a turned shape to show at panel i the
        // state that Rotate[i] names, so the ramp turned once lights panels 0 to 3 (panel 0 takes
        // 3, panel 3 takes 6).
        var e = Scenes.Set(g.AddComponent<EditRampScript>(), "BlueMaterial", Blue, "GrayMaterial", Gray, "TransparentMaterial", Clear, "lm", (LayerMask)(1 << 8), "Panels", panels,
            "Replacer", new[] { panels[1], panels[4], panels[7], panels[10] }, "variations", variations, "Rotate", Enumerable.Range(0, 12).Select(i => (i + 3) % 12).ToArray());
        // The shape and turn are chosen before activation, so the first frame already shows them.
        e.Set(rotation, id);
        g.SetActive(true);
        Host.Frame();
        return e;
    }

    // Where panel i shows on the 1920x1080 screen.
    static Vector3 OnScreen(int panel) => new Vector3(((panel - 5.5f) / 10f / ((float)Math.Tan(Math.PI / 6) * 16f / 9f) + 1f) * 960f, 540f, 0f);

    // One frame with the finger on a panel (pressed or held), or lifted (no panel).
    static void Touch(int panel = -1)
    {
        Host.SetMousePosition(OnScreen(panel));
        // The button is held only when a panel is named, so Touch() both moves off the panels and
        // releases.
        Host.SetMouseButton(0, panel >= 0);
        Host.Frame();
    }

    /// <summary>
    /// Reads the editor's private states flags and lists the indices that are on.
    /// </summary>
    static int[] On(EditRampScript e) => Enumerable.Range(0, 12).Where(i => Get<bool[]>(e, "states")[i]).ToArray();
    /// <summary>
    /// The material on panel i's renderer; the tests expect Blue for an on panel and Gray for an
    /// off one.
    /// </summary>
    static Material Lit(int panel) => GameObject.Find("Panel" + panel).GetComponent<MeshRenderer>().sharedMaterial;
    static GameObject Blocker => Get<GameObject>(GuiManager.instance, "ButtonBlocker");
    static GameObject Preview(EditRampScript e) => Get<GameObject>(e, "FakeObj");

    [Fact]
    public void DrawingOverPanelsReshapesThePiece()
    {
        var e = Editor(1, 1); // the ramp turned a quarter
        Assert.Equal(new[] { 0, 1, 2, 3 }, On(e));
        // Blue marks the on panels 0, 1 and 3, and Gray the off ones 4, 6 and 9.
        Assert.Equal(new[] { Blue, Blue, Blue, Gray, Gray, Gray }, new[] { 0, 1, 3, 4, 6, 9 }.Select(Lit));
        // Replacer panel 1 is on and shows its First child; replacer panel 4 is off and neither of
        // its children is found.
        Assert.True(GameObject.Find("Panel1/First").activeSelf);
        Assert.Null(GameObject.Find("Panel4/First") ?? GameObject.Find("Panel4/Second"));
        var preview = Preview(e);
        // The preview is a clone of the Ramp prefab, turned 90° for the one quarter turn, with no
        // colliders, network view or building scripts, and it is drawn in the Clear material.
        Assert.Equal("Ramp(Clone)", preview.name);
        Assert.Equal(90f, preview.transform.eulerAngles.y, 3);
        Assert.Empty(preview.GetComponentsInChildren<Collider>());
        Assert.Null(preview.GetComponent<PhotonView>() ?? preview.GetComponent<BuildObjScript>() ?? (Component)preview.GetComponent<ColliderStart>() ?? preview.GetComponent<BuildingAnimator>());
        Assert.Same(Clear, preview.GetComponentInChildren<MeshRenderer>().sharedMaterial);

        Touch(3); // a press away from the build tick starts an empty shape
        // A drawing press shows the GuiManager's button blocker and blocks the ControlFreak2 input
        // rig; both are cleared again on release.
        Assert.True(Blocker.activeSelf);
        Assert.True(CF2Input.activeRig.blockInput);
        Assert.Equal(new[] { 3 }, On(e));
        Touch(5); // 4 lies between
        Touch(6);
        Assert.Equal(new[] { 3, 4, 5, 6 }, On(e));
        Touch(); // the ramp, unturned
        // Panels 3 to 6 form shape 1 in its own orientation, so the release picks id 1 with
        // rotation 0 and the preview turns back to 0°.
        Assert.Equal((1, 0), (e.id, e.rotationID));
        Assert.False(Blocker.activeSelf || CF2Input.activeRig.blockInput);
        Assert.Equal(0f, Preview(e).transform.eulerAngles.y, 3);
    }

    [Fact]
    public void UnmatchedShapesArePutBackAndTheBuildTickIsLeftAlone()
    {
        var e = Editor(1, 1);
        // Puts the build tick on panel 0's screen point; a press there must not start a drawing,
        // and the shape stays as it was.
        GuiManager.instance.BuildTick.position = OnScreen(0);
        Touch(0);
        Assert.False(Blocker.activeSelf);
        Assert.Equal(new[] { 0, 1, 2, 3 }, On(e));
        Touch();
        // Moves the tick back off the panels for the rest of the test.
        GuiManager.instance.BuildTick.position = Vector3.zero;

        Touch(0); // one panel alone matches no shape in any turn
        Assert.Equal(new[] { 0 }, On(e));
        Touch();
        // The release restores the shape from before the drag, id 1 with one turn, and leaves no
        // blocker.
        Assert.Equal(new[] { 0, 1, 2, 3 }, On(e));
        Assert.Equal((1, 1), (e.id, e.rotationID));
        Assert.False(Blocker.activeSelf);

        Touch(6); // switched off mid-drag: ended the same way, the preview gone
        var preview = Preview(e);
        e.gameObject.SetActive(false);
        Host.Frame();
        Assert.Equal(new[] { 0, 1, 2, 3 }, On(e));
        Assert.False(Blocker.activeSelf || CF2Input.activeRig.blockInput);
        // Compared with == rather than Assert.Null: the destroyed preview equals null through
        // UnityEngine.Object's operator, while the reference itself stays set.
        Assert.True(preview == null);
    }

    [Fact]
    public void AReplacerPressFillsBothSidesAndCompletesATurnedShape()
    {
        // Shape 2 turned three times shows at 0, 3, 4, 6, 9 and 11: panel i then takes the
        // unturned state at (i + 9) % 12, so panel 4 takes index 1, which shape 2 holds.
        var e = Editor(3, 2);
        Assert.Equal(new[] { 0, 3, 4, 6, 9, 11 }, On(e));
        Touch(4);
        // Pressing replacer panel 4 starts the drawing with panels 3 and 6 on and the replacer lit
        // blue, and the blocker shows as for any drawing press.
        Assert.Equal(new[] { 3, 6 }, On(e));
        Assert.Same(Blue, Lit(4));
        Assert.True(Blocker.activeSelf);
        Touch(0); // the next panel completes shape 2 about the replacer
        Touch();
        // Adding panel 0 and releasing gives shape 2 unturned, id 2 with rotation 0, and its
        // preview is a clone of the Wall prefab.
        Assert.Equal(new[] { 0, 1, 3, 6, 8, 9 }, On(e));
        Assert.Equal((2, 0), (e.id, e.rotationID));
        Assert.Equal("Wall(Clone)", Preview(e).name);
    }

    // ---- a placement preview away from everything, on layer 9; its block point checks layer 10 ----
    static FakeObjectScript MakePreview()
    {
        Scenes.Register();
        Load();
        var g = new GameObject("FakeWall");
        g.SetActive(false);
        // With the root at y 5, the model's ConnectBox sits at y 3.5, the TerrainCheck at y 4 and
        // the BlockPoint at (100, 5, 102); the tests place their boxes against these points.
        g.transform.position = new Vector3(100f, 5f, 100f);
        var model = Child("Model", g.transform, Vector3.zero, 9, typeof(MeshRenderer), typeof(BoxCollider));
        model.GetComponent<BoxCollider>().size = new Vector3(2f, 2f, 0.2f);
        Child("ConnectBox", model.transform, new Vector3(0f, -1.5f, 0f), 0, typeof(MeshRenderer));
        var block = Child("BlockPoint", g.transform, new Vector3(0f, 0f, 2f));
        block.transform.localScale = Vector3.one * 0.5f;
        // The three Rotations are 0°, 90° and 180° about y; the tests choose among them through
        // BuildSystem.instantiate.RotationId at index 1, this preview's objID.
        var f = Scenes.Set(g.AddComponent<FakeObjectScript>(), "blocklm", (LayerMask)(1 << 10), "lm", (LayerMask)(1 << 9), "BlockPoint", block.transform, "objID", 1,
            "TerrainChecks", new[] { Child("TerrainCheck", g.transform, new Vector3(0f, -1f, 0f)).transform },
            "Rotations", new[] { Quaternion.identity, Quaternion.Euler(0f, 90f, 0f), Quaternion.Euler(0f, 180f, 0f) });
        // Activated last, so the script wakes with every field set.
        g.SetActive(true);
        return f;
    }

    /// <summary>
    /// A root object with only a BoxCollider on the given layer; its size stays the collider's
    /// default unless a test changes it.
    /// </summary>
    static GameObject Box(Vector3 pos, int layer) => Child("Box", null, pos, layer, typeof(BoxCollider));

    [Fact]
    public void PreviewTurnsShowsAndProbesItsPlace()
    {
        var f = MakePreview();
        var mesh = GameObject.Find("FakeWall/Model").GetComponent<MeshRenderer>();
        var probe = GameObject.Find("Model/ConnectBox").GetComponent<MeshRenderer>();
        // Waking turns the model's collider into a trigger.
        Assert.True(mesh.GetComponent<BoxCollider>().isTrigger);
        f.Hide();
        // Hide and Show switch the model's renderer, while the ConnectBox renderer stays off after
        // Show.
        Assert.False(mesh.enabled);
        f.Show();
        Assert.True(mesh.enabled);
        Assert.False(probe.enabled);

        // Choosing rotation 1 targets 90°; one frame turns the model only part of the way, and two
        // more seconds finish the turn.
        BuildSystem.instantiate.RotationId[1] = 1;
        Host.Frame();
        Assert.InRange(mesh.transform.eulerAngles.y, 5f, 30f); // easing
        Host.Run(2f);
        Assert.Equal(90f, mesh.transform.eulerAngles.y, 1);
        BuildSystem.instantiate.RotationId[1] = 2;
        // ApplyRotation jumps straight to Rotations[2], 180°, with no easing.
        f.ApplyRotation();
        Assert.Equal(180f, mesh.transform.eulerAngles.y, 3);
        // AddState appends the model's current local rotation as a fourth entry.
        f.AddState();
        Assert.Equal(mesh.transform.localRotation, Get<Quaternion[]>(f, "Rotations")[3]);

        Assert.False(f.CheckConnect()); // its own collider touches the probe
        // A box at the probe point tagged Player does not count as a connection.
        Box(new Vector3(100f, 3.5f, 100f), 9).tag = "Player";
        Assert.False(f.CheckConnect());
        // An untagged box on layer 9, half a unit off the probe, does count.
        Box(new Vector3(100f, 3.5f, 100.5f), 9);
        Assert.True(f.CheckConnect());

        // Nothing is on layer 10 at the block point yet; the next box sits exactly on it.
        Assert.False(f.CheckBlockPoint());
        Box(new Vector3(100f, 5f, 102f), 10);
        Assert.True(f.CheckBlockPoint());
    }

    [Fact]
    public void TerrainConnectsOnlyBelowACheckPoint()
    {
        var f = MakePreview();
        var ground = Box(new Vector3(100f, 0f, 100f), 9);
        ground.AddComponent<Terrain>();
        // A box 8 high centred at y 0 reaches from -4 to 4, so its top face meets the check point
        // at y 4; the comments below compare the ground's own y with the check point's.
        ground.GetComponent<BoxCollider>().size = new Vector3(40f, 8f, 40f);
        Assert.True(f.CheckConnect()); // the check point (y 4) is above the ground (y 0)
        ground.transform.position = new Vector3(100f, 4.5f, 100f);
        Assert.False(f.CheckConnect()); // now it is buried
        Box(new Vector3(100f, 3.5f, 100.5f), 9);
        Assert.True(f.CheckConnect()); // a wall there still counts
    }

    // ---- the match scene with a house of two pieces (the Roof hangs on the Wall), its DestroyHelper and effect Pool ----
    static void RegisterTown()
    {
        // Replaces the builder for "Western" with one that runs the usual scene and then adds a
        // small town, kept inactive until every part is wired.
        Host.RegisterScene("Western", () =>
        {
            Scenes.Western();
            var town = new GameObject("Town");
            town.SetActive(false);
            var g = Child("House1", town.transform, new Vector3(300f, 0f, 300f), 0, typeof(MeshFilter), typeof(PhotonView));
            g.GetComponent<MeshFilter>().sharedMesh = new Mesh();
            var m = g.AddComponent<MergeMesh>();
            // Wall and Roof are empty children at the house's origin.
            m.Meshtrans = new[] { "Wall", "Roof" }.Select(n => Child(n, g.transform, Vector3.zero).transform).ToArray();
            // Each piece lists (mid, id) pairs: the Wall's pair (0, 1) is the Roof, and the Roof's
            // pair (0, 0) is the Wall it hangs on.
            m.connections = new[] { new MergeMesh.Connections { mid = new[] { 0 }, id = new[] { 1 } }, new MergeMesh.Connections { mid = new[] { 0 }, id = new[] { 0 } } };
            m.MeshConnectCount = new[] { 1, 1 };
            // One LOD entry that lists no submesh index data, shared by MeshTrisIndex and
            // MeshTrisM.
            var noTriangles = new[] { new MergeMesh.IntW2 { i = new MergeMesh.IntW[0] } };
            // The house loads synchronously; MeshRandomPoints holds 14 zero points, seven per
            // piece, as House in DestructionTests builds them.
            Scenes.Set(m, "isAsync", false, "Lods", new Mesh[1], "MeshTrisIndex", noTriangles, "MeshTrisM", noTriangles, "MeshNames", new[] { "Wall", "Roof" },
                "noDestroy", new string[0], "MeshHealth", new[] { 1f, 1f }, "MeshMaxHealth", new[] { 1f, 1f }, "MeshRandomPoints", new Vector3[14]);
            Child("DestroyHelper", town.transform, Vector3.zero, 0, typeof(DestroyHelper)).GetComponent<DestroyHelper>().mergeMeshes = new[] { m };
            // All five prefab slots of the Pool hold the Dust effect, so every effect kind spawns
            // the same object.
            Scenes.Set(Child("Pool", town.transform, Vector3.zero, 0, typeof(Pool)).GetComponent<Pool>(), "Prefabs", Enumerable.Repeat(Resources.Load<GameObject>("Dust"), 5).ToArray());
            town.SetActive(true);
        });
    }

    /// <summary>
    /// Parses the JSON that a save writes under "SaveLevel" plus the map number.
    /// </summary>
    static LevelSaveSystem.SaveClass Saved(int map) => JsonUtility.FromJson<LevelSaveSystem.SaveClass>(PlayerPrefs.GetString("SaveLevel" + map));

    [Fact]
    public void CreativeLevelIsSavedOnPauseAndRebuiltOnTheNextStart()
    {
        RegisterTown();
        // Map 2, so the save goes to "SaveLevel2".
        PlayerPrefs.SetInt("CurrentMap", 2);
        Load();
        var bs = BuildSystem.instantiate;
        bs.SpawnObject(1, 0, 0, new Vector3(2.5f, 1.7f, 7.5f), Quaternion.Euler(0f, 90f, 0f)); // a wall in cell (1, 1, 2)
        bs.SpawnObject(0, 0, 1, new Vector3(7.5f, 5.1f, 2.5f), Quaternion.Euler(0f, 175f, 0f)); // the ramp shape in cell (2, 2, 1), about a half turn
        // The third piece is flagged noSave, and the saved lists hold only the first two pieces.
        bs.SpawnObject(2, 0, 0, new Vector3(2.5f, 1.7f, 2.5f), Quaternion.identity).GetComponent<BuildObjScript>().noSave = true;
        var house = Object.FindObjectOfType<MergeMesh>();
        house.Damage(200f, house.Meshtrans[0].gameObject, true); // the Wall falls, the Roof is pending
        var car = GameObject.Find("Car").transform;
        car.position = new Vector3(12.3456f, 0.5f, 7f);
        car.eulerAngles = new Vector3(0f, 33.3333f, 0f);
        Host.Send("OnApplicationPause", true);

        var sc = Saved(2);
        // Read in order: IDs 1 and 0, vIDs 0 and 1, cells (1, 1, 2) and (2, 2, 1), and quarter
        // turns 1 and 2, the 175° yaw counted as a half turn.
        Assert.Equal(new[] { 1, 0, 0, 1, 1, 1, 2, 2, 2, 1, 1, 2 }, sc.buildIDs.Concat(sc.buildvIDs).Concat(sc.buildPoses).Concat(sc.buildRotations));
        // The single house entry holds its name and a 0 in each of its d and c lists.
        Assert.Equal("House1 0 0", string.Join(" ", sc.houses.Single().n, sc.houses[0].d.Single(), sc.houses[0].c.Single()));
        // Vehicle position and yaw are stored as rounded thousandths: 12.3456 becomes 12346, 0.5
        // becomes 500 and 33.3333 becomes 33333.
        Assert.Equal(new[] { 12346, 500, 7000, 0, 33333, 0 }, sc.VehiclePoses.Concat(sc.VehiclesRotations));

        // Loading the same scene again, still in mode 4 on map 2, must rebuild everything from
        // that save.
        SceneManager.LoadScene("Western");
        Host.Frame();
        var pieces = Object.FindObjectsOfType<BuildObjScript>();
        // Pieces come back in save order, without the noSave one.
        Assert.Equal(new[] { "Wall(Clone)", "Ramp(Clone)" }, pieces.Select(p => p.name));
        Assert.Equal((0, 1), (pieces[1].id, pieces[1].vID));
        Near(new Vector3(2.5f, 1.7f, 7.5f), pieces[0].transform.position);
        Near(new Vector3(7.5f, 5.1f, 2.5f), pieces[1].transform.position);
        // The 175° yaw comes back as a whole half turn, 180°.
        Assert.Equal(new[] { 90, 180 }, pieces.Select(p => Mathf.RoundToInt(p.transform.eulerAngles.y)));
        house = Object.FindObjectOfType<MergeMesh>();
        // The Wall is gone at once, and the Roof stands until the Wall's pending fall reaches it.
        Assert.True(!house.Meshtrans[0] && house.Meshtrans[1]);
        Host.Run(2.1f); // the pending Wall brings the Roof down
        Assert.False(house.Meshtrans[1]);
        car = GameObject.Find("Car").transform;
        // The car returns at the rounded values: 12346 thousandths give 12.346.
        Near(new Vector3(12.346f, 0.5f, 7f), car.position);
        Near(new Vector3(0f, 33.333f, 0f), car.eulerAngles);
    }

    [Fact]
    public void OnlyCreativeSavesAfterItsLoadAndEachMapKeepsItsOwn()
    {
        // Mode 4 is set before the bare LevelSaveSystem wakes.
        PlayerPrefs.SetInt("Mode", 4);
        var early = new GameObject("LevelSave"); // awake but not started: a quit saves nothing
        early.SetActive(false);
        // An empty vehicle list is the only field it needs to wake.
        Scenes.Set(early.AddComponent<LevelSaveSystem>(), "Vehicles", new Transform[0]);
        early.SetActive(true);
        Host.Send("OnApplicationQuit");
        // Without a start, nothing is written under the map 0 key.
        Assert.False(PlayerPrefs.HasKey("SaveLevel0"));

        Scenes.Register();
        PlayerPrefs.SetInt("CurrentMap", 2);
        Load();
        BuildSystem.instantiate.SpawnObject(1, 0, 0, new Vector3(2.5f, 1.7f, 7.5f), Quaternion.identity);
        Host.Send("OnApplicationQuit");
        // Kept so the last step can show that a save attempt in another mode leaves map 2's entry
        // untouched.
        var map2 = PlayerPrefs.GetString("SaveLevel2");
        Assert.Single(Saved(2).buildIDs);

        PlayerPrefs.SetInt("CurrentMap", 3); // another map: map 2's pieces stay away
        Load();
        // Map 3 has no save of its own, so none of map 2's pieces are built there.
        Assert.Empty(Object.FindObjectsOfType<BuildObjScript>());
        Host.Send("OnApplicationQuit");
        Assert.Empty(Saved(3).buildIDs);

        PlayerPrefs.SetInt("CurrentMap", 2); // another mode: no load, no save
        Load(1);
        // Mode 1 builds no pieces although map 2 has a save.
        Assert.Empty(Object.FindObjectsOfType<BuildObjScript>());
        BuildSystem.instantiate.SpawnObject(2, 0, 0, Vector3.zero, Quaternion.identity);
        Host.Send("OnApplicationPause", true);
        // The pause in mode 1 writes nothing, so map 2's saved string is unchanged.
        Assert.Equal(map2, PlayerPrefs.GetString("SaveLevel2"));
    }
}
