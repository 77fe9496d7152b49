// Stand-in for the Unity engine (UnityEngine): plain replacement so the game runs without Unity.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    // Loads from the Resources folder next to the program: prefabs (Prefabs/*.txt), PNG textures, audio clips, text.
    public sealed class Resources
    {
        static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        public static Object Load(string path)
        {
            string file = Path.Combine(Root, path), name = Path.GetFileName(path);
            if (path.StartsWith("Prefabs/") && File.Exists(file + ".txt")) return Prefabs.Parse(file + ".txt", name);
            if (File.Exists(file + ".png"))
            {
                int w, h;
                Texture.PngSize(File.ReadAllBytes(file + ".png"), out w, out h);
                // Only the size is read from the PNG, so the texture holds no pixels, unlike a
                // texture Unity loads.
                return new Texture2D(w, h, TextureFormat.RGB24, false) { name = name };
            }
            // The clip holds no samples or length; the file is only checked to exist.
            if (File.Exists(file + ".wav")) return new AudioClip { name = name };
            if (File.Exists(file + ".txt")) return new TextAsset(File.ReadAllText(file + ".txt")) { name = name };
            return null;
        }

        /// <summary>
        /// Takes whichever file matches first, in the order prefab, PNG, WAV, text, and gives null
        /// when that one is not a T. Unity looks for an asset of type T at the path.
        /// </summary>
        public static T Load<T>(string path) where T : Object { return Load(path) as T; }

        // Nothing is cached, so there is nothing to release.
        public static void UnloadAsset(Object assetToUnload) { }
    }

    // A prefab is a GameObject that is never live: it only lists its components and their field values.
    internal static class Prefabs
    {
        internal sealed class Spec
        {
            internal Type type;
            internal readonly List<KeyValuePair<MemberInfo, object>> values = new List<KeyValuePair<MemberInfo, object>>();
        }

        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

        internal static Type FindComponentType(string name)
        {
            Type found;
            if (types.TryGetValue(name, out found)) return found;
            foreach (var asm in new[] { typeof(Component).Assembly }.Concat(AppDomain.CurrentDomain.GetAssemblies()))
            {
                found = asm.GetTypes().FirstOrDefault(t => (t.Name == name || t.FullName == name) && !t.IsAbstract && typeof(Component).IsAssignableFrom(t));
                if (found != null) return types[name] = found;
            }
            return null;
        }

        internal static GameObject Parse(string file, string name)
        {
            var go = new GameObject(name) { prefabSpecs = new List<Spec>() };
            foreach (var raw in File.ReadAllLines(file))
            {
                string line = raw.Trim();
                if (line.Length == 0 || line[0] == '#') continue;
                var parts = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                var spec = parts[0] == "GameObject" ? null : new Spec { type = FindComponentType(parts[0]) };
                if (spec != null && spec.type == null) throw new InvalidDataException(file + ": no component class " + parts[0]);
                foreach (var p in parts.Skip(1))
                {
                    int eq = p.IndexOf('=');
                    if (eq <= 0) throw new InvalidDataException(file + ": expected field=value, got " + p);
                    string key = p.Substring(0, eq), value = p.Substring(eq + 1);
                    if (spec == null)
                    {
                        if (key == "tag") go.tag = value;
                        else if (key == "name") go.name = value;
                        else throw new InvalidDataException(file + ": GameObject has no field " + key);
                        continue;
                    }
                    var member = FindMember(spec.type, key);
                    if (member == null) throw new InvalidDataException(file + ": " + spec.type.Name + " has no field " + key);
                    Type type = member is FieldInfo ? ((FieldInfo)member).FieldType : ((PropertyInfo)member).PropertyType;
                    spec.values.Add(new KeyValuePair<MemberInfo, object>(member, Convert(value, type)));
                }
                if (spec != null) go.prefabSpecs.Add(spec);
            }
            return go;
        }

        static MemberInfo FindMember(Type type, string name)
        {
            for (var t = type; t != null; t = t.BaseType)
            {
                var f = t.GetField(name, Flags);
                if (f != null && !f.IsInitOnly) return f;
                var p = t.GetProperty(name, Flags);
                if (p != null && p.SetMethod != null) return p;
            }
            return null;
        }

        static object Convert(string s, Type t)
        {
            if (t == typeof(string)) return s;
            if (t.IsArray)
            {
                var parts = s.Split(';');
                var arr = Array.CreateInstance(t.GetElementType(), parts.Length);
                for (int i = 0; i < parts.Length; i++) arr.SetValue(Convert(parts[i], t.GetElementType()), i);
                return arr;
            }
            if (t == typeof(Vector2) || t == typeof(Vector3))
            {
                var n = s.Split(',').Select(x => float.Parse(x, CultureInfo.InvariantCulture)).ToArray();
                if (t == typeof(Vector2)) return new Vector2(n[0], n[1]);
                return new Vector3(n[0], n[1], n.Length > 2 ? n[2] : 0f);
            }
            return System.Convert.ChangeType(s, t, CultureInfo.InvariantCulture);
        }

        // A live copy: every component is made and given its fields first, then each one's Awake (and OnEnable when enabled) runs in order.
        internal static GameObject Instantiate(GameObject original, Vector3? position, Quaternion? rotation)
        {
            var go = new GameObject(original.name + "(Clone)") { tag = original.tag };
            go.transform.position = position ?? original.transform.position;
            go.transform.rotation = rotation ?? original.transform.rotation;
            go.transform.localScale = original.transform.localScale;
            var made = new List<Component>();
            foreach (var spec in original.prefabSpecs)
            {
                var c = go.Create(spec.type);
                foreach (var pair in spec.values)
                {
                    var v = pair.Value is Array ? ((Array)pair.Value).Clone() : pair.Value;
                    if (pair.Key is FieldInfo) ((FieldInfo)pair.Key).SetValue(c, v); else ((PropertyInfo)pair.Key).SetValue(c, v, null);
                }
                made.Add(c);
            }
            foreach (var c in made) { go.components.Add(c); EngineLoop.Register(c); }
            foreach (var c in made) if (c is MonoBehaviour) Messages.Wake((MonoBehaviour)c);
            return go;
        }
    }

    public class TextAsset : Object
    {
        readonly string _text;
        internal TextAsset(string text) { _text = text; }
        public string text { get { return _text; } }
    }

    public sealed class AudioClip : Object { }

    // Audio keeps state only; nothing is heard.
    public sealed class AudioSource : Behaviour
    {
        public float volume = 1f;
        /// <summary>
        /// The value is dropped and cannot be read back, unlike Unity, where loop can be read and
        /// makes the clip repeat.
        /// </summary>
        public bool loop { set { } }
        public AudioClip clip { get; set; }
        public bool isPlaying { get; private set; }

        /// <summary>
        /// isPlaying stays true until Pause or Stop, since nothing plays to an end; in Unity it
        /// turns false when a non-looping clip finishes.
        /// </summary>
        public void Play() { isPlaying = clip != null; }
        public void Pause() { isPlaying = false; }
        public void Stop() { isPlaying = false; }
    }

    public sealed class AudioListener : Behaviour
    {
        public static float volume = 1f;
    }

    public enum TextureFormat { RGB24 }
    public enum FilterMode { Point }
    public enum TextureWrapMode { Repeat }

    public class Texture : Object
    {
        public int width { get; internal set; }
        public int height { get; internal set; }
        public float mipMapBias { get; set; }
        public FilterMode filterMode { get; set; }
        public TextureWrapMode wrapMode { get; set; }

        // Width and height from a PNG header; false when the bytes are not a PNG.
        internal static bool PngSize(byte[] b, out int w, out int h)
        {
            w = h = 0;
            if (b == null || b.Length < 24 || b[0] != 0x89 || b[1] != (byte)'P' || b[2] != (byte)'N' || b[3] != (byte)'G') return false;
            w = b[16] << 24 | b[17] << 16 | b[18] << 8 | b[19];
            h = b[20] << 24 | b[21] << 16 | b[22] << 8 | b[23];
            return true;
        }
    }

    public sealed class Texture2D : Texture
    {
        /// <summary>
        /// The format and mipmap arguments are ignored, and no pixel storage is made.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipmap) { this.width = width; this.height = height; }
    }

    public sealed class Camera : Behaviour
    {
        public Color backgroundColor { get; set; }
    }

    public sealed class ParticleSystem : Component
    {
        /// <summary>
        /// Does nothing, unlike Unity, which starts emitting particles.
        /// </summary>
        public void Play(bool withChildren) { }
    }
}
