// Stand-in for the Unity engine (not the engine itself): the object model that the game's scripts use.
// Objects, components, game objects and their transforms, with Unity's null rules for destroyed objects.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; }

        static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.destroyed;
        }

        public static implicit operator bool(Object o)
        {
            return !IsNull(o);
        }

        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a) || IsNull(b))
            {
                return IsNull(a) && IsNull(b);
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return other is Object o ? this == o : other == null && IsNull(this);
        }

        public override int GetHashCode()
        {
            return RuntimeHelpers.GetHashCode(this);
        }

        public override string ToString()
        {
            // Returns the bare name; Unity's Object.ToString also appends the type in parentheses.
            return name;
        }

        /// <summary>
        /// Destruction takes effect at once here, whereas Unity destroys the object after the
        /// current frame's update loop.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj is GameObject go)
            {
                Engine.DestroyTree(go);
            }
            else if (obj is Component c && c)
            {
                c.gameObject.components.Remove(c);
                c.destroyed = true;
            }
            else if (obj)
            {
                obj.destroyed = true;
            }
        }

        /// <summary>Keeps the root of the object's hierarchy when another scene is loaded.</summary>
        public static void DontDestroyOnLoad(Object target)
        {
            // Marks the root of a child's hierarchy, whereas Unity's DontDestroyOnLoad acts only
            // on root objects and warns for any other.
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go)
            {
                go.transform.root.gameObject.kept = true;
            }
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return Cloner.Clone(original);
        }
    }

    public class Component : Object
    {
        internal GameObject owner;

        public GameObject gameObject
        {
            get { return owner; }
        }

        public Transform transform
        {
            get { return owner.transform; }
        }

        public string tag
        {
            get { return owner.tag; }
            set { owner.tag = value; }
        }

        public override string name
        {
            get { return owner.name; }
            set { owner.name = value; }
        }

        public T GetComponent<T>()
        {
            return owner.GetComponent<T>();
        }

        // Engine hooks: the game object became active in the hierarchy, or stopped being so, and
        // a frame's tick after the scripts' updates.
        internal virtual void EngineEnable() { }
        internal virtual void EngineDisable() { }
        internal virtual void EngineTick() { }
        internal virtual void Attached() { }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public int layer;
        internal bool activeFlag = true;
        internal bool kept;
        internal readonly List<Component> components = new List<Component>();

        public Transform transform { get; }

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            // Every new game object gets a RectTransform here; in Unity a plain game object gets a
            // plain Transform.
            transform = new RectTransform();
            transform.owner = this;
            components.Add(transform);
            Engine.roots.Add(this);
        }

        public bool activeSelf
        {
            get { return activeFlag; }
        }

        public bool activeInHierarchy
        {
            get { return !destroyed && activeFlag && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (value == activeFlag || destroyed)
            {
                return;
            }
            bool was = activeInHierarchy;
            activeFlag = value;
            Engine.ActivationChanged(this, was);
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T found && !c.destroyed)
                {
                    return found;
                }
            }
            return default(T);
        }

        public T[] GetComponents<T>()
        {
            List<T> found = new List<T>();
            foreach (Component c in components)
            {
                if (c is T t && !c.destroyed)
                {
                    found.Add(t);
                }
            }
            return found.ToArray();
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T();
            Attach(c);
            return c;
        }

        internal void Attach(Component c)
        {
            c.owner = this;
            components.Add(c);
            c.Attached();
            if (activeInHierarchy)
            {
                c.EngineEnable();
            }
        }

        /// <summary>The first active game object with the tag, or null.</summary>
        public static GameObject FindWithTag(string tag)
        {
            // A tag that is not defined gives null in this stub, unlike Unity, which throws.
            foreach (GameObject go in Engine.AllObjects())
            {
                if (go.activeInHierarchy && go.tag == tag)
                {
                    return go;
                }
            }
            return null;
        }

        /// <summary>Calls the named method on every script of this object that has it.</summary>
        public void SendMessage(string methodName, object value = null)
        {
            foreach (Component c in components.ToArray())
            {
                if (c is MonoBehaviour b && !c.destroyed)
                {
                    Engine.Call(b, methodName, value);
                }
            }
        }
    }

    public class Transform : Component
    {
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;

        /// <summary>The parent's position plus the local one.</summary>
        public Vector3 position
        {
            // Positions are only added; the parents' scale and rotation, which Unity applies, are
            // ignored.
            get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
            set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
        }

        public Transform parent
        {
            get { return parentTransform; }
            set { SetParent(value); }
        }

        public Transform root
        {
            get { return parentTransform == null ? this : parentTransform.root; }
        }

        public int childCount
        {
            get { return children.Count; }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public void SetParent(Transform newParent)
        {
            SetParent(newParent, true);
        }

        /// <summary>As in Unity, the world position stays unless worldPositionStays is false.</summary>
        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            if (newParent == parentTransform || gameObject.destroyed)
            {
                return;
            }
            bool was = gameObject.activeInHierarchy;
            Vector3 world = position;
            if (parentTransform == null)
            {
                Engine.roots.Remove(gameObject);
            }
            else
            {
                parentTransform.children.Remove(this);
            }
            parentTransform = newParent;
            if (newParent == null)
            {
                Engine.roots.Add(gameObject);
            }
            else
            {
                newParent.children.Add(this);
            }
            if (worldPositionStays)
            {
                position = world;
            }
            Engine.ActivationChanged(gameObject, was);
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
    }

    /// <summary>Base of every script. The engine calls Awake, OnEnable, Start, Update and OnDisable.</summary>
    public class MonoBehaviour : Component
    {
        internal bool awoken;
        internal bool started;

        public Coroutine StartCoroutine(System.Collections.IEnumerator routine)
        {
            return Engine.StartCoroutine(this, routine);
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            Engine.AddInvoke(this, methodName, time, repeatRate);
        }

        /// <summary>Cancels every Invoke and InvokeRepeating on this script.</summary>
        public void CancelInvoke()
        {
            Engine.CancelInvokes(this);
        }

        internal override void EngineEnable()
        {
            if (!awoken)
            {
                awoken = true;
                Engine.Call(this, "Awake", null);
            }
            if (gameObject.activeInHierarchy && !destroyed)
            {
                Engine.Call(this, "OnEnable", null);
            }
        }

        internal override void EngineDisable()
        {
            Engine.StopCoroutines(this);
            Engine.Call(this, "OnDisable", null);
        }
    }
}
