// Stand-in for Unity: assets (textures, sprites, text, sounds), Resources read from the Resources folder beside the
// build (prefabs as JSON), and the few components that only show or sound (renderer, audio, animator, particles, GUI).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public enum TextureFormat { RGBA32 = 4 }
    public enum ScaleMode { StretchToFill, ScaleAndCrop, ScaleToFit }

    public class Texture : Object
    {
        public virtual int width { get; protected set; }
        public virtual int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        Color32[] pixels;

        /// <summary>
        /// format and mipChain are ignored: pixels are always held as Color32, with no mipmaps.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format = TextureFormat.RGBA32, bool mipChain = false)
        {
            Resize(width, height);
        }

        void Resize(int w, int h) { width = w; height = h; pixels = new Color32[w * h]; }

        public Color32[] GetPixels32() { return (Color32[])pixels.Clone(); }
        public void SetPixels32(Color32[] colors)
        {
            if (colors.Length != pixels.Length) throw new ArgumentException("Array size must be at least width*height");
            Array.Copy(colors, pixels, colors.Length);
        }
        /// <summary>
        /// Does nothing: SetPixels32 already writes the array that GetPixels32 copies, while
        /// Unity's Apply uploads pending changes to the GPU.
        /// </summary>
        public void Apply() { }

        /// <summary>Decodes a PNG or JPG and takes its size; row 0 is the bottom row, as in Unity.</summary>
        public bool LoadImage(byte[] data)
        {
            // Always reports true: data StbImageSharp cannot decode throws here, where Unity's
            // LoadImage returns false.
            var image = StbImageSharp.ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
            Resize(image.Width, image.Height);
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                {
                    int i = ((height - 1 - y) * width + x) * 4;
                    pixels[y * width + x] = new Color32(image.Data[i], image.Data[i + 1], image.Data[i + 2], image.Data[i + 3]);
                }
            return true;
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            // The pivot is dropped, while Unity's Sprite keeps it.
            return new Sprite { texture = texture, rect = rect, name = texture.name };
        }
    }

    public class TextAsset : Object
    {
        public byte[] bytes { get; internal set; }
        public string text { get { return System.Text.Encoding.UTF8.GetString(bytes); } }
    }

    public class AudioClip : Object
    {
        public float length { get; internal set; }
    }

    public class Material : Object
    {
        public Texture mainTexture;
    }

    public class Renderer : Component
    {
        /// <summary>
        /// A plain field: unlike Unity's property, reading it makes no per-renderer copy of the
        /// material.
        /// </summary>
        public Material material = new Material();
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public bool isPlaying { get; private set; }
        public void Play()
        {
            // Nothing is played: isPlaying stays true until Stop, where Unity clears it when a
            // non-looping clip ends.
            isPlaying = true;
            Host.Print("Audio: " + (clip == null ? "(none)" : clip.name) + (loop ? " (loop)" : ""));
        }
        public void Stop() { isPlaying = false; }
    }

    public class ParticleSystem : Component
    {
        public bool playOnAwake = true;
        /// <summary>
        /// Emits nothing.
        /// </summary>
        public void Play() { }
    }

    public struct AnimatorStateInfo
    {
        internal string state;
        public bool IsName(string name) { return state != null && state == name; }
    }

    /// <summary>Keeps its bools; no clip runs, so no state is entered and no animation event fires.</summary>
    public class Animator : Behaviour
    {
        [NonSerialized] readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        public void SetBool(string name, bool value) { bools[name] = value; }
        public bool GetBool(string name) { return bools.TryGetValue(name, out var v) && v; }
        /// <summary>
        /// layerIndex is ignored and the info carries no state, so IsName is false for every name.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(); }
    }

    public class GUIStyleState { public Color textColor; }
    public class GUIStyle
    {
        public GUIStyleState normal = new GUIStyleState();
        public int fontSize;
    }

    /// <summary>Immediate-mode GUI: the labels and buttons of this frame are kept for the host's screen print, and a
    /// button whose text the host pressed answers true once.</summary>
    public static class GUI
    {
        internal static readonly List<string> drawn = new List<string>();
        internal static List<string> lastFrame = new List<string>();
        internal static string pressed;

        internal static void BeginFrame() { drawn.Clear(); }
        internal static void EndFrame() { lastFrame = drawn.ToList(); }

        public static void Label(Rect position, string text, GUIStyle style) { drawn.Add("label: " + text); }
        public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode)
        {
            drawn.Add(string.Format("texture: {0}x{1}", image.width, image.height));
        }
        public static bool Button(Rect position, string text)
        {
            drawn.Add("button: " + text);
            if (pressed != text) return false;
            pressed = null;
            return true;
        }
    }

    public static class Resources
    {
        static readonly string[] extensions = { ".prefab", ".json", ".txt", ".bytes", ".png", ".jpg", ".wav" };
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        internal static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

        public static Object Load(string path, Type type)
        {
            // The first extension in this list with an existing file wins, whatever type is asked
            // for: if x.json and x.png both exist, Load<Texture2D>("x") finds the JSON, reads a
            // TextAsset and returns null, where Unity picks the asset of the requested type.
            string file = extensions.Select(e => Path.Combine(Root, path + e)).FirstOrDefault(File.Exists);
            if (file == null) return null;
            bool sprite = type == typeof(Sprite);
            string key = file + (sprite ? "#sprite" : "");
            lock (cache)
            {
                if (!cache.TryGetValue(key, out var asset))
                {
                    asset = Read(file, sprite);
                    asset.name = Path.GetFileNameWithoutExtension(file);
                    cache[key] = asset;
                }
                return type.IsInstanceOfType(asset) ? asset : null;
            }
        }

        /// <summary>Completes on the next frame.</summary>
        public static ResourceRequest LoadAsync(string path)
        {
            var request = new ResourceRequest();
            Engine.endOfFrame.Add(() => { request.asset = Load(path); request.progress = 1; request.isDone = true; });
            return request;
        }

        static Object Read(string file, bool sprite)
        {
            var data = File.ReadAllBytes(file);
            switch (Path.GetExtension(file))
            {
                case ".prefab": return Prefab.Build(data);
                case ".png":
                case ".jpg":
                    var texture = new Texture2D(2, 2);
                    texture.LoadImage(data);
                    texture.name = Path.GetFileNameWithoutExtension(file);
                    return sprite ? Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f)) : texture;
                case ".wav":
                    int byteRate = BitConverter.ToInt32(data, 28);
                    int dataSize = data.Length - 44;
                    for (int i = 12; i + 8 <= data.Length; i += 8 + BitConverter.ToInt32(data, i + 4))
                        if (System.Text.Encoding.ASCII.GetString(data, i, 4) == "data") { dataSize = BitConverter.ToInt32(data, i + 4); break; }
                    // Only the length is derived, as data chunk bytes over byte rate (88200 bytes
                    // at 44100 bytes per second gives 2 s), and no samples are loaded, unlike a
                    // Unity clip.
                    return new AudioClip { length = byteRate > 0 ? (float)dataSize / byteRate : 0 };
                default: return new TextAsset { bytes = data };
            }
        }
    }

    /// <summary>A prefab file: JSON of objects with their rect, components and children; a field of an Object type
    /// names an asset by its Resources path, or an object of the prefab by its path from the root.</summary>
    internal static class Prefab
    {
        static Dictionary<string, Type> types;

        internal static GameObject Build(byte[] data)
        {
            var json = JsonDocument.Parse(data).RootElement;
            var fields = new List<(Component, JsonProperty)>();
            GameObject root = Make(json, null, fields);
            foreach (var (component, field) in fields) Assign(root, component, field);
            return root;
        }

        static GameObject Make(JsonElement e, Transform parent, List<(Component, JsonProperty)> fields)
        {
            var go = new GameObject(e.GetProperty("name").GetString(), false);
            if (e.TryGetProperty("active", out var active)) go.active = active.GetBoolean();
            if (parent != null) { go.transform.parentTransform = parent; parent.children.Add(go.transform); }
            if (e.TryGetProperty("rect", out var rect))
            {
                var rt = (RectTransform)go.transform;
                if (rect.TryGetProperty("pos", out var pos)) rt.anchoredPosition = new Vector2(pos[0].GetSingle(), pos[1].GetSingle());
                if (rect.TryGetProperty("size", out var size)) rt.sizeDelta = new Vector2(size[0].GetSingle(), size[1].GetSingle());
            }
            if (e.TryGetProperty("components", out var components))
                foreach (var c in components.EnumerateArray())
                {
                    var component = go.AddComponent(TypeNamed(c.GetProperty("type").GetString()));
                    foreach (var p in c.EnumerateObject()) if (p.Name != "type") fields.Add((component, p));
                }
            if (e.TryGetProperty("children", out var children))
                foreach (var child in children.EnumerateArray()) Make(child, go.transform, fields);
            return go;
        }

        static Type TypeNamed(string name)
        {
            if (types == null)
            {
                types = new Dictionary<string, Type>();
                foreach (var asm in AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic))
                    foreach (var t in SafeTypes(asm).Where(t => typeof(Component).IsAssignableFrom(t)))
                        if (!types.ContainsKey(t.Name) || t.Assembly == typeof(Prefab).Assembly) types[t.Name] = t;
            }
            if (types.TryGetValue(name, out var type)) return type;
            types = null;
            throw new InvalidDataException("prefab: no component type " + name);
        }

        static IEnumerable<Type> SafeTypes(Assembly asm)
        {
            try { return asm.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null); }
        }

        static void Assign(GameObject root, Component component, JsonProperty p)
        {
            var type = component.GetType();
            var field = type.GetField(p.Name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            var property = field == null ? type.GetProperty(p.Name, BindingFlags.Instance | BindingFlags.Public) : null;
            var target = field != null ? field.FieldType : property != null ? property.PropertyType : null;
            if (target == null) throw new InvalidDataException("prefab: " + type.Name + " has no field " + p.Name);
            var value = Convert(root, p.Value, target);
            if (field != null) field.SetValue(component, value); else property.SetValue(component, value);
        }

        static object Convert(GameObject root, JsonElement v, Type target)
        {
            if (target.IsArray)
            {
                var items = v.EnumerateArray().Select(x => Convert(root, x, target.GetElementType())).ToArray();
                var array = Array.CreateInstance(target.GetElementType(), items.Length);
                for (int i = 0; i < items.Length; i++) array.SetValue(items[i], i);
                return array;
            }
            if (target == typeof(Vector2)) return new Vector2(v[0].GetSingle(), v[1].GetSingle());
            if (target == typeof(Vector3)) return new Vector3(v[0].GetSingle(), v[1].GetSingle(), v[2].GetSingle());
            if (target.IsEnum) return v.ValueKind == JsonValueKind.String ? Enum.Parse(target, v.GetString()) : Enum.ToObject(target, v.GetInt32());
            if (target == typeof(string)) return v.GetString();
            if (target == typeof(bool)) return v.GetBoolean();
            if (target.IsPrimitive) return System.Convert.ChangeType(v.GetDouble(), target);
            if (typeof(Object).IsAssignableFrom(target))
            {
                string path = v.GetString();
                if (target == typeof(GameObject) || typeof(Component).IsAssignableFrom(target))
                {
                    var t = path == "" ? root.transform : root.transform.Find(path);
                    if (t == null) throw new InvalidDataException("prefab: no object " + path + " in " + root.name);
                    return target == typeof(GameObject) ? (object)t.gameObject : t.GetComponent(target);
                }
                var asset = Resources.Load(path, target);
                if (asset == null) throw new InvalidDataException("prefab: no asset " + path);
                return asset;
            }
            throw new InvalidDataException("prefab: can't set a " + target.Name);
        }
    }
}
