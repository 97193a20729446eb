// Stand-in for UnityEngine.Object: every object made is known to the engine; a destroyed one equals null.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal static readonly List<Object> all = new List<Object>();
        internal bool destroyed;

        public virtual string name { get; set; }

        public Object()
        {
            all.Add(this);
        }

        public static void Destroy(Object obj)
        {
            if (obj == null) return;
            obj.destroyed = true;
            all.Remove(obj);
            obj.OnDestroyed();
        }

        internal virtual void OnDestroyed()
        {
        }

        public static void DestroyImmediate(Object obj)
        {
            Destroy(obj);
        }

        // There is only one scene here, so nothing is ever unloaded.
        public static void DontDestroyOnLoad(Object target)
        {
        }

        /// <summary>Copies a GameObject's whole tree with its components; references inside the tree point at the copies.</summary>
        public static Object Instantiate(Object original)
        {
            GameObject go = original as GameObject ?? ((Component)original).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject clone = go.Copy(map, null);
            clone.name = go.name + "(Clone)";
            foreach (Object copy in map.Values)
                for (Type t = copy.GetType(); t != typeof(Object); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        Object value = f.GetValue(copy) as Object;
                        if ((object)value != null && map.ContainsKey(value)) f.SetValue(copy, map[value]);
                    }
            clone.AwakeTree();
            return map[original];
        }

        internal Object CloneMember()
        {
            Object copy = (Object)MemberwiseClone();
            all.Add(copy);
            return copy;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = (object)a == null || a.destroyed;
            bool bNull = (object)b == null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return other is Object && this == (Object)other;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
