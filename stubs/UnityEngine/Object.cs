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
            get { Component c = this as Component; return c != null && (object)c.gameObject != null ? c.gameObject.name : _name; }
            set { Component c = this as Component; if (c != null && (object)c.gameObject != null) c.gameObject.name = value; else _name = value; }
        }

        public static void Destroy(Object obj) { EngineLoop.Destroy(obj); }

        public static Object Instantiate(Object original) { return Copy(original, null, null); }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Copy(original, position, rotation); }

        static Object Copy(Object original, Vector3? position, Quaternion? rotation)
        {
            if ((object)original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            // Only a GameObject loaded as a prefab can be copied here: a component makes the cast
            // throw, and a live GameObject has no prefabSpecs. Unity clones any object, live or
            // asset.
            return Prefabs.Instantiate((GameObject)original, position, rotation);
        }

        // Like Unity, a destroyed object compares equal to null.
        static bool IsNull(Object o) { return (object)o == null || o.destroyed; }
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
        bool _enabled = true;

        // As in Unity, a behaviour on its GameObject gets OnDisable when turned off and OnEnable when turned on again.
        public bool enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                MonoBehaviour mb = this as MonoBehaviour;
                if ((object)mb != null && !destroyed && !gameObject.destroyed && gameObject.components.Contains(this)) Messages.Send(mb, value ? "OnEnable" : "OnDisable");
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        /// <summary>
        /// Both overloads return nothing, unlike Unity, whose StartCoroutine gives back a Coroutine
        /// that can be yielded on or stopped.
        /// </summary>
        public void StartCoroutine(IEnumerator routine) { EngineLoop.StartCoroutine(this, routine); }

        public void StartCoroutine(string methodName)
        {
            var m = Messages.Find(GetType(), methodName, 0);
            if (m == null) { Debug.Log("Coroutine '" + methodName + "' couldn't be started!"); return; }
            IEnumerator routine = null;
            object result;
            if (Messages.Call(this, m, null, out result)) routine = result as IEnumerator;
            if (routine != null) EngineLoop.StartCoroutine(this, routine);
        }
    }

    public sealed class GameObject : Object
    {
        internal static GameObject constructing;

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

        /// <summary>
        /// A plain field that accepts any string, unlike Unity, where setting a tag not defined in
        /// the project throws.
        /// </summary>
        public string tag = "Untagged";
        public Transform transform { get { return _transform; } }
        public Collider2D collider2D { get { return GetComponent<Collider2D>(); } }
        public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(string className)
        {
            var t = Prefabs.FindComponentType(className);
            if (t == null) { Debug.Log("Can't add component because class '" + className + "' doesn't exist!"); return null; }
            return AddComponent(t);
        }

        internal Component AddComponent(Type type)
        {
            var c = Create(type);
            components.Add(c);
            EngineLoop.Register(c);
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null) Messages.Wake(mb);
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
        /// <summary>
        /// Internal, so game code cannot read or set localPosition as it can in Unity.
        /// </summary>
        internal Vector3 localPosition;
        internal readonly List<Transform> children = new List<Transform>();
        Transform _parent;

        public Vector3 position
        {
            get { return (object)_parent == null ? localPosition : _parent.position + localPosition; }
            set { localPosition = (object)_parent == null ? value : value - _parent.position; }
        }

        public Quaternion rotation = Quaternion.identity;
        /// <summary>
        /// Gives the same value as rotation even under a parent, unlike Unity, where localRotation
        /// is relative to the parent. Rotation and localScale are not inherited from the parent
        /// here either.
        /// </summary>
        public Quaternion localRotation { get { return rotation; } }
        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        public Vector3 localScale = new Vector3(1, 1, 1);

        public Transform parent
        {
            get { return _parent; }
            set
            {
                var world = position;
                if ((object)_parent != null) _parent.children.Remove(this);
                _parent = value;
                if ((object)_parent != null) _parent.children.Add(this);
                position = world;
            }
        }
    }
}
