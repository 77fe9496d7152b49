// Stand-in for the Unity engine (UnityEngine): plain replacement so the game runs without Unity.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        string _name = "";
        internal bool destroyed, pendingDestroy;

        public string name
        {
            get { return this is Component c && c.gameObject is not null ? c.gameObject.name : _name; }
            set { if (this is Component c && c.gameObject is not null) c.gameObject.name = value; else _name = value; }
        }

        public static void Destroy(Object obj) { EngineLoop.Destroy(obj); }

        public static Object Instantiate(Object original) { return Copy(original, null, null); }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Copy(original, position, rotation); }

        static Object Copy(Object original, Vector3? position, Quaternion? rotation)
        {
            if (original is null) throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is GameObject go) return Prefabs.Instantiate(go, position, rotation);
            return (Object)original.MemberwiseClone();
        }

        // Like Unity, a destroyed object compares equal to null.
        static bool IsNull(Object o) { return o is null || o.destroyed; }
        public static bool operator ==(Object a, Object b) { return IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b); }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
    }

    public class Component : Object
    {
        GameObject _gameObject;

        protected Component() { _gameObject = GameObject.constructing; }

        public GameObject gameObject { get { return _gameObject; } }
        public Transform transform { get { return _gameObject.transform; } }
        public AudioSource audio { get { return _gameObject.GetComponent<AudioSource>(); } }
        public Rigidbody2D rigidbody2D { get { return _gameObject.GetComponent<Rigidbody2D>(); } }

        public void SendMessage(string methodName) { _gameObject.SendMessage(methodName); }

        internal bool Live { get { return !destroyed && !pendingDestroy && !_gameObject.destroyed && !_gameObject.pendingDestroy; } }
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public void StartCoroutine(IEnumerator routine) { EngineLoop.StartCoroutine(this, routine); }

        public void StartCoroutine(string methodName)
        {
            var m = Messages.Find(GetType(), methodName, 0);
            if (m == null) { Debug.Log("Coroutine '" + methodName + "' couldn't be started!"); return; }
            IEnumerator routine = null;
            if (Messages.Call(this, m, null, out object result)) routine = result as IEnumerator;
            if (routine != null) EngineLoop.StartCoroutine(this, routine);
        }
    }

    public sealed class GameObject : Object
    {
        [ThreadStatic] internal static GameObject constructing;

        internal readonly List<Component> components = new List<Component>();
        internal List<Prefabs.Spec> prefabSpecs; // set on prefab templates only (never live)
        readonly Transform _transform;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            var saved = constructing;
            constructing = this;
            try { _transform = new Transform(); } finally { constructing = saved; }
            components.Add(_transform);
        }

        public string tag { get; set; } = "Untagged";
        public Transform transform { get { return _transform; } }
        public Collider2D collider2D { get { return GetComponent<Collider2D>(); } }
        public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T), null); }

        public Component AddComponent(string className)
        {
            var t = Prefabs.FindComponentType(className);
            if (t == null) { Debug.Log("Can't add component because class '" + className + "' doesn't exist!"); return null; }
            return AddComponent(t, null);
        }

        internal Component AddComponent(Type type, Action<Component> beforeAwake)
        {
            var c = Create(type);
            beforeAwake?.Invoke(c);
            Attach(c);
            return c;
        }

        internal Component Create(Type type)
        {
            var saved = constructing;
            constructing = this;
            try { return (Component)Activator.CreateInstance(type, true); }
            catch (System.Reflection.TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); throw; }
            finally { constructing = saved; }
        }

        internal void Attach(Component c)
        {
            components.Add(c);
            EngineLoop.Register(c);
            if (c is MonoBehaviour mb) Messages.Send(mb, "Awake");
        }

        public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }

        public Component GetComponent(Type type)
        {
            foreach (var c in components) if (type.IsInstanceOfType(c)) return c;
            return null;
        }

        public void SendMessage(string methodName) { Messages.SendToObject(this, methodName, false, null); }

        public void SendMessage(string methodName, object value) { Messages.SendToObject(this, methodName, true, value); }
    }

    // Positions follow a translation-only parent chain: world position = parent's world position + local position.
    public class Transform : Component
    {
        internal Vector3 localPosition;
        internal readonly List<Transform> children = new List<Transform>();
        Transform _parent;

        public Vector3 position
        {
            get { return _parent is null ? localPosition : _parent.position + localPosition; }
            set { localPosition = _parent is null ? value : value - _parent.position; }
        }

        public Quaternion rotation { get; set; } = Quaternion.identity;
        public Quaternion localRotation { get { return rotation; } set { rotation = value; } }
        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        public Vector3 localScale { get; set; } = new Vector3(1, 1, 1);

        public Transform parent
        {
            get { return _parent; }
            set
            {
                var world = position;
                _parent?.children.Remove(this);
                _parent = value;
                _parent?.children.Add(this);
                position = world;
            }
        }
    }
}
