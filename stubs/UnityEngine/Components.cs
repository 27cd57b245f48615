// Stand-in for the Unity engine: the built-in components the project uses (camera, audio, colliders, renderers, particles, animation); they hold their settings and draw or play nothing.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        [SerializeField] private bool m_Orthographic;
        [SerializeField] private float m_OrthographicSize = 5f;
        [SerializeField] private Rect m_Rect = new Rect(0f, 0f, 1f, 1f);

        /// <summary>The first enabled camera of the active scene objects (there are no tags here).</summary>
        public static Camera main
        {
            get
            {
                System.Collections.Generic.List<Component> found = new System.Collections.Generic.List<Component>();
                foreach (GameObject root in Engine.Roots) Engine.CollectInChildren(root, typeof(Camera), false, found);
                foreach (Camera c in found)
                {
                    if (c.enabled) return c;
                }
                return null;
            }
        }

        public bool orthographic
        {
            get { return m_Orthographic; }
            set { m_Orthographic = value; }
        }

        public float orthographicSize
        {
            get { return m_OrthographicSize; }
            set { m_OrthographicSize = value; }
        }

        /// <summary>The viewport on the screen, in 0..1.</summary>
        public Rect rect
        {
            get { return m_Rect; }
            set { m_Rect = value; }
        }

        /// <summary>The screen pixel a world point falls on, seen through this camera as an orthographic one.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float w = m_Rect.width * Screen.width;
            float h = m_Rect.height * Screen.height;
            float halfH = m_OrthographicSize;
            float halfW = h > 0f ? halfH * w / h : 0f;
            float x = m_Rect.x * Screen.width + (halfW != 0f ? (local.x / halfW + 1f) * 0.5f * w : 0f);
            float y = m_Rect.y * Screen.height + (halfH != 0f ? (local.y / halfH + 1f) * 0.5f * h : 0f);
            return new Vector3(x, y, local.z);
        }
    }

    /// <summary>Plays nothing: a blank clip has no length, so only a looping source counts as playing.</summary>
    public class AudioSource : Behaviour
    {
        private bool mPlaying;

        public AudioClip clip;
        public bool loop;
        public float time;
        public float volume = 1f;
        public float pitch = 1f;

        public bool isPlaying
        {
            get { return mPlaying && clip != null && loop; }
        }

        public void Play()
        {
            mPlaying = true;
        }

        public void PlayDelayed(float delay)
        {
            mPlaying = true;
        }

        public void Stop()
        {
            mPlaying = false;
        }
    }

    public class AudioClip : Object
    {
    }

    public class Collider : Component
    {
        [SerializeField] private bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }
    }

    public class BoxCollider : Collider
    {
        [SerializeField] private Vector3 m_Center;
        [SerializeField] private Vector3 m_Size = Vector3.one;

        public Vector3 center
        {
            get { return m_Center; }
            set { m_Center = value; }
        }

        public Vector3 size
        {
            get { return m_Size; }
            set { m_Size = value; }
        }
    }

    public class SphereCollider : Collider
    {
        [SerializeField] private float m_Radius = 0.5f;

        public float radius
        {
            get { return m_Radius; }
            set { m_Radius = value; }
        }
    }

    public class MeshRenderer : Component
    {
    }

    public class ParticleSystem : Component
    {
        [SerializeField] private bool m_Emission = true;

        public bool enableEmission
        {
            get { return m_Emission; }
            set { m_Emission = value; }
        }
    }

    /// <summary>Holds no clips: Play has nothing to play.</summary>
    public class Animation : Behaviour
    {
        public bool Play()
        {
            return false;
        }
    }
}
