// Stand-in for the Unity engine: Rect and Bounds.
namespace UnityEngine
{
    public struct Rect
    {
        public float x;
        public float y;
        public float width;
        public float height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }

        /// <summary>Moves the left edge, keeping the right one (the width may turn negative).</summary>
        public float xMin
        {
            get { return x; }
            set
            {
                float right = x + width;
                x = value;
                width = right - value;
            }
        }

        public float yMin
        {
            get { return y; }
            set
            {
                float top = y + height;
                y = value;
                height = top - value;
            }
        }

        public float xMax
        {
            get { return x + width; }
            set { width = value - x; }
        }

        public float yMax
        {
            get { return y + height; }
            set { height = value - y; }
        }

        public static bool operator ==(Rect a, Rect b)
        {
            return a.x == b.x && a.y == b.y && a.width == b.width && a.height == b.height;
        }

        public static bool operator !=(Rect a, Rect b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return other is Rect && this == (Rect)other;
        }

        public override int GetHashCode()
        {
            return x.GetHashCode() ^ (width.GetHashCode() << 2) ^ (y.GetHashCode() >> 2) ^ (height.GetHashCode() >> 1);
        }
    }

    public struct Bounds
    {
        private Vector3 mCenter;
        private Vector3 mExtents;

        public Bounds(Vector3 center, Vector3 size)
        {
            mCenter = center;
            mExtents = size * 0.5f;
        }

        public Vector3 size
        {
            get { return mExtents * 2f; }
        }

        public Vector3 min
        {
            get { return mCenter - mExtents; }
            set { SetMinMax(value, max); }
        }

        public Vector3 max
        {
            get { return mCenter + mExtents; }
            set { SetMinMax(min, value); }
        }

        private void SetMinMax(Vector3 lo, Vector3 hi)
        {
            mExtents = (hi - lo) * 0.5f;
            mCenter = lo + mExtents;
        }

        /// <summary>Grows the bounds to hold the point.</summary>
        public void Encapsulate(Vector3 point)
        {
            Vector3 lo = min;
            Vector3 hi = max;
            SetMinMax(new Vector3(Mathf.Min(lo.x, point.x), Mathf.Min(lo.y, point.y), Mathf.Min(lo.z, point.z)),
                new Vector3(Mathf.Max(hi.x, point.x), Mathf.Max(hi.y, point.y), Mathf.Max(hi.z, point.z)));
        }
    }
}
