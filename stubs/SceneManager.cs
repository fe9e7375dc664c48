// Stand-in for Unity's scene management (not Unity's code): scenes by build index, each built by
// code that the host registers, loaded additively and unloaded by destroying their objects.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        internal int m_DoneFrame;
        public bool isDone { get; internal set; }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        internal readonly SceneManager.SceneData m_Data;
        internal Scene(SceneManager.SceneData data) { m_Data = data; }
        public int buildIndex { get { return m_Data == null ? -1 : m_Data.buildIndex; } }
        internal bool isLoaded { get { return m_Data != null && m_Data.loaded; } }
    }

    public static class SceneManager
    {
        internal class SceneData
        {
            public int buildIndex;
            public bool loaded = true;
        }

        internal static readonly SceneData s_DontDestroy = new SceneData { buildIndex = -1 };
        static readonly Dictionary<int, Action> s_Builders = new Dictionary<int, Action>();
        static readonly List<SceneData> s_Loaded = new List<SceneData>();
        static readonly List<AsyncOperation> s_Operations = new List<AsyncOperation>();
        static SceneData s_Active, s_Building;

        internal static SceneData SceneForNewObjects { get { return s_Building ?? s_Active ?? s_DontDestroy; } }

        /// <summary>Host-facing: the code that builds the scene of a build index.</summary>
        public static void Register(int buildIndex, Action build) { s_Builders[buildIndex] = build; }

        internal static void Reset()
        {
            s_Loaded.Clear();
            s_Operations.Clear();
            s_Active = s_Building = null;
        }

        public static int sceneCount { get { return s_Loaded.Count; } }
        public static Scene GetSceneAt(int index) { return new Scene(s_Loaded[index]); }
        public static Scene GetActiveScene() { return new Scene(s_Active); }

        public static bool SetActiveScene(Scene scene)
        {
            if (!scene.isLoaded) return false;
            s_Active = scene.m_Data;
            return true;
        }

        public static void LoadScene(int buildIndex)
        {
            foreach (SceneData loaded in s_Loaded.ToArray()) Unload(loaded);
            // The new scene is built and awake before LoadScene returns, unlike Unity, which loads
            // it in the next frame.
            s_Active = Build(buildIndex);
        }

        public static AsyncOperation LoadSceneAsync(int buildIndex, LoadSceneMode mode)
        {
            // The scene is built at once and the operation reports isDone only after the next
            // frame advance, whereas Unity loads in the background over several frames.
            if (mode == LoadSceneMode.Single) LoadScene(buildIndex);
            else Build(buildIndex);
            return Operation();
        }

        public static AsyncOperation UnloadSceneAsync(int buildIndex)
        {
            SceneData scene = s_Loaded.FirstOrDefault(s => s.buildIndex == buildIndex);
            if (scene != null) Unload(scene);
            return Operation();
        }

        static AsyncOperation Operation()
        {
            AsyncOperation op = new AsyncOperation { m_DoneFrame = Time.frameCount + 1 };
            s_Operations.Add(op);
            return op;
        }

        internal static void UpdateOperations()
        {
            foreach (AsyncOperation op in s_Operations.ToArray())
            {
                if (Time.frameCount < op.m_DoneFrame) continue;
                op.isDone = true;
                s_Operations.Remove(op);
            }
        }

        static SceneData Build(int buildIndex)
        {
            SceneData scene = new SceneData { buildIndex = buildIndex };
            s_Loaded.Add(scene);
            SceneData outer = s_Building;
            s_Building = scene;
            Engine.s_DeferAwake++;
            try
            {
                s_Builders[buildIndex]();
            }
            finally
            {
                Engine.s_DeferAwake--;
                s_Building = outer;
            }
            foreach (GameObject go in Engine.s_GameObjects.ToArray())
                if (go.transform.parent == null && go.m_Scene == scene) Engine.AwakeTree(go);
            return scene;
        }

        static void Unload(SceneData scene)
        {
            foreach (GameObject go in Engine.s_GameObjects.ToArray())
                if (go.transform.parent == null && go.m_Scene == scene) go.DestroyNow();
            scene.loaded = false;
            s_Loaded.Remove(scene);
            if (s_Active == scene) s_Active = s_Loaded.FirstOrDefault();
        }
    }
}
