using System.IO;
using System.Text.Json;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>Scene 0: GameManager, GlobalPrefabs, the loading vignette and the sound players.</summary>
    public static class PreloadScene
    {
        public static Progression LoadProgression()
        {
            string path = Path.Combine(System.AppContext.BaseDirectory, "Progression.json");
            Progression progression = ScriptableObject.CreateInstance<Progression>();
            JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };
            Progression data = JsonSerializer.Deserialize<Progression>(File.ReadAllText(path), options);
            progression.EnableFlag = data.EnableFlag;
            progression.PlayerStars = data.PlayerStars;
            progression.Islands = data.Islands;
            return progression;
        }

        public static void Build()
        {
            GameManager manager = Make.Obj("Game Manager").AddComponent<GameManager>();
            manager.CurrentProgression = LoadProgression();
            Make.Set(manager, "m_CurrentIslandId", manager.CurrentProgression.Islands[0].Id);
            Make.Set(manager, "m_CurrentLevelIndex", 1);

            GameObject.CreatingAssets = true;
            GameObject[] prefabs = Prefabs.All();
            GameObject.CreatingAssets = false;
            Make.Set(Make.Obj("Global Prefabs").AddComponent<GlobalPrefabs>(), "AllPrefabs", prefabs);

            Make.Obj("Sound Effects Player").AddComponent<SoundEffectsPlayer>();
            Make.Obj("Music Player").AddComponent<MusicPlayer>();
            BuildVignette();
        }

        /// <summary>
        /// "LoadingAnimation" closes over its first half, stops and calls back there; resumed, it
        /// opens and calls back at its end.
        /// </summary>
        static void BuildVignette()
        {
            GameObject root = Make.Obj("Vignette");
            Vignette vignette = root.AddComponent<Vignette>();
            GameObject panel = Make.Ui("Panel", root.transform);
            RuntimeAnimatorController loading = new RuntimeAnimatorController()
                .AddState("LoadingAnimation", 2f)
                .AddEvent("LoadingAnimation", 0f, "PlaySfx", "sfx-load-entrada")
                .AddEvent("LoadingAnimation", 0.5f, "StopAnimation")
                .AddEvent("LoadingAnimation", 0.5f, "CallEvent")
                .AddEvent("LoadingAnimation", 0.6f, "PlaySfx", "sfx-load-saida")
                .AddEvent("LoadingAnimation", 1f, "CallEvent");
            Animator animator = Make.Animator(panel, loading);
            panel.AddComponent<VignetteAnimation>().MyAnimator = animator;
            vignette.Panel = panel.transform;
            vignette.PanelAnimator = animator;
            vignette.BowlMid = Bowl("Bowl Mid", panel.transform);
            vignette.BowlLeft = Bowl("Bowl Left", panel.transform);
            vignette.BowlRight = Bowl("Bowl Right", panel.transform);
            vignette.LoadingBar = Make.Image("Loading Bar", panel.transform);
        }

        static Transform Bowl(string name, Transform parent)
        {
            GameObject bowl = Make.Ui(name, parent);
            Make.Animator(Make.Ui("Brain", bowl.transform));
            return bowl.transform;
        }
    }
}
