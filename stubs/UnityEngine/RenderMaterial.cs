// Stand-in for Unity's Material and Shader (UnityEngine): plain, properties kept by name; nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        internal Shader() { }
        /// <summary>
        /// Gives a new Shader for any name, even an unknown one, and a different object on each
        /// call; Unity returns null for a shader it cannot find.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Material : Object
    {
        public Shader shader;
        Dictionary<string, Color> colors = new Dictionary<string, Color>();
        Dictionary<string, Vector2> scales = new Dictionary<string, Vector2>();
        Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
        internal Renderer owner; // the renderer that made this copy by reading its material

        internal Material() { }
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source)
        {
            name = source.name; shader = source.shader;
            colors = new Dictionary<string, Color>(source.colors);
            scales = new Dictionary<string, Vector2>(source.scales);
            offsets = new Dictionary<string, Vector2>(source.offsets);
        }
        internal override Object CloneObject() { return new Material(this); }

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public void SetColor(string name, Color value) { colors[name] = value; }
        public Color GetColor(string name) { Color c; return colors.TryGetValue(name, out c) ? c : Color.white; }
        public void SetTextureScale(string name, Vector2 value) { scales[name] = value; }
        public Vector2 GetTextureScale(string name) { Vector2 v; return scales.TryGetValue(name, out v) ? v : Vector2.one; }
        public void SetTextureOffset(string name, Vector2 value) { offsets[name] = value; }
        public Vector2 GetTextureOffset(string name) { Vector2 v; return offsets.TryGetValue(name, out v) ? v : Vector2.zero; }
    }
}
