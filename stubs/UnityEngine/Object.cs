// Plain stand-in for the Unity engine, written from this project's calls: objects, components,
// transforms and the attributes the scripts carry. Not the engine; the host is player/.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
    public class Object {
        string objectName;
        internal bool destroyed;

        public virtual string name { get { return objectName; } set { objectName = value; } }

        public static implicit operator bool(Object o) { return o != null && !o.destroyed; }

        public static T Instantiate<T>(T original) where T : Object { return Instantiate(original, null); }

        /// <summary>
        /// Copies the original's object with its children and components; fields of the copies
        /// that referred inside the original refer to the matching copies.
        /// </summary>
        public static T Instantiate<T>(T original, Transform parent) where T : Object {
            var source = original as GameObject ?? ((Component) (Object) original).gameObject;
            var map = new Dictionary<Object, Object>();
            var copy = Copy(source, map);
            copy.name = source.name + "(Clone)";
            copy.transform.SetParent(parent, false);
            foreach (var c in map.Values.OfType<Component>()) {
                for (var t = c.GetType(); t != typeof(Component); t = t.BaseType) {
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
                        var value = f.GetValue(c);
                        Object mapped;
                        if (value is Object o && map.TryGetValue(o, out mapped)) {
                            f.SetValue(c, mapped);
                        } else if (value is Object[] array) {
                            var clone = (Object[]) array.Clone();
                            for (var i = 0; i < clone.Length; i++) {
                                if (clone[i] != null && map.TryGetValue(clone[i], out mapped)) { clone[i] = mapped; }
                            }
                            f.SetValue(c, clone);
                        }
                    }
                }
            }
            if (copy.activeInHierarchy && Engine.building == null) { Engine.Activate(copy, true); }
            return (T) map[original];
        }

        static GameObject Copy(GameObject source, Dictionary<Object, Object> map) {
            var copy = new GameObject(source.name) { active = source.active };
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localEulerAngles = source.transform.localEulerAngles;
            foreach (var c in source.components.Skip(1)) {
                // MemberwiseClone copies every field, unserialized ones too, and the remapping
                // above only replaces Object references and Object arrays, so lists and other
                // arrays stay shared between original and copy; Unity copies only serialized
                // fields and gives the copy its own lists and arrays.
                var clone = (Component) c.MemberwiseClone();
                clone.gameObject = copy;
                clone.Cloned();
                copy.components.Add(clone);
                map[c] = clone;
            }
            foreach (var child in source.transform.children) {
                Copy(child.gameObject, map).transform.SetParent(copy.transform, false);
            }
            return copy;
        }

        /// <summary>Destroyed at the end of the frame.</summary>
        public static void Destroy(Object obj) {
            Engine.doomed.Add(obj);
        }
    }

    public sealed class GameObject : Object {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;
        internal readonly Engine.SceneData scene = Engine.building ?? Engine.loaded.FirstOrDefault();

        public GameObject(string name) {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            Engine.objects.Add(this);
        }

        public Transform transform { get; }
        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

        /// <summary>A component added to an active object wakes at once, unless a scene is building.</summary>
        public T AddComponent<T>() where T : Component, new() {
            var c = new T { gameObject = this };
            components.Add(c);
            if (activeInHierarchy && Engine.building == null) { Engine.Wake(c); }
            return c;
        }

        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }
        public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }

        public void SetActive(bool value) {
            if (active == value) { return; }
            var parentActive = transform.parent == null || transform.parent.gameObject.activeInHierarchy;
            active = value;
            if (parentActive && Engine.building == null) { Engine.Activate(this, value); }
        }
    }

    public class Component : Object {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

        internal virtual void Cloned() { }
        internal virtual void Tick() { }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>().FirstOrDefault(); }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) {
            var found = new List<T>();
            Collect(gameObject, includeInactive, found);
            return found.ToArray();
        }

        /// <summary>Active objects only.</summary>
        public void GetComponentsInChildren<T>(List<T> results) {
            results.Clear();
            Collect(gameObject, false, results);
        }

        static void Collect<T>(GameObject go, bool includeInactive, List<T> found) {
            if (!includeInactive && !go.activeSelf) { return; }
            found.AddRange(go.components.OfType<T>());
            foreach (var child in go.transform.children) { Collect(child.gameObject, includeInactive, found); }
        }
    }

    public class Behaviour : Component {
        bool on = true;
        internal bool awoken, started;

        public bool enabled {
            get { return on; }
            set {
                if (on == value) { return; }
                on = value;
                if (awoken && gameObject.activeInHierarchy) { Engine.Call(this, value ? "OnEnable" : "OnDisable"); }
            }
        }

        public bool isActiveAndEnabled { get { return on && awoken && !destroyed && gameObject.activeInHierarchy; } }

        internal override void Cloned() { awoken = started = false; }
    }

    /// <summary>Its life-cycle methods are found by name and called by the engine's frames.</summary>
    public class MonoBehaviour : Behaviour {
        public void StartCoroutine(IEnumerator routine) {
            Engine.StartCoroutine(this, routine);
        }
    }

    /// <summary>Positions only: rotation is kept as angles and scale is not modelled.</summary>
    public class Transform : Component {
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localEulerAngles;

        public Transform parent { get; private set; }

        public Vector3 position {
            get { return parent == null ? localPosition : parent.position + localPosition; }
            set { localPosition = parent == null ? value : value - parent.position; }
        }

        public void SetParent(Transform newParent, bool worldPositionStays = true) {
            var world = position;
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
            if (worldPositionStays) { position = world; }
        }

        public void Rotate(Vector3 axis, float angle) {
            var e = localEulerAngles + axis * angle;
            // C#'s % keeps the sign, so turning to −30 reads back as −30 here, where Unity's
            // localEulerAngles always reads back within 0 to 360; angles are also added per axis
            // here, while Unity composes rotations.
            localEulerAngles = new Vector3(e.x % 360, e.y % 360, e.z % 360);
        }

        public Vector3 TransformPoint(Vector3 point) { return position + point; }
        public Vector3 InverseTransformPoint(Vector3 point) { return point - position; }
    }

    /// <summary>
    /// These attributes drop their arguments and do nothing: AddComponent adds no required
    /// component here, unlike Unity, which adds the type named in RequireComponent, and Unity's
    /// RangeAttribute and HeaderAttribute keep their values as fields.
    /// </summary>
    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    public class TextAreaAttribute : Attribute { public TextAreaAttribute(int minLines, int maxLines) { } }
    public class RequireComponent : Attribute { public RequireComponent(Type type) { } }
}
