// Stand-in for Unity's Mesh and MeshFilter (UnityEngine): plain, real vertex/index data that the scripts read back.

namespace UnityEngine.Rendering
{
    public enum IndexFormat { UInt16, UInt32 }
}

namespace UnityEngine
{
    public sealed class Mesh : Object
    {
        // Stored arrays are never changed in place (getters and setters copy), so copies may share them.
        Vector3[] verts = new Vector3[0], norms = new Vector3[0];
        Vector2[] uv0 = new Vector2[0], uv1 = new Vector2[0], uv2s = new Vector2[0];
        int[][] subs = new int[0][];
        internal MeshFilter owner; // the filter that made this copy by reading its mesh

        public Vector3[] vertices { get { return (Vector3[])verts.Clone(); } set { verts = (Vector3[])value.Clone(); } }
        public Vector3[] normals { get { return (Vector3[])norms.Clone(); } set { norms = (Vector3[])value.Clone(); } }
        public Vector2[] uv { get { return (Vector2[])uv0.Clone(); } set { uv0 = (Vector2[])value.Clone(); } }
        public Vector2[] uv2 { get { return (Vector2[])uv1.Clone(); } set { uv1 = (Vector2[])value.Clone(); } }
        public Vector2[] uv3 { get { return (Vector2[])uv2s.Clone(); } set { uv2s = (Vector2[])value.Clone(); } }
        public int vertexCount { get { return verts.Length; } }
        public bool isReadable { get { return true; } }
        public Rendering.IndexFormat indexFormat { get; set; }

        // All submeshes one after the other; setting it leaves one submesh.
        public int[] triangles
        {
            get { var l = new System.Collections.Generic.List<int>(); foreach (var s in subs) l.AddRange(s); return l.ToArray(); }
            set { subs = new[] { (int[])value.Clone() }; }
        }
        public int subMeshCount
        {
            get { return subs.Length; }
            set { var a = new int[value][]; for (int i = 0; i < value; i++) a[i] = i < subs.Length ? subs[i] : new int[0]; subs = a; }
        }
        public int[] GetTriangles(int submesh) { return (int[])subs[submesh].Clone(); }
        public void SetTriangles(int[] triangles, int submesh)
        {
            var a = (int[][])subs.Clone(); a[submesh] = (int[])triangles.Clone(); subs = a;
        }

        internal override Object CloneObject() { var m = (Mesh)base.CloneObject(); m.owner = null; return m; }
        internal void CopyFrom(Mesh m)
        {
            verts = m.verts; norms = m.norms; uv0 = m.uv0; uv1 = m.uv1; uv2s = m.uv2s;
            subs = (int[][])m.subs.Clone(); indexFormat = m.indexFormat;
        }
    }

    public sealed class MeshFilter : Component
    {
        Mesh m_Mesh;

        public Mesh sharedMesh { get { return m_Mesh; } set { m_Mesh = value; } }
        // This filter's own copy of its mesh, made on the first read.
        public Mesh mesh
        {
            get
            {
                if (ReferenceEquals(m_Mesh, null) || m_Mesh.owner != this)
                {
                    var m = ReferenceEquals(m_Mesh, null) ? new Mesh() : (Mesh)m_Mesh.CloneObject();
                    if (!ReferenceEquals(m_Mesh, null)) m.name = m_Mesh.name + " Instance";
                    m.owner = this;
                    m_Mesh = m;
                }
                return m_Mesh;
            }
            set { m_Mesh = value; }
        }
    }
}
