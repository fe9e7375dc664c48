// Stand-in for the Unity engine (not Unity's code): the player loop that the host drives frame by
// frame, prefab cloning, object lookup and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>Host-facing: runs frames and resets the engine between runs.</summary>
    public static class Engine
    {
        internal static readonly List<GameObject> s_GameObjects = new List<GameObject>();
        internal static readonly List<Object> s_PendingDestroy = new List<Object>();
        internal static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        internal static int s_DeferAwake;

        static readonly Dictionary<(Type, string), MethodInfo> s_Methods = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>Destroys every object and scene and clears time, input and tweens.</summary>
        public static void Reset()
        {
            foreach (GameObject go in s_GameObjects.ToArray()) go.DestroyNow();
            s_GameObjects.Clear();
            s_PendingDestroy.Clear();
            s_Coroutines.Clear();
            s_DeferAwake = 0;
            SceneManager.Reset();
            Time.Reset();
            Input.Reset();
            LeanTween.Reset();
            Application.QuitRequested = false;
        }

        public static void RunFrame()
        {
            Time.Advance();
            SceneManager.UpdateOperations();
            List<MonoBehaviour> behaviours = Live<MonoBehaviour>().ToList();
            foreach (MonoBehaviour mb in behaviours)
            {
                if (mb && mb.m_Awoken && !mb.m_Started && mb.isActiveAndEnabled)
                {
                    mb.m_Started = true;
                    Call(mb, "Start");
                }
            }
            // Only Start, Update and LateUpdate are called on scripts here. Unlike Unity, nothing
            // ever calls FixedUpdate.
            foreach (MonoBehaviour mb in behaviours)
                if (mb && mb.m_Started && mb.isActiveAndEnabled) Call(mb, "Update");
            ResumeCoroutines(false);
            foreach (MonoBehaviour mb in behaviours)
                if (mb && mb.m_Started && mb.isActiveAndEnabled) Call(mb, "LateUpdate");
            // Animators advance here after LateUpdate. Unity runs its internal animation update
            // before LateUpdate, so scripts there see the new pose in the same frame.
            foreach (Animator a in Live<Animator>().ToList())
                if (a && a.isActiveAndEnabled) a.Advance(Time.deltaTime);
            foreach (AudioSource s in Live<AudioSource>().ToList()) s.Advance(Time.deltaTime);
            LeanTween.Update(Time.deltaTime);
            ResumeCoroutines(true);
            foreach (Object o in s_PendingDestroy.ToArray()) Object.DestroyImmediate(o);
            s_PendingDestroy.Clear();
            Input.EndFrame();
        }

        public static void RunSeconds(float seconds)
        {
            int frames = Mathf.CeilToInt(seconds / Time.deltaTime - 0.001f);
            for (int i = 0; i < frames && !Application.QuitRequested; i++) RunFrame();
        }

        internal static IEnumerable<T> Live<T>()
        {
            foreach (GameObject go in s_GameObjects.ToArray())
                if (go.IsLive)
                    foreach (T c in go.m_Components.OfType<T>().ToArray()) yield return c;
        }

        internal static IEnumerable<Object> FindAll(Type type)
        {
            foreach (GameObject go in s_GameObjects.ToArray())
            {
                if (!go.IsLive || !go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) yield return go;
                foreach (Component c in go.m_Components.ToArray())
                    if (type.IsInstanceOfType(c)) yield return c;
            }
        }

        /// <summary>Calls a life-cycle or event method by name, as Unity does, private ones included.</summary>
        internal static bool Call(Component target, string method, object arg = null)
        {
            MethodInfo m = FindMethod(target.GetType(), method, arg != null);
            if (m == null) return false;
            Guard(() => m.Invoke(target, arg != null ? new[] { arg } : null));
            return true;
        }

        /// <summary>As in Unity, an exception in a script is logged and the frame goes on.</summary>
        internal static void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
                // The exception becomes one error line built from its type name, message and stack
                // trace. Unity instead logs the exception object itself through its exception log.
                Debug.LogError(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
            }
        }

        static MethodInfo FindMethod(Type type, string method, bool withArg)
        {
            if (s_Methods.TryGetValue((type, method + withArg), out MethodInfo found)) return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == method && m.GetParameters().Length == (withArg ? 1 : 0));
            }
            return s_Methods[(type, method + withArg)] = found;
        }

        internal static void Awake(Component c)
        {
            if (c is MonoBehaviour mb && !mb.m_Awoken)
            {
                mb.m_Awoken = true;
                Call(mb, "Awake");
            }
        }

        internal static void AwakeTree(GameObject root)
        {
            if (!root.IsLive) return;
            foreach (MonoBehaviour mb in root.GetComponentsInChildren<MonoBehaviour>())
                if (mb && mb.gameObject.activeInHierarchy) Awake(mb);
        }

        // ---- Prefab instancing ----

        internal static T Clone<T>(T original, Transform parent, Vector3? position) where T : Object
        {
            GameObject source = original as GameObject ?? (original as Component).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            s_DeferAwake++;
            GameObject copy = CloneTree(source, map);
            foreach (KeyValuePair<Object, Object> pair in map.ToArray())
                if (pair.Key is Component c) CopyFields(c, (Component)pair.Value, map);
            copy.name = source.name + "(Clone)";
            if (parent != null)
            {
                copy.transform.SetParent(parent, false);
            }
            else
            {
                copy.m_Scene = GameObject.CreatingAssets ? null : SceneManager.SceneForNewObjects;
                if (position.HasValue) copy.transform.position = position.Value;
            }
            s_DeferAwake--;
            if (s_DeferAwake == 0) AwakeTree(copy);
            return (T)map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(source.name, true, new[] { source.transform.GetType() });
            copy.tag = source.tag;
            if (!source.activeSelf) copy.SetActive(false);
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (Component c in source.m_Components)
            {
                if (c is Transform) continue;
                Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.Attach(cc);
                map[c] = cc;
            }
            foreach (Transform child in source.transform.m_Children)
                CloneTree(child.gameObject, map).transform.SetParent(copy.transform, false);
            return copy;
        }

        static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != null && t != typeof(Component) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsNotSerialized || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    bool serialized = f.IsPublic || f.IsDefined(typeof(SerializeField)) || (t.Namespace ?? "").StartsWith("UnityEngine");
                    if (serialized) f.SetValue(to, Remap(f.GetValue(from), map));
                }
            }
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out Object c) ? c : o;
                case string s: return s;
                case Array a:
                    Array array = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) array.SetValue(Remap(a.GetValue(i), map), i);
                    return array;
                case IList list when value.GetType().IsGenericType:
                    IList copy = (IList)Activator.CreateInstance(value.GetType());
                    foreach (object item in list) copy.Add(Remap(item, map));
                    return copy;
            }
            Type type = value.GetType();
            if (type.IsClass && type.IsSerializable)
            {
                object copy = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
                foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    f.SetValue(copy, Remap(f.GetValue(value), map));
                return copy;
            }
            return value;
        }

        // ---- Coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine c = new Coroutine(owner, routine);
            s_Coroutines.Add(c);
            c.Step();
            return c;
        }

        static void ResumeCoroutines(bool endOfFrame)
        {
            foreach (Coroutine c in s_Coroutines.ToArray())
            {
                if (c.m_Done) continue;
                if (!c.m_Owner || !c.m_Owner.gameObject.activeInHierarchy) { c.Stop(); continue; }
                if (c.Ready(endOfFrame)) c.Step();
            }
        }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour m_Owner;
        internal bool m_Done;
        readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        int m_ReadyFrame;
        double m_ReadyTime;
        bool m_EndOfFrame;
        Coroutine m_WaitFor;
        AsyncOperation m_WaitOp;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            m_Owner = owner;
            m_Stack.Push(routine);
        }

        internal void Stop()
        {
            m_Done = true;
            Engine.s_Coroutines.Remove(this);
        }

        internal bool Ready(bool endOfFrame)
        {
            if (m_EndOfFrame) return endOfFrame;
            if (endOfFrame || Time.frameCount < m_ReadyFrame || Time.s_Time < m_ReadyTime - 1e-6) return false;
            if (m_WaitFor != null && !m_WaitFor.m_Done) return false;
            return m_WaitOp == null || m_WaitOp.isDone;
        }

        internal void Step()
        {
            m_EndOfFrame = false;
            m_WaitFor = null;
            m_WaitOp = null;
            m_ReadyTime = 0;
            m_ReadyFrame = Time.frameCount + 1;
            while (!m_Done)
            {
                IEnumerator top = m_Stack.Peek();
                bool more = false, failed = true;
                Engine.Guard(() => { more = top.MoveNext(); failed = false; });
                if (failed) { Stop(); return; }
                if (!more)
                {
                    m_Stack.Pop();
                    if (m_Stack.Count == 0) Stop();
                    continue;
                }
                switch (top.Current)
                {
                    case IEnumerator nested: m_Stack.Push(nested); continue;
                    case WaitForSeconds w: m_ReadyTime = Time.s_Time + w.m_Seconds; return;
                    case WaitForEndOfFrame _: m_EndOfFrame = true; return;
                    case Coroutine other: if (other.m_Done) continue; m_WaitFor = other; return;
                    case AsyncOperation op: m_WaitOp = op; return;
                    default: return;
                }
            }
        }
    }
}
