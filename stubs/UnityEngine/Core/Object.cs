// Stand-in for UnityEngine's Object (Unity is not here): Unity's null rule, Instantiate (deep clone with reference remapping), Destroy, Find.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int nextId;
        internal bool destroyed;
        internal readonly int id = ++nextId;
        string _name = "";

        public string name
        {
            get => this is Component c ? c.go?.name : _name;
            set { if (this is Component c && c.go != null) c.go.name = value; else _name = value; }
        }

        public override string ToString() => name + " (" + GetType().FullName + ")";
        public override bool Equals(object o) => o is Object other ? this == other : o == null && destroyed;
        public override int GetHashCode() => id;

        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;
        public static implicit operator bool(Object o) => !IsNull(o);
        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);

        public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Clone(original, null, false, null, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Cloner.Clone(original, parent, false, null, null);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T)Cloner.Clone(original, parent, worldPositionStays, null, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Cloner.Clone(original, null, false, position, rotation);

        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            Engine.destroyQueue.Add((obj, Time.time + t));
        }
        public static void DestroyImmediate(Object obj) => Engine.DestroyNow(obj);
        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.go;
            // This marks the root of the target's hierarchy even when the target is a child
            // object. Unity applies DontDestroyOnLoad only to root GameObjects, or to components
            // on them, and gives a warning otherwise.
            if (go != null) go.transform.root.gameObject.keep = true;
        }

        public static T FindObjectOfType<T>() where T : Object => FindAll(typeof(T)).Cast<T>().FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object => FindAll(typeof(T)).Cast<T>().ToArray();
        static IEnumerable<Object> FindAll(Type type)
        {
            foreach (var go in Engine.objects.ToArray())
            {
                if (go.destroyed || !go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) yield return go;
                foreach (var c in go.components.ToArray())
                    if (!c.destroyed && type.IsInstanceOfType(c)) yield return c;
            }
        }
    }

    // Deep copy of objects the way Unity's serializer clones them.
    static class Cloner
    {
        static readonly Assembly stubs = typeof(Cloner).Assembly;
        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new();

        public static Object Clone(Object original, Transform parent, bool stays, Vector3? pos, Quaternion? rot)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is GameObject g) return CloneTree(g, parent, stays, pos, rot);
            if (original is Component c)
            {
                var map = new Dictionary<object, object>();
                CloneTree(c.go, parent, stays, pos, rot, map);
                return (Object)map[c];
            }
            var copy = (Object)Activator.CreateInstance(original.GetType(), true);
            CopyFields(original, copy, new Dictionary<object, object> { [original] = copy });
            copy.name = original.name + "(Clone)";
            if (copy is ScriptableObject so) so.Created();
            return copy;
        }

        static GameObject CloneTree(GameObject g, Transform parent, bool stays, Vector3? pos, Quaternion? rot, Dictionary<object, object> map = null)
        {
            map ??= new Dictionary<object, object>();
            Engine.suspend++;
            GameObject root;
            try
            {
                var pairs = new List<(Component, Component)>();
                root = CreateCopy(g, map, pairs);
                root.name = g.name + "(Clone)";
                foreach (var (a, b) in pairs) CopyFields(a, b, map);
                var t = root.transform;
                if (pos.HasValue) { t.position = pos.Value; t.rotation = rot.Value; }
                else if (parent == null) { t.position = g.transform.position; t.rotation = g.transform.rotation; }
                if (parent != null) t.SetParent(parent, stays);
            }
            finally { Engine.suspend--; }
            Engine.Refresh(root);
            return root;
        }

        static GameObject CreateCopy(GameObject g, Dictionary<object, object> map, List<(Component, Component)> pairs)
        {
            var n = new GameObject(g.name) { tag = g.tag, layer = g.layer };
            n.activeSelf = g.activeSelf;
            map[g] = n;
            var ot = g.transform;
            if (ot is RectTransform) n.AddComponent(typeof(RectTransform));
            var nt = n.transform;
            map[ot] = nt;
            nt.localPosition = ot.localPosition; nt.localRotation = ot.localRotation; nt.localScale = ot.localScale;
            if (ot is RectTransform ro && nt is RectTransform rn) ro.CopyTo(rn);
            foreach (var c in g.components)
            {
                if (c is Transform) continue;
                var k = (Component)Activator.CreateInstance(c.GetType(), true);
                if (c is Behaviour b) ((Behaviour)k).enabledField = b.enabledField;
                n.Attach(k);
                map[c] = k;
                pairs.Add((c, k));
            }
            foreach (Transform child in ot.children.ToArray())
            {
                var cc = CreateCopy(child.go, map, pairs);
                cc.transform.SetParent(nt, false);
            }
            return n;
        }

        static FieldInfo[] Fields(Type t)
        {
            if (fieldCache.TryGetValue(t, out var f)) return f;
            var list = new List<FieldInfo>();
            for (var x = t; x != null && x != typeof(object) && x != typeof(MonoBehaviour) && x != typeof(Behaviour) && x != typeof(Component) && x != typeof(Object); x = x.BaseType)
            {
                bool native = x.Assembly == stubs;
                foreach (var fi in x.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (fi.IsDefined(typeof(NonSerializedAttribute))) continue;
                    // Readonly fields are copied here too when they are public or marked
                    // SerializeField. Unity's serializer skips readonly fields, so in Unity a
                    // clone keeps the values its constructor set.
                    if (native || fi.IsPublic || fi.IsDefined(typeof(SerializeField))) list.Add(fi);
                }
            }
            return fieldCache[t] = list.ToArray();
        }

        static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            foreach (var f in Fields(from.GetType()))
            {
                var v = f.GetValue(from);
                bool native = f.DeclaringType.Assembly == stubs;
                if (!native && !Serializable(f.FieldType)) continue;
                var c = CopyValue(v, map, native, 0);
                if (c != Skip) f.SetValue(to, c);
            }
        }

        static bool Serializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsValueType || typeof(Object).IsAssignableFrom(t)) return true;
            // Arrays and lists whose elements are themselves arrays or lists pass this check.
            // Unity does not serialize nested containers, such as jagged arrays or lists of lists,
            // and leaves them out of a clone.
            if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract) return false;
            return t.Assembly == stubs || t.IsDefined(typeof(SerializableAttribute));
        }

        static readonly object Skip = new();
        static object Elem(object e, Dictionary<object, object> map, bool native, int depth)
        {
            var c = CopyValue(e, map, native, depth + 1);
            return c == Skip ? null : c;
        }

        static object CopyValue(object v, Dictionary<object, object> map, bool native, int depth)
        {
            // A null field or element whose type is a plain serializable class stays null in the
            // copy. Unity's serializer instead fills it with a new default instance of that class.
            if (v == null || v is string || v.GetType().IsValueType) return v;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            if (map.TryGetValue(v, out var done)) return done;
            if (depth > 12) return v;
            if (v is Delegate d)
            {
                var list = d.GetInvocationList().Select(x => x.Target != null && map.TryGetValue(x.Target, out var nt)
                    ? Delegate.CreateDelegate(x.GetType(), nt, x.Method) : x).ToArray();
                return Delegate.Combine(list);
            }
            var t = v.GetType();
            if (v is Array a)
            {
                var na = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) na.SetValue(Elem(a.GetValue(i), map, native, depth), i);
                return na;
            }
            if (v is IList l && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var nl = (IList)Activator.CreateInstance(t);
                foreach (var e in l) nl.Add(Elem(e, map, native, depth));
                return nl;
            }
            if (!(t.Assembly == stubs || t.IsDefined(typeof(SerializableAttribute)))) return Skip;
            // Like Unity's serializer, a class without a parameterless constructor is made without running one.
            var n = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) == null
                ? System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t) : Activator.CreateInstance(t, true);
            // Registering the copy before its fields are filled makes every reference to the same
            // plain object share one copy, and it lets cycles close. Unity's serializer copies
            // plain serializable classes by value, so two fields that shared one object get two
            // separate copies, and reference cycles are not kept.
            map[v] = n;
            foreach (var f in Fields(t))
            {
                if (t.Assembly != stubs && !Serializable(f.FieldType)) continue;
                var c = CopyValue(f.GetValue(v), map, native || t.Assembly == stubs, depth + 1);
                if (c != Skip) f.SetValue(n, c);
            }
            return n;
        }
    }
}
