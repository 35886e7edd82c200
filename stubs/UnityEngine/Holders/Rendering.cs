// Stand-in for the Unity engine's rendering components and assets (UnityEngine.Renderer, MeshRenderer, MeshFilter, Mesh, Material, Shader, Texture, Texture2D): plain holders of values.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        private Material[] slots = new Material[0];
        private readonly List<Material> instances = new List<Material>();

        public bool enabled { get; set; } = true;

        public bool isPartOfStaticBatch { get; internal set; }

        // Host-set in the stand-in; Unity computes it from the mesh.
        public Bounds bounds { get; set; }

        public Material sharedMaterial
        {
            get { return slots.Length > 0 ? slots[0] : null; }
            set
            {
                if (slots.Length == 0)
                {
                    slots = new Material[1];
                }
                slots[0] = value;
            }
        }

        public Material[] sharedMaterials
        {
            get { return (Material[])slots.Clone(); }
            set { slots = value == null ? new Material[0] : (Material[])value.Clone(); }
        }

        // As in Unity, reading materials gives this renderer its own copies of all its materials.
        public Material[] materials
        {
            get
            {
                for (int i = 0; i < slots.Length; i++)
                {
                    InstanceSlot(i);
                }
                return (Material[])slots.Clone();
            }
            set { sharedMaterials = value; }
        }

        private void InstanceSlot(int index)
        {
            Material current = slots[index];
            if (ReferenceEquals(current, null) || instances.Contains(current))
            {
                return;
            }
            Material copy = new Material(current);
            copy.name = current.name + " (Instance)";
            instances.Add(copy);
            slots[index] = copy;
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class Mesh : Object
    {
        // Host-set in the stand-in; Unity computes it from the vertices.
        public Bounds bounds { get; set; }
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh { get; set; }
    }

    public class Shader : Object
    {
        private static readonly Dictionary<string, Shader> byName = new Dictionary<string, Shader>();

        private Shader(string name)
        {
            this.name = name;
        }

        // Geometry, Unity's default queue.
        public int renderQueue
        {
            // Fixed at 2000 for every shader; Unity reads the queue from the shader's own tags.
            get { return 2000; }
        }

        // The same Shader for the same name, so that shaders compare as in Unity.
        public static Shader Find(string name)
        {
            // Any non-null name gives a shader, made on first request; Unity returns null when no
            // shader of that name is available.
            if (name == null)
            {
                return null;
            }
            lock (byName)
            {
                Shader shader;
                if (!byName.TryGetValue(name, out shader))
                {
                    shader = new Shader(name);
                    byName[name] = shader;
                }
                return shader;
            }
        }

        /// <summary>The highest shader level of detail drawn; all of them by default.</summary>
        public static int globalMaximumLOD { get; set; } = int.MaxValue;
    }

    public class Material : Object
    {
        private readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        private readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        private readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        private int customRenderQueue = -1;

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        public Material(Material source)
        {
            name = source.name;
            shader = source.shader;
            customRenderQueue = source.customRenderQueue;
            foreach (KeyValuePair<string, float> pair in source.floats)
            {
                floats[pair.Key] = pair.Value;
            }
            foreach (KeyValuePair<string, Color> pair in source.colors)
            {
                colors[pair.Key] = pair.Value;
            }
            foreach (KeyValuePair<string, Texture> pair in source.textures)
            {
                textures[pair.Key] = pair.Value;
            }
        }

        public Shader shader { get; set; }

        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }

        public Texture mainTexture
        {
            get { return GetTexture("_MainTex"); }
            set { SetTexture("_MainTex", value); }
        }

        // -1 (the default) means the shader's queue.
        public int renderQueue
        {
            get
            {
                if (customRenderQueue != -1)
                {
                    return customRenderQueue;
                }
                return ReferenceEquals(shader, null) ? 2000 : shader.renderQueue;
            }
            set { customRenderQueue = value; }
        }

        // In the stand-in a material has the properties that have been set on it.
        public bool HasProperty(string propertyName)
        {
            return floats.ContainsKey(propertyName) || colors.ContainsKey(propertyName) || textures.ContainsKey(propertyName);
        }

        public void SetFloat(string propertyName, float value)
        {
            floats[propertyName] = value;
        }

        public float GetFloat(string propertyName)
        {
            float value;
            return floats.TryGetValue(propertyName, out value) ? value : 0f;
        }

        public void SetColor(string propertyName, Color value)
        {
            colors[propertyName] = value;
        }

        public Color GetColor(string propertyName)
        {
            Color value;
            return colors.TryGetValue(propertyName, out value) ? value : default(Color);
        }

        public void SetTexture(string propertyName, Texture value)
        {
            textures[propertyName] = value;
        }

        public Texture GetTexture(string propertyName)
        {
            Texture value;
            return textures.TryGetValue(propertyName, out value) ? value : null;
        }
    }

    public class Texture : Object
    {
        protected Texture()
        {
        }

        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }
}
