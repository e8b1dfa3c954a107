// Stand-in for the Unity engine: scenes (Scene, SceneManager, LoadSceneMode) and AsyncOperation.
using UnityEngine.Events;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        internal string m_Scene;
        internal SceneRec m_Built;
        internal bool m_Done;
        internal int m_AllowFrame, m_BuiltFrame;
        bool m_Allow = true;

        internal AsyncOperation(string scene) { m_Scene = scene; m_AllowFrame = Engine.s_FrameCount; }

        public float progress => m_Done ? 1f : m_Built != null ? 0.9f : 0f;
        public bool isDone => m_Done;

        public bool allowSceneActivation
        {
            get => m_Allow;
            set { if (value && !m_Allow) m_AllowFrame = Engine.s_FrameCount; m_Allow = value; }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public struct Scene
    {
        readonly string m_Name;
        internal Scene(string name) { m_Name = name; }
        public string name => m_Name;
    }

    public static class SceneManager
    {
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() => new Scene(Engine.s_Active.m_Name);

        public static void LoadScene(string sceneName) { Engine.RequestLoad(sceneName); }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            if (!Engine.Known(sceneName)) return null;
            AsyncOperation op = new AsyncOperation(sceneName);
            Engine.s_Async.Add(op);
            return op;
        }

        internal static void RaiseLoaded(Scene scene)
        {
            UnityAction<Scene, LoadSceneMode> h = sceneLoaded;
            if (h == null) return;
            // Each handler is called with LoadSceneMode.Single, whereas Unity passes the mode the
            // scene was actually loaded with.
            foreach (UnityAction<Scene, LoadSceneMode> d in h.GetInvocationList())
                Engine.Guard(() => d(scene, LoadSceneMode.Single));
        }

        internal static void ResetEvents() { sceneLoaded = null; }
    }
}
