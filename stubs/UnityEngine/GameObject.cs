// Stand-in for the Unity engine: GameObject, a node of the scene graph holding its Transform and components.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> mComponents = new List<Component>();
        internal Transform mTransform;
        internal bool mActiveSelf = true;
        internal bool mInScene;
        internal bool mPlaceholder;
        internal bool mPersistent;

        public int layer;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, true)
        {
        }

        private GameObject(string name, bool inScene)
        {
            this.name = name;
            mTransform = new Transform();
            mTransform.mGameObject = this;
            mComponents.Add(mTransform);
            mInScene = inScene;
            if (inScene) Engine.AddRoot(this);
        }

        // An object outside the scene (a prefab asset or a part of one): no Awake until instantiated.
        internal static GameObject CreateAsset(string name)
        {
            return new GameObject(name, false);
        }

        public Transform transform
        {
            get { return mTransform; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeSelf
        {
            get { return mActiveSelf; }
        }

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = mTransform; t != null; t = t.mParent)
                {
                    if (!t.mGameObject.mActiveSelf) return false;
                }
                return true;
            }
        }

        /// <summary>Activating runs Awake (the first time) and OnEnable in the hierarchy; deactivating runs OnDisable and stops its coroutines.</summary>
        public void SetActive(bool value)
        {
            if (mActiveSelf == value) return;
            mActiveSelf = value;
            Engine.Refresh(this);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        /// <summary>Adds the component (after the ones its RequireComponent names); in an active scene object it gets Awake and OnEnable.</summary>
        public Component AddComponent(Type componentType)
        {
            Component c = Attach(componentType);
            Engine.Refresh(this);
            return c;
        }

        // Adds the component (and the ones it requires) without running its Awake.
        internal Component Attach(Type componentType)
        {
            foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                Type t = req.m_Type0;
                if (t != null && !t.IsAbstract && FindComponent(t) == null) Attach(t);
            }
            Component c = (Component)Activator.CreateInstance(componentType, true);
            c.mGameObject = this;
            mComponents.Add(c);
            if (mPlaceholder) Engine.FillPlaceholderFields(c);
            return c;
        }

        internal Component FindComponent(Type type)
        {
            foreach (Component c in mComponents)
            {
                if (!c.mDestroyed && type.IsInstanceOfType(c)) return c;
            }
            return null;
        }

        // Inside a placeholder the component asked for and not found is made on this object; but an object
        // carries one controller (a behaviour named ...Controller), so asking one for another finds none.
        private Component MakeInPlaceholder(Type type)
        {
            if (type.Name.EndsWith("Controller") && mComponents.Exists(c => !c.mDestroyed && c is MonoBehaviour && c.GetType().Name.EndsWith("Controller"))) return null;
            return mPlaceholder && Engine.CanMake(type) ? AddComponent(type) : null;
        }

        private Component FindOrMake(Type type)
        {
            Component c = FindComponent(type);
            return c != null ? c : MakeInPlaceholder(type);
        }

        public T GetComponent<T>()
        {
            return (T)(object)FindOrMake(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            return FindOrMake(type);
        }

        /// <summary>The component whose type has this name; inside a placeholder a behaviour of that name is made.</summary>
        public Component GetComponent(string type)
        {
            foreach (Component c in mComponents)
            {
                if (!c.mDestroyed && c.GetType().Name == type) return c;
            }
            Type made = mPlaceholder ? Resources.FindType(type) : null;
            return made != null ? AddComponent(made) : null;
        }

        public T[] GetComponents<T>()
        {
            List<Component> found = new List<Component>();
            Engine.Collect(this, typeof(T), found);
            return Engine.Cast<T>(found);
        }

        /// <summary>The first in this object or its active children, depth first; inside a placeholder it is made on this object when there is none.</summary>
        public T GetComponentInChildren<T>()
        {
            Component c = Engine.FindInChildren(this, typeof(T));
            return (T)(object)(c != null ? c : MakeInPlaceholder(typeof(T)));
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        /// <summary>The ones in this object and its children; a placeholder holds none it was not given (the children a code walks are in its view).</summary>
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<Component> found = new List<Component>();
            Engine.CollectInChildren(this, typeof(T), includeInactive, found);
            return Engine.Cast<T>(found);
        }

        /// <summary>The first in this object or its active parents; inside a placeholder it is made on this object when there is none.</summary>
        public T GetComponentInParent<T>()
        {
            for (Transform t = mTransform; t != null; t = t.mParent)
            {
                GameObject go = t.mGameObject;
                if (!go.activeInHierarchy) continue;
                Component c = go.FindComponent(typeof(T));
                if (c != null) return (T)(object)c;
            }
            return (T)(object)MakeInPlaceholder(typeof(T));
        }

        public void SendMessage(string methodName, object value)
        {
            SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        }

        /// <summary>Calls the method on every behaviour of this object (private ones too), if the object is active.</summary>
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            if (!Engine.Send(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }

        /// <summary>The first active object of the scene with this name.</summary>
        public static GameObject Find(string name)
        {
            List<GameObject> all = new List<GameObject>();
            foreach (GameObject root in Engine.Roots) Engine.CollectObjects(root, all);
            foreach (GameObject go in all)
            {
                if (go.name == name) return go;
            }
            return null;
        }
    }
}
