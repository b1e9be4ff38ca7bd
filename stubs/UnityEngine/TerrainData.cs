// Stand-in for Unity's Terrain, TerrainData and TreeInstance (UnityEngine): plain, a flat terrain with its tree list.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct TreeInstance
    {
        public Vector3 position; // 0..1 within the terrain's size
        public Color color;
        public int prototypeIndex;
    }

    public sealed class TerrainData : Object
    {
        TreeInstance[] trees = new TreeInstance[0];
        public Vector3 size = new Vector3(1000f, 600f, 1000f);

        // Reading and writing copy the array, as in Unity.
        public TreeInstance[] treeInstances { get { return (TreeInstance[])trees.Clone(); } set { trees = (TreeInstance[])value.Clone(); } }
        public int treeInstanceCount { get { return trees.Length; } }
    }

    public sealed class Terrain : Behaviour
    {
        public TerrainData terrainData;
        public int lightmapIndex = -1;
        public float treeBillboardDistance = 50f;
        public bool drawTreesAndFoliage = true;

        public Vector3 GetPosition() { return transform.position; }
        // Height above the terrain's own position: the stand-in terrain is flat.
        public float SampleHeight(Vector3 worldPosition) { return 0f; }
    }
}
