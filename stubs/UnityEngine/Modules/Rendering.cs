// Stand-in for Unity's renderers, meshes, materials, shaders, lights and gizmos (values held: nothing is drawn).
using System;
using System.Collections.Generic;

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off = 0, On = 1 }
}

namespace UnityEngine
{
    using UnityEngine.Rendering;

    public class Renderer : Component
    {
        [SerializeField] Material[] mats = new Material[0];
        public bool enabled { get; set; } = true;
        public bool receiveShadows { get; set; } = true;
        public ShadowCastingMode shadowCastingMode { get; set; } = ShadowCastingMode.On;

        public Material[] sharedMaterials { get => (Material[])mats.Clone(); set => mats = value == null ? new Material[0] : (Material[])value.Clone(); }
        public Material sharedMaterial { get => mats.Length > 0 ? mats[0] : null; set => Set(0, value); }

        // Reading material(s) gives this renderer its own copy of each shared material, once.
        public Material material { get { Own(0); return sharedMaterial; } set => sharedMaterial = value; }
        public Material[] materials { get { for (int i = 0; i < mats.Length; i++) Own(i); return sharedMaterials; } set => sharedMaterials = value; }

        void Own(int i)
        {
            var m = i < mats.Length ? mats[i] : null;
            if (m != null && !ReferenceEquals(m.owner, this)) Set(i, new Material(m) { name = m.name + " (Instance)", owner = this });
        }

        void Set(int i, Material m)
        {
            var a = new Material[Math.Max(mats.Length, i + 1)];
            mats.CopyTo(a, 0);
            a[i] = m;
            mats = a;
        }
    }

    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { }

    public class Mesh : Object
    {
        internal MeshFilter owner;
        public Bounds bounds { get; set; }
    }

    public class MeshFilter : Component
    {
        [SerializeField] Mesh shared;
        public Mesh sharedMesh { get => shared; set => shared = value; }

        // Reading mesh gives this filter its own copy of the shared mesh, named "<name> Instance", once.
        public Mesh mesh
        {
            get
            {
                if (shared == null) shared = new Mesh { owner = this };
                else if (!ReferenceEquals(shared.owner, this)) shared = new Mesh { name = shared.name + " Instance", bounds = shared.bounds, owner = this };
                return shared;
            }
            set => shared = value;
        }
    }

    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> known = new Dictionary<string, Shader>();

        // Every shader name is taken as present; one Shader object per name.
        public static Shader Find(string name)
        {
            // Unity returns null for a shader it cannot find, but here an unknown name still
            // yields a Shader, so a null check after Find never fires.
            if (!known.TryGetValue(name, out var s) || s == null) known[name] = s = new Shader { name = name };
            return s;
        }
    }

    public class Material : Object
    {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
        internal Renderer owner;

        /// <summary>
        /// Only _Color is seeded here, while a new material in Unity takes every property default
        /// from its shader.
        /// </summary>
        public Material(Shader shader) { this.shader = shader; colors["_Color"] = Color.white; }

        public Material(Material source)
        {
            name = source.name;
            shader = source.shader;
            colors = new Dictionary<string, Color>(source.colors);
            textures = new Dictionary<string, Texture>(source.textures);
            offsets = new Dictionary<string, Vector2>(source.offsets);
        }

        public Shader shader { get; set; }
        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public Texture mainTexture { get => textures.TryGetValue("_MainTex", out var t) ? t : null; set => textures["_MainTex"] = value; }
        public Vector2 mainTextureOffset { get => offsets.TryGetValue("_MainTex", out var o) ? o : default; set => SetTextureOffset("_MainTex", value); }
        public void SetColor(string name, Color value) => colors[name] = value;
        public Color GetColor(string name) => colors.TryGetValue(name, out var c) ? c : default;
        public void SetTextureOffset(string name, Vector2 value) => offsets[name] = value;
    }

    public enum LightShadows { None = 0, Hard = 1, Soft = 2 }

    public class Light : Behaviour
    {
        public Color color { get; set; } = Color.white;
        public LightShadows shadows { get; set; }
    }

    public class TextMesh : Component
    {
        public string text { get; set; }
    }

    // Nothing is drawn: there is no renderer.
    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static void DrawCube(Vector3 center, Vector3 size) { }
        public static void DrawSphere(Vector3 center, float radius) { }
    }
}
