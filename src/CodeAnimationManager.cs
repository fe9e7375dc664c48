using UnityEngine;

namespace peldador.Utils
{
    /// <summary>
    /// Keeps one hidden object, alive across scene loads, for animations run from code.
    /// </summary>
    public class CodeAnimationManager : MonoBehaviour
    {
        private static CodeAnimationManager s_Instance;

        public static void Initialize()
        {
            if (s_Instance != null) return;

            GameObject go = new GameObject("Code Animation Manager");
            go.hideFlags = HideFlags.HideAndDontSave;
            DontDestroyOnLoad(go);
            s_Instance = go.AddComponent<CodeAnimationManager>();
        }
    }
}
