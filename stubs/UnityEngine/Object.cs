// Stand-in for the Unity engine: UnityEngine.Object, the base of every engine object (name, null semantics, Instantiate, Destroy).
using System;

namespace UnityEngine
{
    public class Object
    {
        private static int sNextId;

        internal int mId = ++sNextId;
        internal bool mDestroyed;
        private string mName = string.Empty;

        public virtual string name
        {
            get { return mName; }
            set { mName = value; }
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        public override bool Equals(object other)
        {
            if (other == null) return IsNull(this);
            Object o = other as Object;
            return (object)o != null && this == o;
        }

        public override int GetHashCode()
        {
            return mId;
        }

        // A destroyed object compares equal to null, as in Unity.
        internal static bool IsNull(Object o)
        {
            return (object)o == null || o.mDestroyed;
        }

        public static bool operator ==(Object x, Object y)
        {
            bool xn = IsNull(x);
            bool yn = IsNull(y);
            if (xn || yn) return xn && yn;
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y)
        {
            return !(x == y);
        }

        public static implicit operator bool(Object o)
        {
            return !IsNull(o);
        }

        // A copy of an asset that is not part of a hierarchy (a texture, a text ...).
        internal Object CloneAsset()
        {
            Object copy = (Object)MemberwiseClone();
            copy.mId = ++sNextId;
            copy.mName = mName + "(Clone)";
            return copy;
        }

        /// <summary>A copy: for a GameObject (or a component of one) the whole hierarchy with its components and their serialized fields, references inside it pointing at the copies; a new scene root, woken if active.</summary>
        public static Object Instantiate(Object original)
        {
            return Cloner.Clone(original);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Cloner.Clone(original);
        }

        /// <summary>Destroys the object at the end of the frame: OnDisable and OnDestroy run, a GameObject leaves the scene with its hierarchy, and it compares equal to null from then on.</summary>
        public static void Destroy(Object obj)
        {
            if (IsNull(obj)) return;
            Engine.QueueDestroy(obj);
        }

        /// <summary>Destroys the object at the end of the frame in which t seconds (game time) have passed.</summary>
        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            Engine.QueueDestroy(obj, t);
        }

        /// <summary>The older name of Destroy.</summary>
        public static void DestroyObject(Object obj)
        {
            Destroy(obj);
        }

        /// <summary>Destroys the object now.</summary>
        public static void DestroyImmediate(Object obj)
        {
            if (IsNull(obj)) return;
            Engine.DestroyNow(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject;
            if (go == null && target is Component) go = ((Component)target).gameObject;
            if (go != null) go.transform.root.gameObject.mPersistent = true;
        }
    }
}
