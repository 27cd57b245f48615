// Stand-in for the Unity engine: Engine, the stand-in-only driver of the scene and the frame loop (Frame, Run, Reset, settings).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Not part of Unity: what the engine does between the project's calls. A test or the Player
    /// creates the start object, then calls Frame() (or Run(n)) and reads the scene from Roots.
    /// </summary>
    public static class Engine
    {
        private const BindingFlags Methods = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        private class Timer
        {
            public MonoBehaviour owner;
            public string method;
            public float due;
        }

        private static readonly List<GameObject> sRoots = new List<GameObject>();
        private static readonly List<MonoBehaviour> sBehaviours = new List<MonoBehaviour>();
        private static readonly List<Coroutine> sCoroutines = new List<Coroutine>();
        private static readonly List<Timer> sTimers = new List<Timer>();
        private static readonly List<Object> sDestroyQueue = new List<Object>();
        private static readonly List<KeyValuePair<Object, float>> sDestroyLater = new List<KeyValuePair<Object, float>>();
        private static readonly Dictionary<Type, Dictionary<string, MethodInfo>> sMethodCache = new Dictionary<Type, Dictionary<string, MethodInfo>>();
        private static string sDataFolder = ".";
        private static string sPendingScene;
        private static int sPhase;
        private static int sFilling;

        /// <summary>Seconds of game time one Frame() covers (unscaled).</summary>
        public static float FrameTime = 1f / 60f;

        /// <summary>Exceptions the project's code threw inside engine calls; Unity logs them and goes on, so does this.</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();

        /// <summary>Called by SceneManager.LoadScene, after the old scene is emptied, to build the new one (the Player creates the start object).</summary>
        public static Action<string> SceneLoader;

        /// <summary>The system clipboard (TextEditor.Copy writes it).</summary>
        public static string Clipboard { get; internal set; }

        /// <summary>Set by Application.Quit.</summary>
        public static bool QuitRequested { get; internal set; }

        /// <summary>The folder of the game's data: Application.persistentDataPath and streamingAssetsPath.</summary>
        public static string DataFolder
        {
            get { return sDataFolder; }
            set { sDataFolder = value == null ? null : value.Replace('\\', '/').TrimEnd('/'); }
        }

        /// <summary>The folder of the project's views, Resources paths + ".txt" (see Resources.Load); null: none.</summary>
        public static string ResourcesFolder;

        /// <summary>The file PlayerPrefs are kept in (null: kept in memory only). Setting it reads the file.</summary>
        public static string PrefsFile
        {
            get { return PlayerPrefs.sFile; }
            set
            {
                PlayerPrefs.sFile = value;
                PlayerPrefs.Read();
            }
        }

        /// <summary>The root objects of the scene, in order.</summary>
        public static GameObject[] Roots
        {
            get { return sRoots.ToArray(); }
        }

        /// <summary>
        /// The object at PATH from a scene root ("Login/btnEnter"); never makes placeholder children. Of
        /// children sharing a name, "Name[i]" is the i-th (from 0), "Name" the first.
        /// </summary>
        public static GameObject Find(string path)
        {
            string[] parts = path.Split('/');
            Transform current = null;
            foreach (GameObject root in sRoots)
            {
                if (root.name == parts[0])
                {
                    current = root.mTransform;
                    break;
                }
            }
            for (int i = 1; i < parts.Length && current != null; i++) current = Nth(current, parts[i]);
            return current != null ? current.mGameObject : null;
        }

        // The child named part, or for "Name[i]" the i-th child named Name
        private static Transform Nth(Transform parent, string part)
        {
            Transform child = parent.Child(part);
            int open = part.LastIndexOf('[');
            int index;
            if (child != null || open < 1 || !part.EndsWith("]") || !int.TryParse(part.Substring(open + 1, part.Length - open - 2), out index)) return child;
            string name = part.Substring(0, open);
            foreach (Transform t in parent.mChildren)
            {
                if (t.mGameObject.name == name && index-- == 0) return t;
            }
            return null;
        }

        /// <summary>A tap on the screen at (x, y) pixels from the bottom left: Input has it during the next frame.</summary>
        public static void Tap(float x, float y)
        {
            Input.sTap = new Vector3(x, y);
            Input.sTapped = true;
        }

        /// <summary>True for a blank placeholder asset (or a copy or part of one).</summary>
        public static bool IsPlaceholder(GameObject go)
        {
            return go != null && go.mPlaceholder;
        }

        /// <summary>
        /// One frame: Time advances by FrameTime; Start for behaviours not yet started (and those their Start makes), Update, due Invoke
        /// calls, coroutines (yield null, WaitForSeconds, WWW, Coroutine), LateUpdate, WaitForEndOfFrame
        /// coroutines, due Destroy calls, then a scene load asked for by SceneManager.LoadScene.
        /// </summary>
        public static void Frame()
        {
            Time.Advance(FrameTime);
            sPhase++;
            // behaviours made by a Start start in the same frame too, before any Update
            bool started = true;
            while (started)
            {
                started = false;
                foreach (MonoBehaviour b in sBehaviours.ToArray())
                {
                    if (!b.mDestroyed && !b.mStarted && b.isActiveAndEnabled)
                    {
                        b.mStarted = started = true;
                        Call(b, "Start");
                    }
                }
            }
            MonoBehaviour[] list = sBehaviours.ToArray();
            foreach (MonoBehaviour b in list)
            {
                if (!b.mDestroyed && b.mStarted && b.isActiveAndEnabled) Call(b, "Update");
            }
            RunTimers();
            RunCoroutines(false);
            foreach (MonoBehaviour b in list)
            {
                if (!b.mDestroyed && b.mStarted && b.isActiveAndEnabled) Call(b, "LateUpdate");
            }
            RunCoroutines(true);
            Input.sTapped = false;
            RunDestroys();
            if (sPendingScene != null)
            {
                string scene = sPendingScene;
                sPendingScene = null;
                foreach (GameObject root in sRoots.ToArray())
                {
                    if (!root.mPersistent) DestroyNow(root);
                }
                if (SceneLoader != null) SceneLoader(scene);
            }
        }

        public static void Run(int frames)
        {
            for (int i = 0; i < frames; i++) Frame();
        }

        /// <summary>Empties the scene and all pending work (for tests); PlayerPrefs are read again from PrefsFile.</summary>
        public static void Reset()
        {
            foreach (GameObject root in sRoots.ToArray()) DestroyNow(root);
            sRoots.Clear();
            sBehaviours.Clear();
            sCoroutines.Clear();
            sTimers.Clear();
            sDestroyQueue.Clear();
            sDestroyLater.Clear();
            sPendingScene = null;
            Resources.Clear();
            Time.Clear();
            PlayerPrefs.Read();
            Exceptions.Clear();
            QuitRequested = false;
            Clipboard = null;
        }

        // ---- scene ----

        internal static void AddRoot(GameObject go)
        {
            if (!sRoots.Contains(go)) sRoots.Add(go);
        }

        internal static void RemoveRoot(GameObject go)
        {
            sRoots.Remove(go);
        }

        internal static int RootIndex(GameObject go)
        {
            return sRoots.IndexOf(go);
        }

        internal static void SetRootIndex(GameObject go, int index)
        {
            if (!sRoots.Remove(go)) return;
            if (index < 0) index = 0;
            if (index > sRoots.Count) index = sRoots.Count;
            sRoots.Insert(index, go);
        }

        internal static GameObject MakePlaceholderChild(Transform parent, string name)
        {
            GameObject go = GameObject.CreateAsset(name);
            go.mInScene = parent.mGameObject.mInScene;
            go.mPlaceholder = true;
            go.layer = parent.mGameObject.layer;
            go.mTransform.mParent = parent;
            parent.mChildren.Add(go.mTransform);
            return go;
        }

        // A behaviour added to a placeholder: each of its empty serialized fields (public or [SerializeField])
        // of GameObject or component type gets the object named after the field (carrying that component): a
        // child, else one deeper down (a view file's), else a placeholder child made; of another asset type a
        // blank instance, an array an empty one. The toolkit's (NGUI's) own behaviours are left as they are.
        internal static void FillPlaceholderFields(Component c)
        {
            Type type = c.GetType();
            if (!(c is MonoBehaviour) || type.Assembly == typeof(Object).Assembly || type.Assembly.GetName().Name == "NGUI" || sFilling > 3) return;
            sFilling++;
            try
            {
                for (Type t = type; t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    foreach (FieldInfo f in t.GetFields(Methods))
                    {
                        Type ft = f.FieldType;
                        if (f.IsInitOnly || (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false))) continue;
                        // a serialized array is never null: an empty one where the prefab lists none
                        if (ft.IsArray && f.GetValue(c) == null) f.SetValue(c, Array.CreateInstance(ft.GetElementType(), 0));
                        if (!typeof(Object).IsAssignableFrom(ft) || !Object.IsNull((Object)f.GetValue(c))) continue;
                        Object value = null;
                        if (ft == typeof(GameObject)) value = FieldObject(c.transform, f.Name).gameObject;
                        else if (ft == typeof(Transform)) value = FieldObject(c.transform, f.Name);
                        else if (typeof(Component).IsAssignableFrom(ft)) value = CanMake(ft) ? FieldObject(c.transform, f.Name).gameObject.GetComponent(ft) : null;
                        else value = Resources.Blank(ft, f.Name);
                        if (value != null) f.SetValue(c, value);
                    }
                }
            }
            finally
            {
                sFilling--;
            }
        }

        private static Transform FieldObject(Transform t, string name)
        {
            return Below(t, name) ?? t.Find(name);
        }

        // The object of this name under t (a child of that name first), or null (makes nothing)
        private static Transform Below(Transform t, string name)
        {
            Transform found = t.Child(name);
            for (int i = 0; found == null && i < t.mChildren.Count; i++) found = Below(t.mChildren[i], name);
            return found;
        }

        internal static bool CanMake(Type type)
        {
            return typeof(Component).IsAssignableFrom(type) && type != typeof(Transform) && !type.IsAbstract
                && !type.ContainsGenericParameters && type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null;
        }

        internal static T[] Cast<T>(List<Component> found)
        {
            T[] result = new T[found.Count];
            for (int i = 0; i < found.Count; i++) result[i] = (T)(object)found[i];
            return result;
        }

        internal static void Collect(GameObject go, Type type, List<Component> found)
        {
            foreach (Component c in go.mComponents)
            {
                if (!c.mDestroyed && type.IsInstanceOfType(c)) found.Add(c);
            }
        }

        internal static void CollectInChildren(GameObject go, Type type, bool includeInactive, List<Component> found)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            Collect(go, type, found);
            foreach (Transform child in go.mTransform.mChildren) CollectInChildren(child.mGameObject, type, includeInactive, found);
        }

        internal static Component FindInChildren(GameObject go, Type type)
        {
            if (!go.activeInHierarchy) return null;
            Component c = go.FindComponent(type);
            if (c != null) return c;
            foreach (Transform child in go.mTransform.mChildren)
            {
                c = FindInChildren(child.mGameObject, type);
                if (c != null) return c;
            }
            return null;
        }

        // The active objects of the hierarchy, depth first.
        internal static void CollectObjects(GameObject go, List<GameObject> found)
        {
            if (!go.activeInHierarchy) return;
            found.Add(go);
            foreach (Transform child in go.mTransform.mChildren) CollectObjects(child.mGameObject, found);
        }

        // ---- lifecycle ----

        /// <summary>Brings the behaviours of the hierarchy in line with its state: Awake on first activation, OnEnable/OnDisable.</summary>
        internal static void Refresh(GameObject go)
        {
            if (!go.mInScene || go.mDestroyed) return;
            Walk(go);
        }

        private static void Walk(GameObject go)
        {
            foreach (Component c in go.mComponents.ToArray())
            {
                MonoBehaviour b = c as MonoBehaviour;
                if (b == null || b.mDestroyed) continue;
                if (go.activeInHierarchy)
                {
                    if (!b.mAwoken)
                    {
                        b.mAwoken = true;
                        sBehaviours.Add(b);
                        Call(b, "Awake");
                    }
                    if (b.mDestroyed || !go.activeInHierarchy) continue;
                    if (b.enabled && !b.mEnableCalled)
                    {
                        b.mEnableCalled = true;
                        Call(b, "OnEnable");
                    }
                    else if (!b.enabled && b.mEnableCalled)
                    {
                        b.mEnableCalled = false;
                        Call(b, "OnDisable");
                    }
                }
                else
                {
                    if (b.mEnableCalled)
                    {
                        b.mEnableCalled = false;
                        Call(b, "OnDisable");
                    }
                    StopCoroutines(b);
                }
            }
            foreach (Transform child in go.mTransform.mChildren.ToArray())
            {
                if (!child.mDestroyed) Walk(child.mGameObject);
            }
        }

        internal static void QueueDestroy(Object obj)
        {
            sDestroyQueue.Add(obj);
        }

        // Destroy(obj, t): destroyed with the frame in which t seconds have passed.
        internal static void QueueDestroy(Object obj, float delay)
        {
            sDestroyLater.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        // Destroys what was asked for during the frame (and what their OnDestroy asks for in turn).
        private static void RunDestroys()
        {
            foreach (KeyValuePair<Object, float> later in sDestroyLater.ToArray())
            {
                if (Time.time < later.Value) continue;
                sDestroyLater.Remove(later);
                sDestroyQueue.Add(later.Key);
            }
            while (sDestroyQueue.Count > 0)
            {
                Object[] due = sDestroyQueue.ToArray();
                sDestroyQueue.Clear();
                foreach (Object o in due) DestroyNow(o);
            }
        }

        internal static void DestroyNow(Object o)
        {
            if (o.mDestroyed) return;
            GameObject go = o as GameObject;
            Component comp = o as Component;
            if (go != null)
            {
                List<GameObject> all = new List<GameObject>();
                CollectAll(go, all);
                foreach (GameObject g in all)
                {
                    foreach (Component c in g.mComponents.ToArray()) Disable(c);
                }
                foreach (GameObject g in all)
                {
                    foreach (Component c in g.mComponents.ToArray()) OnDestroy(c);
                }
                Transform p = go.mTransform.mParent;
                if (p != null) p.mChildren.Remove(go.mTransform);
                else RemoveRoot(go);
                foreach (GameObject g in all)
                {
                    foreach (Component c in g.mComponents) Forget(c);
                    g.mDestroyed = true;
                }
            }
            else if (comp != null)
            {
                if (comp is Transform)
                {
                    Debug.LogError("Can't destroy Transform component of '" + comp.name + "'.");
                    return;
                }
                Disable(comp);
                OnDestroy(comp);
                comp.mGameObject.mComponents.Remove(comp);
                Forget(comp);
            }
            else
            {
                o.mDestroyed = true;
            }
        }

        private static void CollectAll(GameObject go, List<GameObject> found)
        {
            found.Add(go);
            foreach (Transform child in go.mTransform.mChildren) CollectAll(child.mGameObject, found);
        }

        private static void Disable(Component c)
        {
            MonoBehaviour b = c as MonoBehaviour;
            if (b != null && b.mEnableCalled)
            {
                b.mEnableCalled = false;
                Call(b, "OnDisable");
            }
        }

        private static void OnDestroy(Component c)
        {
            MonoBehaviour b = c as MonoBehaviour;
            if (b != null && b.mAwoken) Call(b, "OnDestroy");
        }

        private static void Forget(Component c)
        {
            c.mDestroyed = true;
            MonoBehaviour b = c as MonoBehaviour;
            if (b == null) return;
            sBehaviours.Remove(b);
            StopCoroutines(b);
            sTimers.RemoveAll(t => t.owner == b);
        }

        // ---- calls by name (Unity's messages) ----

        // The instance method NAME with ARGS parameters (private too), the most derived one.
        private static MethodInfo FindMethod(Type type, string name, int args)
        {
            Dictionary<string, MethodInfo> methods;
            if (!sMethodCache.TryGetValue(type, out methods))
            {
                methods = new Dictionary<string, MethodInfo>();
                sMethodCache[type] = methods;
            }
            string key = args == 0 ? name : name + "/" + args;
            MethodInfo found;
            if (methods.TryGetValue(key, out found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(Methods))
                {
                    if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length == args)
                    {
                        found = m;
                        break;
                    }
                }
                if (found != null) break;
            }
            methods[key] = found;
            return found;
        }

        private static object Invoke(MonoBehaviour b, MethodInfo m, object[] args)
        {
            try
            {
                return m.Invoke(b, args);
            }
            catch (TargetInvocationException e)
            {
                LogException(e.InnerException);
            }
            catch (ArgumentException e)
            {
                LogException(e);
            }
            return null;
        }

        internal static void LogException(Exception e)
        {
            Exceptions.Add(e);
            Debug.LogException(e);
        }

        // A message with no argument; a returned IEnumerator runs as a coroutine (e.g. IEnumerator Start()).
        internal static void Call(MonoBehaviour b, string name)
        {
            MethodInfo m = FindMethod(b.GetType(), name, 0);
            if (m == null) return;
            IEnumerator routine = Invoke(b, m, null) as IEnumerator;
            if (routine != null) StartCoroutine(b, routine);
        }

        // SendMessage: every behaviour of an active object that has the method gets the call; false when none has it.
        internal static bool Send(GameObject go, string name, object value)
        {
            if (!go.activeInHierarchy) return false;
            bool received = false;
            foreach (Component c in go.mComponents.ToArray())
            {
                MonoBehaviour b = c as MonoBehaviour;
                if (b == null || b.mDestroyed) continue;
                MethodInfo m = FindMethod(b.GetType(), name, 1);
                object[] args = null;
                if (m != null && (value == null || m.GetParameters()[0].ParameterType.IsInstanceOfType(value)))
                {
                    args = new object[] { value };
                }
                else
                {
                    m = FindMethod(b.GetType(), name, 0);
                }
                if (m == null) continue;
                received = true;
                IEnumerator routine = Invoke(b, m, args) as IEnumerator;
                if (routine != null) StartCoroutine(b, routine);
            }
            return received;
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (owner.mDestroyed || !owner.gameObject.mInScene || !owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.gameObject.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine();
            c.mOwner = owner;
            c.mStack.Push(routine);
            sCoroutines.Add(c);
            Step(c);
            return c;
        }

        private static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine c in sCoroutines.ToArray())
            {
                if (c.mOwner == owner) Finish(c);
            }
        }

        private static void Finish(Coroutine c)
        {
            c.mDone = true;
            sCoroutines.Remove(c);
        }

        // Runs the coroutine to its next yield; a yielded IEnumerator runs nested, in place.
        private static void Step(Coroutine c)
        {
            while (!c.mDone)
            {
                IEnumerator top = c.mStack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    LogException(e);
                    Finish(c);
                    return;
                }
                if (c.mDone) return;
                if (!more)
                {
                    c.mStack.Pop();
                    if (c.mStack.Count == 0)
                    {
                        Finish(c);
                        return;
                    }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator)
                {
                    c.mStack.Push((IEnumerator)y);
                    continue;
                }
                c.mWait = y;
                c.mYieldFrame = Time.frameCount;
                c.mYieldPhase = sPhase;
                WaitForSeconds wait = y as WaitForSeconds;
                if (wait != null) c.mWaitUntil = Time.time + wait.mSeconds;
                return;
            }
        }

        private static void RunCoroutines(bool endOfFrame)
        {
            sPhase++;
            foreach (Coroutine c in sCoroutines.ToArray())
            {
                if (c.mDone) continue;
                if (c.mOwner.mDestroyed || !c.mOwner.gameObject.activeInHierarchy)
                {
                    Finish(c);
                    continue;
                }
                object w = c.mWait;
                bool ready;
                if (w is WaitForEndOfFrame) ready = endOfFrame && c.mYieldPhase < sPhase;
                else if (endOfFrame || c.mYieldFrame >= Time.frameCount) ready = false;
                else if (w is WaitForSeconds) ready = Time.time >= c.mWaitUntil;
                else if (w is WWW) ready = ((WWW)w).isDone;
                else if (w is Coroutine) ready = ((Coroutine)w).mDone;
                else ready = true;
                if (ready) Step(c);
            }
        }

        // ---- Invoke ----

        internal static void AddInvoke(MonoBehaviour owner, string method, float time)
        {
            Timer t = new Timer();
            t.owner = owner;
            t.method = method;
            t.due = Time.time + time;
            sTimers.Add(t);
        }

        private static void RunTimers()
        {
            foreach (Timer t in sTimers.ToArray())
            {
                if (!sTimers.Contains(t) || Time.time < t.due) continue;
                sTimers.Remove(t);
                MethodInfo m = FindMethod(t.owner.GetType(), t.method, 0);
                if (m != null) Invoke(t.owner, m, null);
                else Debug.LogError("Trying to Invoke method: " + t.owner.GetType().Name + "." + t.method + " couldn't be called.");
            }
        }

        // ---- scenes ----

        internal static void LoadScene(string name)
        {
            sPendingScene = name;
        }
    }
}
