// Stand-in for UnityEngine.AssetBundle: the bytes of a bundle file. A text prefab ("#prefab" on its
// first line) gives its root GameObject as main asset; any other bytes give a TextAsset named after
// the file, holding them.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        Object main;

        internal AssetBundle(byte[] bytes, string fileName)
        {
            string text = Encoding.UTF8.GetString(bytes);
            main = text.StartsWith("#prefab") ? ParsePrefab(text) : new TextAsset(bytes) { name = fileName };
        }

        public Object mainAsset
        {
            get { return main; }
        }

        /// <summary>
        /// Only the main asset can be found, by its exact name; Unity's Load looks up any asset
        /// stored in the bundle, so other names give null here.
        /// </summary>
        public Object Load(string name)
        {
            return main != null && main.name == name ? main : null;
        }

        /// <summary>
        /// Unload(true) destroys only the main asset, where Unity destroys every object loaded from
        /// the bundle; either way mainAsset and Load give null afterwards.
        /// </summary>
        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects) Destroy(main);
            main = null;
        }

        /// <summary>
        /// One line for each object: its slash path from the root (the first line names the root),
        /// its components' type names, and member=value pairs for the component before them
        /// (for the object itself before any type: active=false).
        /// </summary>
        static GameObject ParsePrefab(string text)
        {
            GameObject root = null;
            foreach (string line in text.Split('\n').Skip(1))
            {
                string[] tokens = line.Split(new[] { ' ', '\t', '\r' }, StringSplitOptions.RemoveEmptyEntries);
                if (tokens.Length == 0) continue;
                string path = tokens[0];
                GameObject go = new GameObject(path.Substring(path.LastIndexOf('/') + 1));
                if (root == null)
                {
                    root = go;
                    go.isAsset = true;
                }
                else
                {
                    int slash = path.LastIndexOf('/');
                    go.transform.parent = slash < 0 ? root.transform : root.transform.FindChild(path.Substring(0, slash));
                }
                object target = go;
                foreach (string token in tokens.Skip(1))
                {
                    int eq = token.IndexOf('=');
                    if (eq < 0)
                        target = go.AddComponent(FindType(token));
                    else if (ReferenceEquals(target, go))
                        go.SetActive(bool.Parse(token.Substring(eq + 1)));
                    else
                        SetMember(target, token.Substring(0, eq), token.Substring(eq + 1));
                }
            }
            return root;
        }

        static Type FindType(string name)
        {
            return AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => a.GetTypes()).First(t => t.Name == name && typeof(Component).IsAssignableFrom(t));
        }

        static void SetMember(object target, string member, string value)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            FieldInfo field = target.GetType().GetField(member, flags);
            PropertyInfo property = field == null ? target.GetType().GetProperty(member, flags) : null;
            Type type = field != null ? field.FieldType : property.PropertyType;
            object converted;
            if (type.IsEnum)
                converted = Enum.Parse(type, value);
            else if (typeof(Component).IsAssignableFrom(type))
                converted = new GameObject(value) { isAsset = true }.AddComponent(type);
            else if (typeof(Object).IsAssignableFrom(type))
            {
                Object placeholder = (Object)Activator.CreateInstance(type, true);
                placeholder.name = value;
                converted = placeholder;
            }
            else
                converted = Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
            if (field != null) field.SetValue(target, converted);
            else property.SetValue(target, converted);
        }
    }
}
