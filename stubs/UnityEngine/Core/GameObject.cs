// Stand-in for UnityEngine's GameObject (Unity is not here): components, activation with the script lifecycle, tags, Find, SendMessage.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new();
        internal bool isAsset, keep, activeField = true;
        public Transform transform { get; internal set; }
        /// <summary>
        /// Any string is accepted as a tag here, whereas Unity throws for a tag that is not defined
        /// in the tag manager.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }

        public GameObject() : this("New Game Object") { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            isAsset = Engine.buildingAsset > 0;
            transform = new Transform();
            Attach(transform);
            if (!isAsset) Engine.objects.Add(this);
            foreach (var t in components) AddComponent(t);
        }

        public GameObject gameObject => this;
        public bool activeSelf { get => activeField; internal set => activeField = value; }
        public bool activeInHierarchy => !isAsset && !destroyed && activeField && (transform.parent == null || transform.parent.go.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (activeField == value) return;
            activeField = value;
            Engine.Refresh(this);
        }

        internal void Attach(Component c)
        {
            c.go = this;
            components.Add(c);
            if (!isAsset && c is Behaviour b) Engine.behaviours.Add(b);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            if (type == typeof(Transform)) return transform;
            if (type == typeof(RectTransform))
            {
                if (transform is RectTransform r) return r;
                var rt = new RectTransform();
                transform.MoveTo(rt);
                components[components.IndexOf(transform)] = rt;
                rt.go = this;
                transform.destroyed = true;
                transform = rt;
                return rt;
            }
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            if (Engine.suspend == 0) Engine.Refresh(this, false);
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type) => components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c));
        public T[] GetComponents<T>() => GetComponents(typeof(T)).Cast<T>().ToArray();
        public Component[] GetComponents(Type type) => components.Where(c => !c.destroyed && type.IsInstanceOfType(c)).ToArray();
        public T GetComponentInChildren<T>(bool includeInactive = false) => (T)(object)GetComponentInChildren(typeof(T), includeInactive);
        public Component GetComponentInChildren(Type type, bool includeInactive = false) => InChildren(type, includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => InChildren(typeof(T), includeInactive).Cast<T>().ToArray();
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) => InChildren(type, includeInactive).ToArray();
        public T GetComponentInParent<T>() => (T)(object)GetComponentInParent(typeof(T));
        public Component GetComponentInParent(Type type) => InParent(type).FirstOrDefault();

        IEnumerable<Component> InChildren(Type type, bool includeInactive)
        {
            if (!includeInactive && !(isAsset ? activeField : activeInHierarchy)) yield break;
            foreach (var c in GetComponents(type)) yield return c;
            foreach (var t in transform.children.ToArray())
                foreach (var c in t.go.InChildren(type, includeInactive)) yield return c;
        }
        IEnumerable<Component> InParent(Type type)
        {
            for (var t = transform; t != null; t = t.parent)
                if (t.go.activeInHierarchy || isAsset && t.go.activeField)
                    foreach (var c in t.go.GetComponents(type)) yield return c;
        }

        public static GameObject Find(string name)
        {
            var parts = name.Split('/');
            bool rooted = name.StartsWith("/");
            foreach (var go in Engine.objects.ToArray())
            {
                if (!go.activeInHierarchy || go.name != parts[^1]) continue;
                var t = go.transform;
                int i = parts.Length - 2;
                for (; i >= 0 && parts[i] != ""; i--)
                {
                    t = t.parent;
                    if (t == null || t.name != parts[i]) break;
                }
                if ((i < 0 || parts[i] == "") && (!rooted || t.parent == null)) return go;
            }
            return null;
        }
        /// <summary>
        /// A tag nobody uses gives an empty array here, even if it was never defined, whereas Unity
        /// throws for a tag that is not defined.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.objects.Where(g => g.activeInHierarchy && g.tag == tag).ToArray();

        public void SendMessage(string methodName) => SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, object value) => SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            if (!activeInHierarchy) return;
            bool any = false;
            foreach (var c in components.ToArray())
                if (c is MonoBehaviour && !c.destroyed) any |= Engine.Message(c, methodName, value);
            if (!any && options == SendMessageOptions.RequireReceiver)
                Console.Error.WriteLine("SendMessage " + methodName + " has no receiver!");
        }
    }
}
