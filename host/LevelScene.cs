using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// Scene 2, a generated level: the level UI (cameras, upper bar, stars, pause and end menus,
    /// level label) with its SceneLevel, the Grid and the GridGeneration that fills it (its
    /// inspector value asks for one portal a level).
    /// </summary>
    public static class LevelScene
    {
        public static void Build()
        {
            BuildLevelUi();
            BuildGrid(Make.Obj("Grid"));
            Make.Obj("Grid Generation").AddComponent<GridGeneration>().QtPortal = 1;
        }

        /// <summary>
        /// The cameras, the SceneLevel of a generated level (no TutorialObjs) and its UI; returns
        /// the SceneLevel.
        /// </summary>
        public static SceneLevel BuildLevelUi()
        {
            Camera main = Make.Obj("Main Camera").At(0, 0, -100).AddComponent<Camera>();
            main.tag = "MainCamera";
            Make.Obj("UI Camera").At(0, 0, -200).AddComponent<Camera>();

            GameObject canvas = Make.Ui("Canvas", null, typeof(Canvas), typeof(CanvasScaler));
            SceneLevel scene = Make.Obj("Scene Level").AddComponent<SceneLevel>();
            scene.gameScene = GameScene.GameScenes.Game;
            scene.LevelTexts = new[] { Make.Text("Level Label", canvas.transform) };
            scene.MinLoadTime = 1f;
            scene.TopBarInTime = 0.5f;
            scene.GridAnimTime = 0.5f;
            scene.TutorialObjs = new SceneTutorialAbstract[0];

            UpperBar bar = Make.Ui("Upper Bar", canvas.transform).AddComponent<UpperBar>();
            bar.Pause = (RectTransform)Make.MenuButton("Pause", bar.transform).gameObject.At(123, -92).transform;
            bar.Retry = (RectTransform)Make.MenuButton("Retry", bar.transform).gameObject.At(-123, -92).transform;
            bar.Stars = (RectTransform)Make.Ui("Stars", bar.transform).At(0, -92).transform;
            LevelStars stars = bar.Stars.gameObject.AddComponent<LevelStars>();
            stars.Stars = new RectTransform[3];
            for (int i = 0; i < 3; i++)
                stars.Stars[i] = Make.Image("Star " + (i + 1), bar.Stars).rectTransform;

            BuildPauseMenu(canvas.transform);
            BuildEndMenu(canvas.transform);
            return scene;
        }

        /// <summary>The darkening background and the content with "Pause Resume" and "Exit Pause", below the screen.</summary>
        static void BuildPauseMenu(Transform canvas)
        {
            MenuPause menu = Make.Ui("Menu Pause", canvas).AddComponent<MenuPause>();
            menu.BlackBg = Make.Image("Black Bg", menu.transform).rectTransform;
            menu.BlackBg.GetComponent<Image>().color = Color.clear;
            menu.Content = (RectTransform)Make.Ui("Content", menu.transform).At(0, -1200).transform;
            Make.MenuButton("Pause Resume", menu.Content);
            Make.MenuButton("Exit Pause", menu.Content);
            menu.WaitTime = 0.2f;
            menu.FadeDuration = 0.3f;
            menu.BgAlpha = 0.7f;
            menu.SlideDuration = 0.4f;
        }

        /// <summary>
        /// The end panel, off screen until Show slides it in: Ari, the result text, the button groups
        /// (each button a Button and a ButtonMenu), the star slots and the flying star.
        /// </summary>
        static void BuildEndMenu(Transform canvas)
        {
            EndLevelMenu menu = Make.Ui("End Level Menu", canvas).At(0, 2000).AddComponent<EndLevelMenu>();
            menu.Ari = Make.Animator(Make.Ui("Ari", menu.transform));
            menu.BtShare = (RectTransform)Make.Ui("Share", menu.transform, typeof(Image)).transform;
            menu.Txt = Make.Text("Result", menu.transform);
            menu.NextBtsGroup = ButtonGroup("Next Buttons", menu.transform, "Next", "Exit");
            menu.RetryBtsGroup = ButtonGroup("Retry Buttons", menu.transform, "Retry Level", "Exit Level");
            menu.VoidStars = new RectTransform[3];
            for (int i = 0; i < 3; i++)
                menu.VoidStars[i] = (RectTransform)Make.Ui("Void Star " + (i + 1), menu.transform).At(-200 + 200 * i, 300).transform;
            menu.StarNativeSize = new Vector2(180, 180);

            GameObject.CreatingAssets = true;
            GameObject star = Make.Ui("UI Star", null, typeof(Image));
            GameObject shine = Make.Ui("Shine", star.transform);
            Make.Obj("Particles", shine.transform).AddComponent<ParticleSystem>();
            shine.SetActive(false);
            GameObject.CreatingAssets = false;
            menu.UIStarPrefab = star;
        }

        static GameObject ButtonGroup(string name, Transform parent, params string[] buttons)
        {
            GameObject group = Make.Ui(name, parent);
            foreach (string button in buttons)
                Make.MenuButton(button, group.transform).gameObject.AddComponent<Button>();
            group.SetActive(false);
            return group;
        }

        /// <summary>A Grid on the object: spacings, the "Base" image and the Background with "Background" and "Tiled".</summary>
        public static Grid BuildGrid(GameObject go)
        {
            Grid grid = go.AddComponent<Grid>();
            grid.SpacingX = 2f;
            grid.SpacingY = 2f;
            grid.TextSpacingX = 2f;
            grid.TextSpacingY = 2f;
            grid.Base = Make.Image("Base", go.transform);
            grid.Background = Make.Ui("Background", go.transform).transform;
            Make.Image("Background", grid.Background);
            Make.Image("Tiled", grid.Background);
            return grid;
        }
    }
}
