/*
 * Exercises damage to merged houses (MergeMesh with DestroyHelper), their LOD swaps and saved
 * damage, trees on a terrain with its lightmap shadows, and two match triggers. Most tests start
 * from World, which runs the match scene and returns an inactive parent; objects placed under it,
 * with private fields set by Scenes.Set, all wake together when it is activated. House builds
 * synthetic merged meshes in which piece k owns indices 6k to 6k + 5, and Left reads a submesh
 * back into the pieces it still holds. Fx counts pooled effects, and the host's Run and Frame
 * advance time for delayed collapses and easing.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class DestructionTests : TestBase
{
    // The match scene, with the helpers that a hit reaches (camera, GuiManager's health bar, the effect Pool),
    // and a World for the test's own objects, which wake with it.
    static GameObject World()
    {
        Match(4, 0.1f);
        var w = new GameObject("World");
        w.SetActive(false);
        return w;
    }


    /// <summary>
    /// The active flag is applied before AddComponent, and under an inactive parent the component
    /// still waits for the parent to activate.
    /// </summary>
    static T In<T>(GameObject parent, string name, bool active = true) where T : Component
    {
        var g = new GameObject(name);
        g.transform.SetParent(parent.transform, false);
        g.SetActive(active);
        return g.AddComponent<T>();
    }

    // A merged house: piece k has indices [6k, 6k + 5] (2 triangles) in submesh 0 and, for even k, in submesh 1.
    // links[k] = {mid, id, ...}.
    static MergeMesh House(GameObject parent, string name, string[] pieces, int[][] links, params string[] noDestroy)
    {
        int n = pieces.Length;
        var lods = new string[2];
        var tris = new MergeMesh.IntW2[2];
        for (int l = 0; l < 2; l++)
        {
            // Two LOD meshes per house, named by house and level, each with two submeshes.
            var mesh = new Mesh { name = name + l, subMeshCount = 2 };
            var sub = new MergeMesh.IntW[2];
            for (int s = 0; s < 2; s++)
            {
                var idx = new int[2 * n];
                var t = new List<int>();
                for (int k = 0; k < n; k++)
                {
                    // Submesh 0 holds every piece, submesh 1 only the even ones.
                    bool has = s == 0 || k % 2 == 0;
                    // idx[2k] is piece k's first triangle in this submesh, or -1 when the piece is
                    // absent, and idx[2k + 1] its triangle count, 2. With four pieces, submesh 1
                    // gets 0, 2, -1, 2, 2, 2, -1, 2: piece 2 starts at triangle 2, after piece 0's
                    // two.
                    idx[2 * k] = has ? t.Count / 3 : -1;
                    idx[2 * k + 1] = 2;
                    if (has) t.AddRange(Enumerable.Range(6 * k, 6));
                }
                mesh.SetTriangles(t.ToArray(), s);
                sub[s] = new MergeMesh.IntW { i = idx };
            }
            tris[l] = new MergeMesh.IntW2 { i = sub };
            var asset = new GameObject(name + "_LOD" + l);
            asset.AddComponent<MeshFilter>().sharedMesh = mesh;
            // Each LOD is registered as an asset under Houses/ plus its LOD name, and these paths
            // are passed as AsyncLods.
            Host.AddAsset(lods[l] = "Houses/" + name + "_LOD" + l, asset);
        }
        // MeshTrisM is all zeros: two LODs, each with two submeshes of n entries.
        var shifts = Enumerable.Range(0, 2).Select(l => new MergeMesh.IntW2 { i = new[] { new MergeMesh.IntW { i = new int[n] }, new MergeMesh.IntW { i = new int[n] } } }).ToArray();
        var m = In<MergeMesh>(parent, name);   // wakes with the world
        var go = m.gameObject;
        // The live mesh starts as the LOD 0 asset, loaded through Resources.
        go.AddComponent<MeshFilter>().sharedMesh = Resources.Load<GameObject>(lods[0]).GetComponent<MeshFilter>().sharedMesh;
        go.AddComponent<PhotonView>();
        // Even positions of a link list become mid and odd ones id: {0, 0, 0, 2} gives mid {0, 0}
        // and id {0, 2}, counted as two connections in MeshConnectCount.
        m.connections = links.Select(a => new MergeMesh.Connections { mid = a.Where((v, i) => i % 2 == 0).ToArray(), id = a.Where((v, i) => i % 2 == 1).ToArray() }).ToArray();
        m.MeshConnectCount = links.Select(a => a.Length / 2).ToArray();
        m.Meshtrans = pieces.Select(p => { var t = new GameObject(p).transform; t.SetParent(go.transform, false); return t; }).ToArray();
        // Lods starts empty for the house to fill. The seven random points per piece put piece k's
        // at x 10k and y 0 to 6, so piece 2's lie at x 20.
        Scenes.Set(m, "Lods", new Mesh[2], "distances", new float[] { 250, 10000 }, "AsyncLods", lods, "MeshTrisIndex", tris, "MeshTrisM", shifts,
            "MeshNames", pieces, "MeshHealth", Enumerable.Repeat(1f, n).ToArray(), "MeshMaxHealth", Enumerable.Repeat(1f, n).ToArray(),
            "MeshRandomPoints", Enumerable.Range(0, 7 * n).Select(i => new Vector3(i / 7 * 10, i % 7, 0)).ToArray(), "noDestroy", noDestroy);
        return m;
    }

    // The pieces whose triangles a submesh still holds, each whole and nothing else.
    static string Left(MergeMesh m, int sub)
    {
        var t = m.GetComponent<MeshFilter>().sharedMesh.GetTriangles(sub);
        // A triangle's first index divided by 6 names its piece, and Distinct keeps the order in
        // which pieces appear.
        var pieces = Enumerable.Range(0, t.Length / 3).Select(i => t[3 * i] / 6).Distinct().ToArray();
        // Fails unless the submesh is exactly the six indices of each listed piece in a row, so a
        // piece that is partly cut or out of order is caught.
        Assert.Equal(pieces.SelectMany(k => Enumerable.Range(6 * k, 6)), t);
        return string.Join(",", pieces);
    }

    [Fact]
    public void HouseDamageHidesPiecesAndCollapsesTheUnanchored()
    {
        var (a, _) = Houses();
        var wall = a.Meshtrans[0].gameObject;

        // The first hit leaves the Wall standing (Damage returns 0), shows the health bar at half
        // and spawns three kind-3 effects, while every piece keeps its triangles.
        Assert.Equal(0, a.Damage(60, wall, true));
        var bar = Get<Image>(GuiManager.instance, "TreeHealth");
        Assert.True(bar.gameObject.activeSelf && bar.fillAmount == 0.5f);
        Assert.Equal("0,1,2,3", Left(a, 0));
        Assert.Equal(3, Fx(3));

        a.Damage(60, wall, false);   // at 0 it stands
        Host.Frame();
        Assert.True(wall && Fx(4) == 0);
        // One more point destroys the Wall on the next frame, spawns three kind-4 debris effects
        // and cuts the Wall from both submeshes, so submesh 1 then holds only piece 2.
        a.Damage(1, wall, false);
        Host.Frame();
        Assert.False(wall);
        Assert.Equal(3, Fx(4));   // debris
        Assert.Equal("1,2,3", Left(a, 0));
        Assert.Equal("2", Left(a, 1));
        Host.Run(2.1f);   // the Roof loses its link to the Wall and leads to no anchor; the Porch holds on house B's Ground
        Assert.Equal("2,3", Left(a, 0));
        Host.Run(2f);     // the Chimney has no link left
        Assert.Equal("3", Left(a, 0));
        Assert.Equal("", Left(a, 1));
        // Destroyed lists the Wall, Roof and Chimney in the order they fell.
        Assert.Equal(new[] { 0, 1, 2 }, a.Destroyed);
    }

    /// <summary>
    /// Counts the Pool's children whose names start with the name of its prefab at that kind index.
    /// </summary>
    static int Fx(int kind) { return Pool.instance.transform.Cast<Transform>().Count(t => t.name.StartsWith(Get<GameObject[]>(Pool.instance, "Prefabs")[kind].name)); }

    static (MergeMesh, MergeMesh) Houses()
    {
        var w = World();
        // House A: Wall(0), Roof(1), Chimney(2), Porch(3); house B: Ground (an anchor), Shed.
        var a = House(w, "A", new[] { "Wall", "Roof", "Chimney", "Porch" },
            new[] { new[] { 0, 1, 1, 0 }, new[] { 0, 0, 0, 2 }, new[] { 0, 1 }, new[] { 0, 0, 1, 0 } });
        // Read with the test comments, each link pair is (house index in DestroyHelper's list,
        // piece): the Porch's (1, 0) is B's Ground, and the Roof's (0, 0) and (0, 2) are A's Wall
        // and Chimney. Ground, named in noDestroy, is the anchor.
        var b = House(w, "B", new[] { "Ground", "Shed" }, new[] { new[] { 0, 0, 0, 3, 1, 1 }, new[] { 1, 0 } }, "Ground");
        // The helper lists A before B, matching those house indices.
        new GameObject("DestroyHelper").AddComponent<DestroyHelper>().mergeMeshes = new[] { a, b };
        w.SetActive(true);
        // One frame lets both houses wake and load their LODs.
        Host.Frame();
        return (a, b);
    }

    [Fact]
    public void HouseLodSwitchesByCameraDistanceKeepTheCuts()
    {
        var (a, b) = Houses();
        Assert.Equal(new[] { "A0", "A1" }, Get<Mesh[]>(a, "Lods").Select(l => l.name));   // loaded at once (4 GB device)
        // An object that is not one of the house's pieces gets -1.
        Assert.Equal(-1, a.Damage(10, new GameObject("Stray"), true));
        // HideByName cuts the named piece out of the mesh, so the Wall leaves A's submesh 0, while
        // B's anchor Ground survives both a hide and a 1000-point hit, which returns -1.
        a.HideByName("Wall");
        b.HideByName("Ground");   // an anchor never goes
        Assert.Equal(-1, b.Damage(1000, b.Meshtrans[0].gameObject, true));
        Assert.Equal("0,1", Left(b, 0));
        Assert.Equal("1,2,3", Left(a, 0));

        var cam = Camera.main.transform;
        cam.position = new Vector3(0, 0, 28);   // 28² > 250 * 3 (quality level 2)
        Host.Run(0.2f);
        // Past the first distance the house switches to LOD 1, the A1 asset, with the Wall still
        // cut.
        Assert.Equal(1, a.LodIndex);
        Assert.StartsWith("A1", a.GetComponent<MeshFilter>().sharedMesh.name);
        Assert.Equal("1,2,3", Left(a, 0));
        // The Porch is hidden while LOD 1 shows; back at LOD 0 both this cut and the earlier one
        // still hold.
        a.HideByName("Porch");
        cam.position = new Vector3(0, 0, 27);
        Host.Run(0.2f);
        Assert.Equal(0, a.LodIndex);
        Assert.Equal("1,2", Left(a, 0));
        Assert.Equal("2", Left(a, 1));
        // All of piece 2's random points lie at x 20, and GetCenter(2) gives (20, 0, 0).
        Assert.Equal(new Vector3(20, 0, 0), a.GetCenter(2));
        a.Load(new int[0], new[] { 2 });   // the pieces hidden before stay cut once
        Assert.Equal("1", Left(a, 0));
    }

    [Fact]
    public void SavedHouseDamageLoadsAndAsyncLodsAreCutAgain()
    {
        Host.SetMemorySize(512);   // LODs load one at a time, each a fresh mesh
        var (a, b) = Houses();
        // Pieces 0 and 3, named in the two lists (3 twice), are gone after one frame, leaving 1
        // and 2.
        a.Load(new[] { 0 }, new[] { 3, 0, 3 });
        Host.Frame();
        Assert.False(a.Meshtrans[0] || a.Meshtrans[3]);
        Assert.Equal("1,2", Left(a, 0));
        Host.Run(2.1f);   // the Wall's pending fall takes the Roof
        Assert.Equal("2", Left(a, 0));

        // With the 512 MB setting the far LOD arrives as a new mesh, and the saved cuts must be
        // applied to it in both submeshes.
        Camera.main.transform.position = new Vector3(0, 0, 28);
        Host.Run(0.2f);
        Assert.StartsWith("A1", a.GetComponent<MeshFilter>().sharedMesh.name);
        Assert.Equal("2", Left(a, 0));
        Assert.Equal("2", Left(a, 1));
        // Back near the camera, LOD 0 is loaded fresh and cut the same way, while B stays whole.
        Camera.main.transform.position = Vector3.zero;
        Host.Run(0.2f);
        Assert.Equal("2", Left(a, 0));
        Assert.Equal("0,1", Left(b, 0));
    }

    // A 100 x 100 terrain at the origin with two trees and a 100 x 100 px lightmap (grey, a dark shadow square 40..60),
    // and the TreeScripts that stand for its trees at (10, 0, 20) and (30, 0, 40).
    static TreeScript[] Terrain(GameObject w, bool wired = true)
    {
        // The dark square covers 20 × 20 = 400 pixels, the count the shadow test expects on the
        // untouched texture.
        var lm = new Texture2D(100, 100);
        for (int x = 0; x < 100; x++)
            for (int z = 0; z < 100; z++)
                lm.SetPixel(x, z, x >= 40 && x < 60 && z >= 40 && z < 60 ? new Color(0.1f, 0.1f, 0.1f, 1f) : new Color(0.5f, 0.5f, 0.5f, 1f));
        LightmapSettings.lightmaps = new[] { new LightmapData { lightmapColor = lm } };
        var tree = new TreeInstance { color = new Color(1f, 0.5f, 0.25f, 1f) };
        // Both tree instances start at the terrain's origin, with the colour that a hit later
        // tints.
        var data = new TerrainData { size = new Vector3(100, 50, 100), treeInstances = new[] { tree, tree } };
        // Over the 100-wide terrain a tree's normalized position is x / 100 and z / 100, so (10,
        // 0, 20) corresponds to (0.1, 0, 0.2).
        var trees = new[] { new Vector3(10, 0, 20), new Vector3(30, 0, 40) }.Select((p, i) =>
        {
            var t = In<TreeScript>(w, "Tree" + i);
            t.id = i;
            t.transform.position = p;
            t.gameObject.AddComponent<PhotonView>();
            return t;
        }).ToArray();
        var terrain = In<Terrain>(w, "Terrain");
        terrain.terrainData = data;
        terrain.lightmapIndex = 0;
        var m = terrain.gameObject.AddComponent<ManageShadowOnTerrain>();
        // Unwired, the shadow manager gets no repairTrees, and the instances stay at zero until
        // Repair.
        Scenes.Set(m, "TreeMeshes", new[] { new Mesh { name = "TreeImpostor" } }, "TreeMaterials", new[] { new Material(Shader.Find("Standard")) },
            "repairTrees", wired ? trees : new TreeScript[0]);
        w.SetActive(true);
        return trees;
    }

    /// <summary>
    /// The position of the terrain's tree instance id, in the terrain's normalized space.
    /// </summary>
    static Vector3 TreeAt(int id) { return Object.FindObjectOfType<Terrain>().terrainData.treeInstances[id].position; }

    [Fact]
    public void HitTreeTurnsImpostorShrinksAndFalls()
    {
        var w = World();
        var tree = Terrain(w)[0];
        Assert.Equal(new Vector3(0.3f, 0, 0.4f), TreeAt(1));   // repaired at start

        // A 50-point hit swaps in the impostor mesh, tints the colour to 0.9 of (1, 0.5, 0.25),
        // shrinks the tree to 0.8 and shows 100 of 150 health on the bar.
        tree.Damage(50, true);
        Assert.Equal("TreeImpostor", tree.GetComponent<MeshFilter>().sharedMesh.name);
        var mr = tree.GetComponent<MeshRenderer>();
        Assert.Equal(new Color(0.9f, 0.45f, 0.225f, 1f), mr.sharedMaterial.color);
        Assert.Equal(Vector3.one * 0.8f, tree.transform.localScale);
        Assert.Equal(100f / 150f, Get<Image>(GuiManager.instance, "TreeHealth").fillAmount, 3);
        Assert.Equal(new Vector3(0.1f, 0, 0.2f), TreeAt(0));
        // A tenth of a second later the terrain's copy of tree 0 is lowered to y -200, and tree 1
        // is untouched.
        Host.Run(0.1f);
        Assert.Equal(new Vector3(0.1f, -200, 0.2f), TreeAt(0));
        Assert.Equal(new Vector3(0.3f, 0, 0.4f), TreeAt(1));
        // Within a second the scale eases back to 1.
        Host.Run(1f);
        Assert.Equal(Vector3.one, tree.transform.localScale);

        // A hit passed false shrinks the tree again.
        tree.Damage(50, false);
        Assert.Equal(Vector3.one * 0.8f, tree.transform.localScale);
        tree.Damage(50, true);   // at 0 it stands
        Host.Frame();
        Assert.True(tree);
        // With health at 0, one more point removes the tree, and its terrain instance stays
        // lowered.
        tree.Damage(1, true);
        Host.Frame();
        Assert.False(tree);
        Assert.Equal(new Vector3(0.1f, -200, 0.2f), TreeAt(0));
    }

    [Fact]
    public void TerrainRepairTreeRemovalAndShadowPainting()
    {
        var w = World();
        var trees = Terrain(w, false);
        var m = Object.FindObjectOfType<Terrain>().GetComponent<ManageShadowOnTerrain>();
        Assert.Equal(Vector3.zero, TreeAt(1));
        // FillTrees followed by Repair places tree 1's instance at (0.3, 0, 0.4) by hand.
        m.FillTrees();
        m.Repair();
        Assert.Equal(new Vector3(0.3f, 0, 0.4f), TreeAt(1));
        // CopyTreeInstances keeps a private copy of the terrain's instances.
        m.CopyTreeInstances();
        Assert.Equal(new Vector3(0.1f, 0, 0.2f), Get<TreeInstance[]>(m, "treeInstances")[0].position);

        // Trees felled elsewhere leave the terrain in one write; a shadow caster's polygon is painted out of the lightmap.
        var lm = LightmapSettings.lightmaps[0].lightmapColor;
        // The House polygon spans 38 to 62 on x and z and so encloses the dark square.
        In<ManageShadow>(w, "House").data = new[] { new Vector3(38, 0, 38), new Vector3(62, 0, 38), new Vector3(62, 0, 62), new Vector3(38, 0, 62) };
        In<ManageShadow>(w, "Fence").data = new Vector3[0];   // too few points: left out of the batch
        // Both trees and both shadow objects are destroyed in the same frame.
        foreach (var g in new Component[] { trees[0], trees[1], Object.FindObjectsOfType<ManageShadow>()[0], Object.FindObjectsOfType<ManageShadow>()[1] })
            Object.Destroy(g.gameObject);
        // After 0.1 s both felled trees are lowered, but the lightmap is still the same texture.
        Host.Run(0.1f);
        Assert.Equal(-200f, TreeAt(0).y);
        Assert.Equal(-200f, TreeAt(1).y);
        Assert.Same(lm, LightmapSettings.lightmaps[0].lightmapColor);
        // By 0.55 s a new lightmap has replaced it with no dark pixel left, while the original
        // keeps its 400.
        Host.Run(0.45f);
        var painted = LightmapSettings.lightmaps[0].lightmapColor;
        Assert.NotSame(lm, painted);
        // Counts, over all 10,000 pixels, those whose red is below 0.2.
        int Dark(Texture2D t) { return Enumerable.Range(0, 10000).Count(i => t.GetPixel(i % 100, i / 100).r < 0.2f); }
        Assert.Equal(0, Dark(painted));
        Assert.Equal(400, Dark(lm));
        Assert.Equal(new Color(0.5f, 0.5f, 0.5f, 1f), painted.GetPixel(50, 50));
    }

    [Fact]
    public void RocketBoxScoresOnceAndToxicAreaHurtsOnTheMaster()
    {
        PlayerPrefs.SetInt("Mode", 1);   // an offline match: this client is the master of its own room
        Scenes.Register();
        UnityEngine.SceneManagement.SceneManager.LoadScene("Western");
        // A third of a second lets the local player spawn.
        Host.Run(0.3f);
        var me = CoverShooter.CharacterMotor.myPlayer.GetComponent<CoverShooter.CharacterHealth>();
        var player = me.GetComponent<Collider>();
        var rock = Make<BoxCollider>("Rock");
        var score = Scenes.Set(Make<RocketRideScript>(), "ScoreText", Make<Text>("Score"));
        var box = Make<BoxScript>("1");
        // A collider that is not the player leaves the box as it is.
        box.SendMessage("OnTriggerEnter", rock);
        Assert.Equal("1", box.name);
        // The player's first entry renames the box from 1 to 0 and scores one point; the repeated
        // entry changes nothing.
        box.SendMessage("OnTriggerEnter", player);
        box.SendMessage("OnTriggerEnter", player);
        Assert.Equal("0", box.name);
        Assert.Equal("1", Get<Text>(score, "ScoreText").text);

        Make<PlayerManagement>();
        var area = Make<ToxicArea>("Toxic");
        area.SendMessage("OnTriggerEnter", player);
        area.SendMessage("OnTriggerEnter", rock);   // no PhotonView
        PlayerManagement.Instance.ModifyHealth(rock.gameObject.AddComponent<PhotonView>().owner, -10);   // as the area hands on a scene object's view, which no player owns
        // After the area's hit and the call with an unowned view, health is 90 and no killer is
        // recorded.
        Assert.Equal(90f, me.Health);
        Assert.Equal(-1, me.killerID);
        // Once the room is left this client is no longer the master, and a new entry does no
        // damage.
        PhotonNetwork.LeaveRoom();
        area.SendMessage("OnTriggerEnter", player);
        Assert.Equal(90f, me.Health);
    }
}
