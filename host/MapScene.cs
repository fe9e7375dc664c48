using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// Scene 1, the level-select map: one island per progression island, side by side, the camera
    /// rig, the title hero, the settings menu and the canvas that ScreenResize fits.
    /// </summary>
    public static class MapScene
    {
        public const float IslandSpacing = 1500f;

        public static void Build()
        {
            Island[] islands = GameManager.instance.CurrentProgression.Islands;

            GameObject rig = Make.Obj("Camera Rig");
            Camera camera = Make.Obj("Main Camera", rig.transform).At(0, 0, -100).AddComponent<Camera>();
            camera.tag = "MainCamera";
            camera.orthographicSize = 960f;

            GameObject map = Make.Obj("Map");
            IslandObject[] islandObjs = new IslandObject[islands.Length];
            for (int i = 0; i < islands.Length; i++)
                islandObjs[i] = BuildIsland(islands[i], map.transform, i);

            SceneLevelSelect select = Make.Obj("Scene Level Select").AddComponent<SceneLevelSelect>();
            select.gameScene = GameScene.GameScenes.Title;
            select.MoveCamThreshold = 40f;
            select.LevelToken = Make.Image("Level Token", map.transform);
            select.Menu = Make.Animator(Make.Obj("Menu"));

            CameraMovement movement = Make.Obj("Camera Movement").AddComponent<CameraMovement>();
            movement.Islands = islandObjs;
            movement.ReturnDuration = 0.6f;
            movement.Clouds = Make.Obj("Clouds").transform;
            Make.Sprite("Cloud", movement.Clouds);
            Make.Set(movement, "m_SwipeTime", 0.4f);
            Make.Set(movement, "m_SwipeLen", 400f);
            Make.Set(movement, "m_SwipeDisplacement", IslandSpacing);

            Make.Hero(Make.Obj("Title Hero").At(0, -700, -1), true);

            BuildSettings();

            GameObject canvas = Make.Ui("Canvas", null, typeof(Canvas), typeof(CanvasScaler));
            ScreenResize resize = canvas.AddComponent<ScreenResize>();
            resize.rect = (RectTransform)canvas.transform;
            resize.scaler = canvas.GetComponent<CanvasScaler>();
        }

        static IslandObject BuildIsland(Island island, Transform parent, int index)
        {
            GameObject go = Make.Ui("Island " + island.Id, parent).At(index * IslandSpacing, 0);
            IslandObject obj = island.IsSpecial ? go.AddComponent<SpecialIslandObject>() : go.AddComponent<IslandObject>();
            Make.Set(obj, "m_Id", island.Id);
            obj.ColWay = new Color(1f, 0.8f, 0f);
            obj.ColTxtSelected = Color.black;
            obj.ColBtNotSelected = new Color(0.8f, 0.8f, 0.8f);
            obj.ColTxtNotSelected = new Color(0.3f, 0.3f, 0.3f);
            if (obj is SpecialIslandObject special)
                special.StarCounter = Make.Text("Star Counter", go.transform).gameObject.At(0, 500).GetComponent<Text>();

            Transform levels = Make.Ui("Levels", go.transform).transform;
            Transform ways = Make.Ui("Ways", go.transform).transform;
            for (int n = 1; n <= island.Levels.Length; n++)
            {
                GameObject button = Make.Ui("Button Level (" + n + ")", levels).At(-300 + 600f * ((n - 1) % 3) / 2f, 300 - 200 * ((n - 1) / 3));
                BoxCollider box = button.AddComponent<BoxCollider>();
                box.size = new Vector3(120, 120, 10);
                Make.Text("Text", button.transform);
                Make.Image("Back", button.transform);
                Transform info = Make.Ui("Info", button.transform).transform;
                Make.Image("Lock", info);
                for (int s = 1; s <= 3; s++) Make.Image("Star " + s, info);
                ButtonLevel bl = button.AddComponent<ButtonLevel>();
                bl.Level = n;
                if (n < island.Levels.Length) Make.Image("Way (" + n + ")", ways);
            }

            ScreenAnimator screen = go.AddComponent<ScreenAnimator>();
            screen.ScreenImage = Make.Image("Screen", go.transform);
            screen.Elements = new[] { Sweeper.Types.Blue, Sweeper.Types.Red, Sweeper.Types.Count };
            screen.FrameDuration = 2;
            screen.AllSprites = new Sprite[10];
            for (int i = 0; i < screen.AllSprites.Length; i++)
                screen.AllSprites[i] = Resources.Load<Sprite>("GameSprites/Screen" + (Sweeper.Types)i);
            screen.StaticSprites = new[] { Resources.Load<Sprite>("GameSprites/Static0"), Resources.Load<Sprite>("GameSprites/Static1") };
            screen.MinTime = 0.5f;
            screen.MaxTime = 1.5f;
            screen.ChanceOfSwapping = 50;
            return obj;
        }

        static void BuildSettings()
        {
            GameObject menu = Make.Ui("Settings Menu");
            SettingsMenuLevelSelect settings = menu.AddComponent<SettingsMenuLevelSelect>();
            settings.Anim = Make.Animator(menu, new RuntimeAnimatorController()
                .AddState("Closed", 1f).AddState("Open", 0.3f).AddState("Close", 0.3f).AddNext("Close", "Closed")
                .AddTrigger("Open", "Open").AddTrigger("Close", "Close"));
            settings.Butt = Make.Ui("Settings", menu.transform, typeof(Image)).AddComponent<Button>();
            Make.MenuButton("Music", menu.transform);
            Make.MenuButton("Sound", menu.transform);
        }
    }
}
