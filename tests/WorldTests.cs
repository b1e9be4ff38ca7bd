/*
 * Exercises the scene scripts as xunit facts driven frame by frame through Host: LOD swapping and
 * async LOD loading, lightmap appending, moving scenery, mesh tools, face animation, Modo's mode
 * cycling, transparency capture and protected prefs. Most objects are built inactive, get their
 * fields wired (often by name through Scenes.Set), and are only then activated, so the scripts'
 * Awake and OnEnable see the wired values, as after a scene load. Tests that write files run
 * inside a temporary working directory that is restored and deleted afterwards. Scripts that only
 * log are checked through the text Output captures.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class WorldTests : TestBase
{
    /// <summary>An inactive object with these components: wire them, then SetActive(true) as a scene load would.</summary>
    private static GameObject Obj(string name, params Type[] comps)
    {
        var g = new GameObject(name);
        // Deactivating before AddComponent holds back Awake and OnEnable until the caller has set
        // fields and calls SetActive(true).
        g.SetActive(false);
        foreach (var t in comps) g.AddComponent(t);
        return g;
    }

    private static Camera MainCamera()
    {
        var cam = Make<Camera>("Main Camera");
        // Camera.main finds a camera by the MainCamera tag, and this camera starts at the origin.
        cam.tag = "MainCamera";
        return cam;
    }

    private static void InTempDir(Action<string> act)
    {
        var old = Environment.CurrentDirectory;
        // CreateTempSubdirectory makes a new, uniquely named directory, so the relative paths the
        // capture scripts write land inside it.
        var dir = Directory.CreateTempSubdirectory("world").FullName;
        Environment.CurrentDirectory = dir;
        // The finally block restores the old working directory before deleting, so a failing act
        // leaves no files behind and does not strand later tests in a deleted directory.
        try { act(dir); } finally { Environment.CurrentDirectory = old; Directory.Delete(dir, true); }
    }

    /// <summary>
    /// Each level is a distinct Mesh instance, so Assert.Same can tell which level a renderer
    /// holds.
    /// </summary>
    private static Mesh[] Meshes(int n) => Enumerable.Range(0, n).Select(i => new Mesh { name = "lod" + i }).ToArray();

    /// <summary>A LodScript on a plain or skinned mesh at pos, squared distances 100, 400, 1000.</summary>
    private static LodScript MakeLod(Vector3 pos, Mesh[] lods, bool skinned, Material mat, params (string, object)[] fields)
    {
        // The object stays inactive until the end, so LodScript sees Lods, distances and the extra
        // fields before it first runs.
        var g = Obj("Lod");
        g.transform.position = pos;
        Renderer r;
        // A skinned object holds its mesh on the SkinnedMeshRenderer, a plain one on a MeshFilter,
        // and Shown reads it back from the same place.
        if (skinned) { var s = g.AddComponent<SkinnedMeshRenderer>(); s.sharedMesh = lods[0]; r = s; }
        else { g.AddComponent<MeshFilter>().sharedMesh = lods[0]; r = g.AddComponent<MeshRenderer>(); }
        r.sharedMaterials = new[] { mat };
        var lod = g.AddComponent<LodScript>();
        lod.Lods = lods;
        // These thresholds are compared with squared camera distance: an object 12 units away
        // gives 144, past 100 but under 400, so it shows lods[1].
        lod.distances = new float[] { 100, 400, 1000 };
        foreach (var f in fields) Scenes.Set(lod, f.Item1, f.Item2);
        g.SetActive(true);
        return lod;
    }

    /// <summary>
    /// The SkinnedMeshRenderer is checked first because a skinned LOD has no MeshFilter.
    /// </summary>
    private static Mesh Shown(LodScript l) => l.GetComponent<SkinnedMeshRenderer>() ? l.GetComponent<SkinnedMeshRenderer>().sharedMesh : l.GetComponent<MeshFilter>().sharedMesh;

    [Fact]
    public void LodSwapsMeshByCameraDistance()
    {
        var cam = MainCamera().transform;
        var lods = Meshes(3);
        var mat = new Material(Shader.Find("Standard")) { name = "Wood" };
        var plain = MakeLod(new Vector3(0, 0, 12), lods, false, mat, ("MaterialLod", true));   // 144
        var far = MakeLod(new Vector3(0, 0, 40), lods, false, mat, ("MaterialLod", true));     // 1600: past every range
        var skinned = MakeLod(new Vector3(0, 0, 12), lods, true, mat, ("Multiplier", 2f));     // 144 < 100 x 2
        // With MaterialLod set, the far object at its last level is expected to get a material
        // with the Mobile/Diffuse shader, while plain at level 1 keeps the original material.
        Host.Run(0.2f);
        Assert.Same(lods[1], Shown(plain));
        Assert.Same(lods[2], Shown(far));
        Assert.Same(lods[0], Shown(skinned));
        // This instance is kept so that a later check can confirm plain, once it drops to the last
        // level, reuses the very same material.
        var cheap = far.GetComponent<Renderer>().sharedMaterial;
        Assert.Equal("Mobile/Diffuse", cheap.shader.name);
        Assert.Same(mat, plain.GetComponent<Renderer>().sharedMaterial);

        // The camera moves back 1000, so every squared distance is over a million, far past 1000,
        // and all three objects drop to lods[2].
        cam.position = new Vector3(0, 0, -1000);
        Host.Run(0.2f);
        Assert.Same(lods[2], Shown(plain));
        Assert.Same(cheap, plain.GetComponent<Renderer>().sharedMaterial);
        Assert.Same(lods[2], Shown(skinned));

        cam.position = Vector3.zero;
        // With lodBias 2 at the origin, plain (144) is expected back on lods[0] with its own
        // material, while far (1600) stays on lods[2].
        QualitySettings.lodBias = 2;
        Host.Run(0.2f);
        Assert.Same(lods[0], Shown(plain));
        Assert.Same(mat, plain.GetComponent<Renderer>().sharedMaterial);
        Assert.Same(lods[2], Shown(far));
    }

    [Fact]
    public void AsyncLodsLoadByMemoryAndQuality()
    {
        var cam = MainCamera().transform;
        var names = new[] { "Lods/Rock0", "Lods/Rock1", "Lods/Rock2" };
        var meshes = names.Select(n =>
        {
            // Each resource path maps to a GameObject whose MeshFilter carries one mesh, and the
            // async loader is expected to take its mesh from that object.
            var g = new GameObject(n);
            var m = g.AddComponent<MeshFilter>().sharedMesh = new Mesh();
            Host.AddAsset(n, g);
            return m;
        }).ToArray();
        // Quality 2 stretches the next-to-last range 400 to 1000, so 625 is LOD 1.
        var all = MakeLod(new Vector3(0, 0, 25), new Mesh[3], false, null, ("isAsync", true), ("AsyncLods", names));
        // With the default memory size, all three meshes are in Lods as soon as the object
        // activates, before any frame runs.
        Assert.Equal(meshes, all.Lods);
        // With memory size 512, the next LodScript is expected to leave Lods empty and load only
        // the mesh it currently shows.
        Host.SetMemorySize(512);
        var one = MakeLod(new Vector3(0, 0, 25), new Mesh[3], false, null, ("isAsync", true), ("AsyncLods", names));
        Host.Run(0.2f);
        Assert.Same(meshes[1], Shown(all));
        Assert.Same(meshes[1], Shown(one));
        Assert.All(one.Lods, m => Assert.Null(m));
        // Disabling and enabling runs the enable path a second time; the next assert checks that
        // the quality stretch is not applied twice.
        one.gameObject.SetActive(false);
        one.gameObject.SetActive(true);
        Assert.Equal(1000f, one.distances[1]);   // stretched once
        // At z -1000, the squared distance of 1025² is past every range, so the last mesh is
        // expected even though Lods holds nothing.
        cam.position = new Vector3(0, 0, -1000);
        Host.Run(0.2f);
        Assert.Same(meshes[2], Shown(one));

        // At quality level 0, even at distance zero, the test expects meshes[1] rather than
        // meshes[0].
        QualitySettings.SetQualityLevel(0);
        cam.position = Vector3.zero;
        var low = MakeLod(Vector3.zero, new Mesh[3], false, null, ("isAsync", true), ("AsyncLods", names));
        Host.Run(0.2f);
        Assert.Same(meshes[1], Shown(low));
    }

    [Fact]
    public void LightmapsAppendAfterTheScenes()
    {
        // Two lightmaps exist before the scripts run, and the appended ones must come after them.
        LightmapSettings.lightmaps = new[] { new LightmapData(), new LightmapData() };
        var tex = Enumerable.Range(0, 4).Select(i => new Texture2D(1, 1) { name = "map" + i }).ToArray();
        var maps = Obj("Maps", typeof(AddLightMaps), typeof(AddPreLightmaps));
        Scenes.Set(maps.GetComponent<AddLightMaps>(), "textures", new[] { tex[0], tex[1] });
        var skin = Obj("Skin", typeof(SkinnedMeshRenderer), typeof(AddLightMap));
        skin.GetComponent<AddLightMap>().texture = tex[2];
        var plain = Obj("Plain", typeof(MeshRenderer), typeof(AddLightMap));
        plain.GetComponent<AddLightMap>().texture = tex[3];
        var ligo = Obj("Ligo", typeof(MeshRenderer), typeof(ligo));
        var terrain = Obj("Terrain", typeof(Terrain), typeof(ForceZeroBillboard));
        // All five objects are activated together, and one frame then lets their start-up work
        // finish.
        foreach (var g in new[] { maps, skin, plain, ligo, terrain }) g.SetActive(true);
        Host.Frame();

        var l = LightmapSettings.lightmaps;
        // Expected layout: the two original entries keep null colour maps, AddLightMaps appends
        // tex[0] and tex[1] at 2 and 3, and the skinned AddLightMap appends tex[2] at 4.
        Assert.Equal(new[] { null, null, tex[0], tex[1], tex[2] }, l.Select(d => d.lightmapColor));
        Assert.Equal(2, AddLightMaps.originalLenght);
        Assert.Equal(4, skin.GetComponent<Renderer>().lightmapIndex);
        // An AddLightMap on a plain MeshRenderer adds no entry and leaves the index at -1, which
        // is why only five entries exist.
        Assert.Equal(-1, plain.GetComponent<Renderer>().lightmapIndex);
        // ligo is expected to set index 14 even though only five lightmaps exist.
        Assert.Equal(14, ligo.GetComponent<Renderer>().lightmapIndex);
        Assert.Equal(0, terrain.GetComponent<Terrain>().treeBillboardDistance);
        Assert.True(terrain.GetComponent<Terrain>().drawTreesAndFoliage);
    }

    /// <summary>The angle of a small rotation, in degrees (from the vector part: w rounds to 1).</summary>
    private static float SmallAngle(Quaternion q) => 2 * (float)Math.Asin(new Vector3(q.x, q.y, q.z).magnitude) * Mathf.Rad2Deg;

    [Fact]
    public void SceneryMoves()
    {
        var tilt = Make<AddMustRotate>();
        var bone = Obj("Bone", typeof(BoneRotateHelper));
        Scenes.Set(bone.GetComponent<BoneRotateHelper>(), "Offset", new Vector3(0, 90, 0));
        bone.SetActive(true);
        bone.SendMessage("OnValidate");   // as the editor does when Offset is set
        var target = new GameObject("Target").transform;
        var follow = Obj("Follow", typeof(FollowRotate));
        Scenes.Set(follow.GetComponent<FollowRotate>(), "Target", target);
        follow.SetActive(true);
        var bob = Make<ugralas>();
        var scroll = Obj("Scroll", typeof(MeshRenderer), typeof(MaterialOffsetAnim));
        scroll.GetComponent<Renderer>().sharedMaterial = new Material(Shader.Find("Standard"));
        scroll.GetComponent<MaterialOffsetAnim>().AddOffsetX = 0.6f;
        scroll.GetComponent<MaterialOffsetAnim>().repeat = 1;
        var tiling = Obj("Tiling", typeof(MeshRenderer), typeof(TilingX));
        tiling.GetComponent<Renderer>().sharedMaterial = new Material(Shader.Find("Standard"));
        tiling.GetComponent<Renderer>().sharedMaterial.SetTextureScale("_NoiseTex", new Vector2(2, 1));
        Make<FS_AddSome>("Spawner");
        foreach (var g in new[] { scroll, tiling }) g.SetActive(true);

        // The bone is posed after activation; one frame later, BoneRotateHelper is expected to
        // have multiplied Offset onto that pose.
        bone.transform.rotation = Quaternion.Euler(30, 0, 0);   // the animated pose
        Host.Frame();
        // In one frame, AddMustRotate is expected to turn by only about 0.007 to 0.0114 degrees.
        Assert.InRange(SmallAngle(tilt.transform.rotation), 0.007f, 0.0114f);
        // Offset multiplies on the right, so it applies in the bone's local frame; a dot product
        // above 0.9999 means the two rotations nearly match.
        Assert.True(Quaternion.Dot(Quaternion.Euler(30, 0, 0) * Quaternion.Euler(0, 90, 0), bone.transform.rotation) > 0.9999f);

        // A 10 degree tilt of the target about local X is expected to appear on the follower's
        // local Z after one step.
        target.localRotation = Quaternion.Euler(10, 0, 0);
        Host.Frame();   // one fixed step
        Assert.Equal(10f, follow.transform.localRotation.eulerAngles.z, 3);
        // Tripling the X scale is expected to triple the _NoiseTex tiling, from 2 to 6.
        tiling.transform.localScale = new Vector3(3, 1, 1);
        float low = 0, high = 0;
        // The loop records the lowest and highest y the bob reaches, and both are expected near
        // ±20, the amplitude of 20·sin(3t).
        for (int i = 0; i < 130; i++)
        {
            Host.Frame();
            low = Mathf.Min(low, bob.transform.position.y);
            high = Mathf.Max(high, bob.transform.position.y);
        }
        // By the end of the loop, the follower's Z has moved from 10 to a small positive value but
        // not to zero.
        Assert.InRange(follow.transform.localRotation.eulerAngles.z, 0.0001f, 0.5f);
        Assert.Equal(-20f, low, 0.2f);
        Assert.Equal(20f, high, 0.2f);
        Assert.Equal(0.32f, scroll.GetComponent<Renderer>().material.GetTextureOffset("_MainTex").x, 3);   // 132 frames x 0.01, wrapped at 1
        Assert.Equal(new Vector2(6, 1), tiling.GetComponent<Renderer>().sharedMaterial.GetTextureScale("_NoiseTex"));
        // FS_AddSome is expected to make three copies with Unity's (Clone) suffix, and the copies
        // carry no FS_AddSome of their own.
        var copies = UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.name == "Spawner(Clone)").ToArray();
        Assert.Equal(3, copies.Length);
        Assert.All(copies, c => Assert.Null(c.GetComponent<FS_AddSome>()));
        // Subtracting Time.time makes the run end at an absolute 2.62 seconds, whatever time the
        // earlier frames used.
        Host.Run(2.62f - Time.time);   // the bob at its top: 20 x sin(3 x 2.62)
        // If the new ugralas took over the old phase it would sit near 20, so the ±2 range shows
        // it starts from its own position.
        var late = Make<ugralas>();
        Host.Run(0.1f);
        Assert.InRange(late.transform.position.y, -2f, 2f);   // moves on from where it was enabled
    }

    [Fact]
    public void TilingXUsesTheLowMaterialOnLowQuality()
    {
        // Quality level 1 is expected to count as low for TilingX, which then shows an instance of
        // LowMaterial.
        QualitySettings.SetQualityLevel(1);
        var lowMat = new Material(Shader.Find("Mobile/Diffuse")) { name = "Low" };
        lowMat.SetTextureScale("_MainTex", new Vector2(4, 1));
        var tiling = Obj("Tiling", typeof(MeshRenderer), typeof(TilingX));
        tiling.GetComponent<Renderer>().sharedMaterial = new Material(Shader.Find("Standard"));
        Scenes.Set(tiling.GetComponent<TilingX>(), "LowMaterial", lowMat);
        tiling.SetActive(true);
        Host.Frame();
        // Halving the X scale halves the tiling from 4 to 2, but only on the instance.
        tiling.transform.localScale = new Vector3(0.5f, 1, 1);
        Host.Frame();
        var shown = tiling.GetComponent<Renderer>().sharedMaterial;
        // The (Instance) suffix shows a copy was made, which is why lowMat itself keeps its tiling
        // of 4.
        Assert.Equal("Low (Instance)", shown.name);
        Assert.Equal(new Vector2(2, 1), shown.GetTextureScale("_MainTex"));
        Assert.Equal(new Vector2(4, 1), lowMat.GetTextureScale("_MainTex"));
    }

    [Fact]
    public void MeshTools()
    {
        // A single triangle; changing body.vertices later tests whether the baked mesh is a
        // separate copy.
        var body = new Mesh { vertices = new Vector3[3], triangles = new[] { 0, 1, 2 } };
        var baker = Obj("Baker", typeof(Bakemesh));
        var skin = new GameObject("Body").AddComponent<SkinnedMeshRenderer>();
        skin.sharedMesh = body;
        skin.transform.SetParent(baker.transform);
        var baked = baker.GetComponent<Bakemesh>().Targetmesh = Make<MeshFilter>("Baked");
        baker.SetActive(true);

        var rock = new GameObject("Rock");
        var rockMesh = rock.AddComponent<MeshFilter>().sharedMesh = new Mesh();
        var village = Make<MeshFilter>("Village");
        var own = village.sharedMesh = new Mesh { vertices = new Vector3[3], uv = new Vector2[3], triangles = new[] { 0, 1, 2 } };
        var one = village.gameObject.AddComponent<BeToOne>();
        Scenes.Set(one, "models", new[] { rock });
        var parts = new[] { "Rock (1)", "Rock (2)", "Tree" }.Select(n => { var f = Make<MeshFilter>(n); f.transform.SetParent(village.transform); return f; }).ToArray();
        // StartReplace is expected to give each child named after a model plus a " (n)" suffix
        // that model's mesh, and to leave Tree without one.
        one.StartReplace();
        Assert.Equal(new[] { rockMesh, rockMesh, null }, parts.Select(p => p.sharedMesh));
        // GetMeshDats and Separate only print, so each one's output is compared as a single
        // space-joined string.
        Assert.Equal("3 3 0 0 3 0 1 True UInt16", Output(one.GetMeshDats));
        Assert.Equal("3 3 0 0 3 0", Output(one.Separate));
        // Separate is expected to replace the village's own mesh with a new one.
        Assert.NotSame(own, village.sharedMesh);

        Make<ExampleUseof_MeshCut>("Cutter");   // at the origin, facing +z
        Make<BoxCollider>("Log").transform.position = new Vector3(0, 0, 5);
        var cam = MainCamera();
        cam.transform.position = new Vector3(10, 0, 0);
        cam.gameObject.AddComponent<ExampleUseof_MeshColliderPeMaterial>();
        Make<BoxCollider>("Barrel").transform.position = new Vector3(10, 0, 5);
        // With the mouse at the screen centre, the camera at (10,0,0) facing +z aims its ray at
        // Barrel at (10,0,5).
        Host.SetMousePosition(new Vector3(Screen.width / 2f, Screen.height / 2f, 0));
        Host.Frame();
        // The source mesh changes after the bake, and the baked mesh keeping 3 vertices shows it
        // was baked as a copy.
        body.vertices = new Vector3[4];
        Assert.Equal(3, baked.sharedMesh.vertexCount);

        // Holding the button for one frame is expected to log the hit Barrel's name and to cut Log
        // into two, with a Rigidbody on the new piece.
        Host.SetMouseButton(0, true);
        var log = Output(Host.Frame);
        Host.SetMouseButton(0, false);
        Assert.Contains("Barrel", log);
        Func<BoxCollider[]> logs = () => UnityEngine.Object.FindObjectsOfType<BoxCollider>().Where(b => b.name == "Log").ToArray();
        Assert.Equal(2, logs().Length);
        Assert.NotNull(logs()[1].GetComponent<Rigidbody>());
        // After about a second, the extra piece is gone, and the original Log has no Rigidbody.
        Host.Run(1.05f);
        Assert.Single(logs());
        Assert.Null(logs()[0].GetComponent<Rigidbody>());

        var thrower = Make<ExampleUseof_Trajectory_Predicted_Path>();   // 20 at 45 degrees, landing 10 below
        thrower.transform.position = new Vector3(1, 2, 3);
        // OnDrawGizmos is called directly, and Host.GizmoLines collects the segments it draws.
        thrower.SendMessage("OnDrawGizmos");
        var lines = Host.GizmoLines;
        Assert.Equal(10, lines.Count);
        Assert.Equal(thrower.transform.position, lines[0][0]);
        // At 45 degrees, each velocity component is v = 20·√0.5 ≈ 14.14; solving v·t − 4.905·t² =
        // −10 gives t = (14.14 + √396.2)/9.81 ≈ 3.47 seconds.
        float v = 20 * Mathf.Sqrt(0.5f), t = (v + Mathf.Sqrt(v * v + 2 * 9.81f * 10)) / 9.81f;
        // The ten segments chain together, each starting where the previous one ended.
        for (int i = 1; i < 10; i++) Assert.Equal(lines[i - 1][1], lines[i][0]);
        // The path ends 10 below the start height of 2, at y = −8, and at x = 1 + v·t ≈ 50.1.
        Assert.True(Vector3.Distance(new Vector3(1 + v * t, -8, 3), lines[9][1]) < 0.01f);
        // The first segment covers a tenth of the flight time.
        Assert.True(Vector3.Distance(new Vector3(1 + v * t / 10, 2 + v * t / 10 - 9.81f * t * t / 200, 3), lines[0][1]) < 0.01f);
    }

    [Fact]
    public void FaceUpdateCrossFadesAndHoldsTheFaceLayer()
    {
        var face = Obj("Face", typeof(Animator), typeof(FaceUpdate));
        var update = face.GetComponent<FaceUpdate>();
        update.animations = new[] { new AnimationClip { name = "Smile" }, new AnimationClip { name = "Angry" } };
        update.delayWeight = 0.5f;
        face.SetActive(true);
        var anim = face.GetComponent<Animator>();
        Host.Frame();
        foreach (var clip in new[] { "Angry", "Smile" })
        {
            // ClickGui presses the GUI button labelled with the clip name, and on the next frame
            // the base layer is expected to be in that state.
            Host.ClickGui(clip);
            Host.Frame();
            Assert.True(anim.GetCurrentAnimatorStateInfo(0).IsName(clip));
        }
        // While the button is held, face layer 1 stays at full weight; after release, each frame
        // multiplies the weight by delayWeight 0.5, giving 1, then 0.5, then 0.25.
        Host.SetMouseButton(0, true);
        Host.Run(0.05f);
        Assert.Equal(1f, anim.GetLayerWeight(1));
        Host.SetMouseButton(0, false);
        Host.Frame();
        Assert.Equal(0.5f, anim.GetLayerWeight(1));
        Host.Frame();
        Assert.Equal(0.25f, anim.GetLayerWeight(1));
    }

    [Fact]
    public void ModoRunsItsModesInTurn()
    {
        typeof(Modo).GetField("count", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, 0);   // a fresh start
        var ran = new List<int>();
        var mati = Enumerable.Range(0, 16).Select(i => new Material(Shader.Find("Standard")) { name = "m" + i }).ToArray();
        GameObject hider = null, ramp = null;
        Modo modo = null;
        // The builder reassigns hider, ramp and modo, so after any load of Western the test's
        // locals point at the newest objects.
        Host.RegisterScene("Western", () =>
        {
            MainCamera();
            hider = new GameObject("Hider");
            ramp = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Ramp"));   // a built ramp
            var g = Obj("Modo", typeof(Modo));
            new GameObject("Text", typeof(Text)).transform.SetParent(g.transform);
            modo = g.GetComponent<Modo>();
            // Event i records i, so ran shows which events fired and in what order; event 0 fires
            // on the first load.
            modo.unityEvents = Enumerable.Range(0, 16).Select(i => { var e = new UnityEvent(); e.AddListener(() => ran.Add(i)); return e; }).ToArray();
            modo.mati = mati;
            modo.Hider = new[] { hider };
            g.SetActive(true);
        });
        SceneManager.LoadScene("Western");
        Host.Frame();
        var paths = new List<RenderingPath>();
        for (int i = 1; i < 16; i++)
        {
            // Two frames per press let the change settle; then the label counts up, hider is off
            // only in mode 9, and the ramp's second child takes mati[i].
            modo.PressModo();
            Host.Frame();
            Host.Frame();
            Assert.Equal("Modo: " + i, modo.GetComponentInChildren<Text>().text);
            Assert.Equal(i != 9, hider.activeSelf);
            Assert.Same(mati[i], ramp.transform.GetChild(1).GetComponent<Renderer>().sharedMaterial);
            paths.Add(Camera.main.renderingPath);
        }
        Assert.Equal(Enumerable.Range(0, 16), ran);
        // paths[0] belongs to mode 1, so skipping 11 leaves the paths set by modes 12 to 15.
        Assert.Equal(new[] { RenderingPath.UsePlayerSettings, RenderingPath.DeferredShading, RenderingPath.DeferredLighting, RenderingPath.VertexLit }, paths.Skip(11));
        var last = modo;
        // A sixteenth press shows Fin and keeps the same Modo instance.
        modo.PressModo();
        Host.Frame();
        Assert.Same(last, modo);
        Assert.Equal("Modo: Fin", modo.GetComponentInChildren<Text>().text);
    }

    [Fact]
    public void CaptureWritesAFilePerChildAndSkin()
    {
        InTempDir(dir =>
        {
            var cap = Obj("Capture", typeof(TransparencyCaptureToFile));
            var capture = cap.GetComponent<TransparencyCaptureToFile>();
            capture.isSkinCapture = true;
            capture.skinIDLenght = 3;
            // Two player prefabs become children named M0 and M1, and the file names are built
            // from these names.
            for (int i = 0; i < 2; i++) UnityEngine.Object.Instantiate(Resources.Load<GameObject>("MPlayer" + i), cap.transform).name = "M" + i;
            cap.SetActive(true);
            var shots = new List<string>();
            // Each frame, new files are paired with the single active child holding a SkinManager,
            // so Single also checks that only one model is active at a time.
            for (int f = 0; f < 10; f++)
            {
                Host.Frame();
                foreach (var file in Directory.GetFiles(dir).Select(Path.GetFileName).Except(shots.Select(s => s.Split(':')[0])).ToArray())
                {
                    shots.Add(file + ":" + cap.GetComponentsInChildren<SkinManager>().Single().name);
                    // file[4] is the skin digit in a name such as "M0 (1).png", and every
                    // renderer's material name is expected to end in "_1".
                    if (file.StartsWith("M0"))   // each pass begins with every model showing its skin
                        Assert.All(cap.GetComponentsInChildren<SkinnedMeshRenderer>(true), r => Assert.EndsWith("_" + file[4], r.sharedMaterial.name));
                }
            }
            // Expected order: for each of the three skins (skinIDLenght 3), M0 then M1, named
            // after the model with the skin in brackets.
            Assert.Equal(new[] { "M0 (0).png:M0", "M1 (0).png:M1", "M0 (1).png:M0", "M1 (1).png:M1", "M0 (2).png:M0", "M1 (2).png:M1" }, shots);
            Host.SetKey(KeyCode.C, true);   // every child is captured
            // Pressing C after the passes must not log an exception.
            Assert.DoesNotContain("Exception", Output(Host.Frame));
        });
    }

    [Fact]
    public void WithoutCapturemTheSpriteNamesTheFileAndCCapturesAgain()
    {
        InTempDir(dir =>
        {
            var cap = Obj("Capture", typeof(TransparencyCaptureToFile));
            var capture = cap.GetComponent<TransparencyCaptureToFile>();
            // With capturem off, the file is expected to be named after the image's sprite rather
            // than the child.
            capture.capturem = false;
            capture.image = Make<Image>("Icon");
            capture.image.sprite = Resources.Load<Sprite>("Icons/Gun");
            new GameObject("Model").transform.SetParent(cap.transform);
            cap.SetActive(true);
            Host.Frame();
            Assert.Equal(new[] { "Gun.png" }, Directory.GetFiles(dir).Select(Path.GetFileName));
            // The relative path resolves inside the temporary directory, and a fresh file after
            // pressing C shows a capture is written on demand.
            File.Delete("Gun.png");
            Host.SetKey(KeyCode.C, true);
            Host.Frame();
            Assert.True(File.Exists("Gun.png"));
        });
    }

    [Fact]
    public void ProtectedPrefs()
    {
        var log = Output(() =>
        {
            Make<EncryptTest>();
            Make<FloatTest>();
            Host.Frame();
        });
        Assert.Contains("It's true", log);
        // Exactly one candidate, "3" followed by a number from 0 to 9999, is expected to match
        // Combined, while the raw stored string is not that plain text.
        Assert.Single(Enumerable.Range(0, 10000), s => PlayerPrefsElite.CompareEncrypt("Combined", "3" + s));
        Assert.DoesNotMatch("^3[0-9]+$", PlayerPrefs.GetString("Combined"));
        Assert.Equal(1f, UnityEngine.Object.FindObjectOfType<FloatTest>().newFloat);
        // Overwriting myFloat through plain PlayerPrefs is expected to make VerifyFloat fail.
        PlayerPrefs.SetFloat("myFloat", 5);
        Assert.False(PlayerPrefsElite.VerifyFloat("myFloat"));
    }
}
