// Stand-in for Unity's Renderer, MeshRenderer and SkinnedMeshRenderer (UnityEngine): plain, nothing is drawn; materials and lightmap slot kept.
namespace UnityEngine
{
    public class Renderer : Component
    {
        bool m_Enabled = true;
        Material[] m_Materials = new Material[0];
        int m_LightmapIndex = -1;

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        public int lightmapIndex { get { return m_LightmapIndex; } set { m_LightmapIndex = value; } }

        public Material sharedMaterial
        {
            get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
            set { var a = m_Materials.Length > 0 ? (Material[])m_Materials.Clone() : new Material[1]; a[0] = value; m_Materials = a; }
        }
        public Material[] sharedMaterials { get { return (Material[])m_Materials.Clone(); } set { m_Materials = (Material[])value.Clone(); } }

        // Reading gives this renderer's own copy of the material, made on the first read.
        public Material material
        {
            get
            {
                var m = sharedMaterial;
                if (ReferenceEquals(m, null) || m.owner == this) return m;
                return sharedMaterial = new Material(m) { name = m.name + " (Instance)", owner = this };
            }
            set { sharedMaterial = value; }
        }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer
    {
        Mesh m_Mesh;
        public Mesh sharedMesh { get { return m_Mesh; } set { m_Mesh = value; } }
        public void BakeMesh(Mesh mesh) { if (!ReferenceEquals(m_Mesh, null)) mesh.CopyFrom(m_Mesh); }
    }
}
