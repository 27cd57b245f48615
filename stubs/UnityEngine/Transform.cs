// Stand-in for the Unity engine: Transform, the place of a GameObject in the hierarchy (parent, children, position, rotation, scale).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal Transform mParent;
        internal readonly List<Transform> mChildren = new List<Transform>();
        internal Vector3 mLocalPosition;
        internal Quaternion mLocalRotation = Quaternion.identity;
        internal Vector3 mLocalScale = Vector3.one;

        internal Transform()
        {
        }

        public Transform parent
        {
            get { return mParent; }
            set { SetParent(value, true); }
        }


        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == mParent) return;
            Vector3 pos = position;
            Quaternion rot = rotation;
            Vector3 scale = lossyScale;

            if (mParent != null) mParent.mChildren.Remove(this);
            else Engine.RemoveRoot(mGameObject);

            mParent = p;
            if (p != null) p.mChildren.Add(this);
            else if (mGameObject.mInScene) Engine.AddRoot(mGameObject);

            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                Vector3 ps = p != null ? p.lossyScale : Vector3.one;
                mLocalScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
            }
            Engine.Refresh(mGameObject);
        }

        private static float Div(float a, float b)
        {
            return b == 0f ? a : a / b;
        }

        internal Transform root
        {
            get
            {
                Transform t = this;
                while (t.mParent != null) t = t.mParent;
                return t;
            }
        }

        public int childCount
        {
            get { return mChildren.Count; }
        }

        public Transform GetChild(int index)
        {
            return mChildren[index];
        }

        /// <summary>Finds a child by name or path ("a/b"), inactive ones too; inside a placeholder a missing child is made.</summary>
        public Transform Find(string n)
        {
            Transform current = this;
            foreach (string part in n.Split('/'))
            {
                if (part.Length == 0) continue;
                Transform next = current.Child(part);
                if (next == null)
                {
                    if (!current.mGameObject.mPlaceholder) return null;
                    next = Engine.MakePlaceholderChild(current, part).mTransform;
                }
                current = next;
            }
            return current;
        }

        // The direct child of this name, or null (makes nothing).
        internal Transform Child(string name)
        {
            foreach (Transform child in mChildren)
            {
                if (child.mGameObject.name == name) return child;
            }
            return null;
        }

        public int GetSiblingIndex()
        {
            return mParent != null ? mParent.mChildren.IndexOf(this) : Engine.RootIndex(mGameObject);
        }

        public void SetSiblingIndex(int index)
        {
            List<Transform> list = mParent != null ? mParent.mChildren : null;
            if (list == null)
            {
                Engine.SetRootIndex(mGameObject, index);
                return;
            }
            list.Remove(this);
            if (index < 0) index = 0;
            if (index > list.Count) index = list.Count;
            list.Insert(index, this);
        }

        public void SetAsLastSibling()
        {
            SetSiblingIndex(int.MaxValue);
        }

        public Vector3 localPosition
        {
            get { return mLocalPosition; }
            set { mLocalPosition = value; }
        }

        public Quaternion localRotation
        {
            get { return mLocalRotation; }
            set { mLocalRotation = value; }
        }

        public Vector3 localScale
        {
            get { return mLocalScale; }
            set { mLocalScale = value; }
        }

        public Vector3 localEulerAngles
        {
            get { return mLocalRotation.eulerAngles; }
            set { mLocalRotation = Quaternion.Euler(value); }
        }

        public Vector3 position
        {
            get { return mParent != null ? mParent.TransformPoint(mLocalPosition) : mLocalPosition; }
            set { mLocalPosition = mParent != null ? mParent.InverseTransformPoint(value) : value; }
        }

        internal Quaternion rotation
        {
            get { return mParent != null ? mParent.rotation * mLocalRotation : mLocalRotation; }
            set { mLocalRotation = mParent != null ? Quaternion.Inverse(mParent.rotation) * value : value; }
        }

        internal Vector3 lossyScale
        {
            get
            {
                Vector3 s = mLocalScale;
                for (Transform t = mParent; t != null; t = t.mParent) s = Vector3.Scale(s, t.mLocalScale);
                return s;
            }
        }

        public void Translate(Vector3 translation)
        {
            Translate(translation, Space.Self);
        }

        /// <summary>Moves the object by the translation turned by the object's rotation (Space.Self).</summary>
        public void Translate(Vector3 translation, Space relativeTo)
        {
            position = position + rotation * translation;
        }

        public Vector3 TransformPoint(Vector3 p)
        {
            for (Transform t = this; t != null; t = t.mParent)
            {
                p = t.mLocalRotation * Vector3.Scale(p, t.mLocalScale) + t.mLocalPosition;
            }
            return p;
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            if (mParent != null) p = mParent.InverseTransformPoint(p);
            p = Quaternion.Inverse(mLocalRotation) * (p - mLocalPosition);
            return new Vector3(Div(p.x, mLocalScale.x), Div(p.y, mLocalScale.y), Div(p.z, mLocalScale.z));
        }
    }

    public enum Space
    {
        Self = 1
    }
}
