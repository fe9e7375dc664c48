using UnityEngine;
using UnityEngine.UI;
using T = Sweeper.Types;

namespace Host
{
    /// <summary>
    /// Scene 3, the tutorial levels: the level UI and its SceneLevel with one scripted board per
    /// tutorial, in the order of the progression's EntryTutorialIds (Walk 1, Reading 2, Radial 3,
    /// Special 4, Flag 5), and the boxed tutorial panel.
    /// </summary>
    public static class TutorialScene
    {
        public static void Build()
        {
            SceneLevel scene = LevelScene.BuildLevelUi();
            scene.gameScene = GameScene.GameScenes.Tutorial;

            // Rows from the top down, as the board shows them; each a row of tile kinds.
            TutorialWalk walk = Tutorial<TutorialWalk>("Tutorial Walk", false,
                new[] { T.Start, T.Blue, T.Blue, T.Blue, T.End });
            walk.Finger = Make.Sprite("Finger", walk.transform);
            walk.Splash = Make.Sprite("Splash", walk.transform);
            walk.FingerPos = new Vector3(-2f, -0.8f, -2f);
            walk.SplashPos = new Vector3(-2f, 0f, -1.5f);

            // Follows Walk in its chain, so it enters with no vignette of its own.
            TutorialReading reading = Tutorial<TutorialReading>("Tutorial Reading", true,
                new[] { T.Red, T.Blue, T.End },
                new[] { T.Blue, T.Blue, T.Red },
                new[] { T.Start, T.Blue, T.Red });

            TutorialRadial radial = Tutorial<TutorialRadial>("Tutorial Radial", true,
                new[] { T.Red, T.Blue, T.End },
                new[] { T.Red, T.Count, T.Blue },
                new[] { T.Start, T.Blue, T.Blue });

            TutorialSpecial special = Tutorial<TutorialSpecial>("Tutorial Special", true,
                new[] { T.Red, T.Blue, T.Blue, T.Red },
                new[] { T.Start, T.Throw, T.Red, T.End });
            special.Transition = true;
            // The Throw tile throws the hero two tiles right, over the hazard onto End.
            special.transform.Find("Block Holder").GetChild(1).GetComponent<GridCell>().Direction = Sweeper.Directions.Right;

            TutorialFlag flag = Tutorial<TutorialFlag>("Tutorial Flag", true,
                new[] { T.Blue, T.Blue, T.End },
                new[] { T.Start, T.Red, T.Red });
            flag.Finger = Make.Sprite("Finger", flag.transform);
            flag.Splash = Make.Sprite("Splash", flag.transform);

            scene.TutorialObjs = new SceneTutorialAbstract[] { walk, reading, radial, special, flag };

            BuildBoxedTutorial(3);
        }

        /// <summary>
        /// A tutorial object with its static Grid and a "Block Holder" of pre-placed cells, row 0
        /// first with x fastest, as Grid.FillCells reads them.
        /// </summary>
        static TTutorial Tutorial<TTutorial>(string name, bool lastTutorial, params T[][] rowsFromTop) where TTutorial : SceneTutorialAbstract
        {
            GameObject go = Make.Obj(name);
            Grid grid = LevelScene.BuildGrid(go);
            grid.IsTutorialStatic = true;
            grid.LastTutorial = lastTutorial;
            grid.Height = rowsFromTop.Length;
            grid.Width = rowsFromTop[0].Length;

            Transform holder = Make.Obj("Block Holder", go.transform).transform;
            for (int y = 0; y < grid.Height; y++)
            {
                for (int x = 0; x < grid.Width; x++)
                {
                    GridCell cell = Object.Instantiate(GlobalPrefabs.Prefabs["Grid Cell"], holder).GetComponent<GridCell>();
                    cell.name = "Grid Cell " + x + ":" + y;
                    cell.Type = rowsFromTop[grid.Height - 1 - y][x];
                    cell.GridIndex = new Sweeper.Coord(x, y);
                }
            }

            TTutorial tutorial = go.AddComponent<TTutorial>();
            tutorial.MinLoadTime = 0.5f;
            return tutorial;
        }

        /// <summary>The paged panel: header, box and OK button that slide, and its page nodes and buttons.</summary>
        static void BuildBoxedTutorial(int pages)
        {
            GameObject root = Make.Ui("Boxed Tutorial");
            BoxedTutorial boxed = root.AddComponent<BoxedTutorial>();
            boxed.Header = (RectTransform)Make.Ui("Header", root.transform).At(0, 700).transform;
            boxed.Box = (RectTransform)Make.Ui("Box", root.transform).At(0, 100).transform;
            boxed.BtOK = (RectTransform)Make.Ui("Panel OK", root.transform).At(0, -600).transform;
            boxed.AnimTime = 0.3f;
            boxed.Nodes = Make.Ui("Nodes", boxed.Box).transform;
            for (int n = 1; n <= pages; n++)
                Make.Ui("Page", Make.Ui("Node (" + n + ")", boxed.Nodes).transform);
            boxed.BtLeft = Make.Ui("Page Left", boxed.Box).AddComponent<Button>();
            boxed.BtRight = Make.Ui("Page Right", boxed.Box).AddComponent<Button>();
            boxed.Page = 1;
            boxed.NoPages = pages;
        }
    }
}
