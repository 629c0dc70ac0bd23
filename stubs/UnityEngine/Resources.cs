// Stand-in for the Unity engine: Resources.LoadAll reads the prefabs of a folder from the JSON
// files copied beside the build (Resources/<Folder>/<Name>.json). Prefabs are assets: they run
// nothing.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly Dictionary<string, List<GameObject>> _folders = new Dictionary<string, List<GameObject>>();

        // For a component type: that component on each prefab root that has one, in name order.
        public static T[] LoadAll<T>(string path) where T : Object =>
            Folder(path).Select(root => root.GetComponent(typeof(T))).Where(c => c != null).Cast<T>().ToArray();

        private static List<GameObject> Folder(string path)
        {
            if (_folders.TryGetValue(path, out List<GameObject> roots)) return roots;
            roots = new List<GameObject>();
            string dir = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            EngineLoop._buildingAsset = true;
            try
            {
                // A folder that does not exist makes Directory.GetFiles throw in this stub, while
                // Unity's Resources.LoadAll returns an empty array.
                foreach (string file in Directory.GetFiles(dir, "*.json").OrderBy(f => Path.GetFileName(f), StringComparer.Ordinal))
                {
                    using JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file));
                    var members = new List<(Component, JsonElement)>();
                    GameObject root = Build(doc.RootElement, Path.GetFileNameWithoutExtension(file), null, members);
                    foreach (var (component, data) in members)
                        foreach (JsonProperty p in data.EnumerateObject().Where(p => p.Name != "type"))
                            Set(component, p.Name, p.Value, root);
                    roots.Add(root);
                }
            }
            finally
            {
                EngineLoop._buildingAsset = false;
            }
            return _folders[path] = roots;
        }

        private static GameObject Build(JsonElement e, string name, Transform parent, List<(Component, JsonElement)> members)
        {
            GameObject go = new GameObject(e.TryGetProperty("name", out JsonElement n) ? n.GetString() : name, false);
            if (parent != null) go.transform.SetParent(parent, false);
            if (e.TryGetProperty("position", out JsonElement p)) go.transform.localPosition = ToVector3(p);
            if (e.TryGetProperty("rotation", out JsonElement r))
            {
                Vector3 euler = ToVector3(r);
                go.transform.localRotation = Quaternion.Euler(euler.x, euler.y, euler.z);
            }
            if (e.TryGetProperty("layer", out JsonElement l)) go.layer = l.GetInt32();
            foreach (JsonElement c in e.GetProperty("components").EnumerateArray())
                members.Add((go.AddComponentRaw(FindType(c.GetProperty("type").GetString())), c));
            if (e.TryGetProperty("children", out JsonElement children))
                foreach (JsonElement child in children.EnumerateArray()) Build(child, "GameObject", go.transform, members);
            return go;
        }

        private static Type FindType(string name) =>
            AppDomain.CurrentDomain.GetAssemblies()
                .Select(a => a.GetType(name) ?? a.GetType("UnityEngine." + name) ?? a.GetType("UnityEngine.Tilemaps." + name))
                .FirstOrDefault(t => t != null) ?? throw new InvalidOperationException("Unknown component type " + name);

        private static void Set(object target, string member, JsonElement value, GameObject root)
        {
            const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(member, all);
                if (f != null) { f.SetValue(target, Convert(value, f.FieldType, root)); return; }
                PropertyInfo p = t.GetProperty(member, all);
                if (p != null && p.CanWrite) { p.SetValue(target, Convert(value, p.PropertyType, root)); return; }
            }
            throw new InvalidOperationException(target.GetType().Name + " has no member " + member);
        }

        private static object Convert(JsonElement v, Type type, GameObject root)
        {
            if (type == typeof(float)) return v.GetSingle();
            if (type == typeof(int)) return v.GetInt32();
            if (type == typeof(bool)) return v.GetBoolean();
            if (type == typeof(string)) return v.GetString();
            if (type == typeof(string[])) return v.EnumerateArray().Select(s => s.GetString()).ToArray();
            if (type == typeof(Vector3)) return ToVector3(v);
            if (type == typeof(Vector2)) return (Vector2)ToVector3(v);
            if (type == typeof(LayerMask)) return (LayerMask)v.GetInt32();
            if (type.IsEnum) return Enum.Parse(type, v.GetString());
            // A reference: the path of an object in the same file, "" being the root.
            Transform t = root.transform;
            foreach (string part in v.GetString().Split('/', StringSplitOptions.RemoveEmptyEntries))
                t = t.Cast<Transform>().First(c => c.name == part);
            return type == typeof(GameObject) ? t.gameObject : (object)t.gameObject.GetComponent(type);
        }

        private static Vector3 ToVector3(JsonElement v)
        {
            float[] a = v.EnumerateArray().Select(x => x.GetSingle()).ToArray();
            return new Vector3(a[0], a[1], a.Length > 2 ? a[2] : 0);
        }
    }
}
