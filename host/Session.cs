/*
 * Drives the game from typed commands. The constructor resets the engine, sets the prefs file and
 * the window, registers the builders of scenes 0 to 3 and loads scene 0. Execute passes each line
 * to one helper. The helper sets Input's pointer or keys and advances Engine by frames or seconds,
 * so a press and its release land on different frames. Each command returns an empty string or a
 * message to print.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

namespace Host
{
    /// <summary>
    /// The Unity player's part: registers the scenes, loads scene 0, runs frames and turns typed
    /// commands into input.
    /// </summary>
    public class Session
    {
        public const string Help =
            "commands:\n" +
            "  wait <seconds>          let the game run\n" +
            "  tap <col> <row>         tap a board cell (column from the left, row from the bottom, from 0)\n" +
            "  hold <col> <row>        hold a board cell (flags it, when flags are enabled)\n" +
            "  level <island> <n>      tap level button n of an island on the map\n" +
            "  swipe <left|right|up|down>  swipe the map\n" +
            "  click <name>            click a UI button by its object name\n" +
            "  key <escape|space|return>   press a key\n" +
            "  show                    print the screen\n" +
            "  quit";

        public Session(string prefsFile)
        {
            Engine.Reset();
            PlayerPrefs.FilePath = prefsFile;
            Screen.SetResolution(1080, 1920, false);
            SceneManager.Register(0, PreloadScene.Build);
            SceneManager.Register(1, MapScene.Build);
            SceneManager.Register(2, LevelScene.Build);
            SceneManager.Register(3, TutorialScene.Build);
            SceneManager.LoadScene(0);
        }

        public bool Ended { get { return Application.QuitRequested; } }

        /// <summary>Runs one command line and returns what it prints.</summary>
        public string Execute(string line)
        {
            // Empty entries are dropped, so extra spaces are harmless, and a blank line returns an
            // empty string before any parsing.
            string[] w = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (w.Length == 0) return "";
            try
            {
                // Only the command word is lowercased here. Key lowercases its own argument, but
                // Swipe compares the direction as typed, so "Left" is refused.
                switch (w[0].ToLowerInvariant())
                {
                    case "help": return Help;
                    // Seconds are parsed with the invariant culture, so "0.5" works in any locale.
                    // The int arguments below use the current culture.
                    case "wait": Engine.RunSeconds(float.Parse(w[1], CultureInfo.InvariantCulture)); return "";
                    // Tap and hold differ only in how long the press lasts: 0.05 s for a tap, 1 s
                    // for a hold.
                    case "tap": return TouchCell(int.Parse(w[1]), int.Parse(w[2]), 0.05f);
                    case "hold": return TouchCell(int.Parse(w[1]), int.Parse(w[2]), 1f);
                    case "level": return TapLevel(w[1], int.Parse(w[2]));
                    case "swipe": return Swipe(w[1]);
                    // The remaining words are joined with single spaces, so names with spaces
                    // work, but a name holding two spaces in a row cannot be matched.
                    case "click": return Click(string.Join(" ", w.Skip(1)));
                    case "key": return Key(w[1]);
                    case "show": return Screenshot.Text();
                    case "quit": Application.Quit(); return "";
                    default: return "unknown command: " + w[0] + " (help lists them)";
                }
            }
            catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException)
            {
                // A missing word raises IndexOutOfRangeException and an unreadable number raises
                // FormatException. Any other exception, such as OverflowException for a too-large
                // int, leaves Execute.
                return "bad arguments (help lists them)";
            }
        }

        /// <summary>Presses at a screen point, holds for some time and releases there.</summary>
        static void Touch(Vector3 screen, float seconds)
        {
            // The pointer is placed before the press, so the press frame already sees it there.
            // The closing frame lets the game see the release.
            Input.mousePosition = screen;
            Input.Press(KeyCode.Mouse0);
            Engine.RunSeconds(seconds);
            Input.Release(KeyCode.Mouse0);
            Engine.RunFrame();
        }

        static string TouchCell(int x, int y, float seconds)
        {
            Grid grid = Grid.instance;
            // Grid's bool conversion covers a missing or destroyed grid, and an inactive board
            // counts as having no cell.
            GridCell cell = grid && grid.gameObject.activeInHierarchy ? grid.GetCell(x, y) : null;
            if (cell == null || Camera.main == null) return "no board cell " + x + " " + y;
            Touch(Camera.main.WorldToScreenPoint(cell.transform.position), seconds);
            return "";
        }

        static string TapLevel(string island, int n)
        {
            IslandObject obj = IslandObject.GetIsland(island);
            ButtonLevel button = obj == null ? null : ButtonLevel.GetButton(island, n);
            if (button == null) return "no level " + island + " " + n + " on the map";
            Vector3 screen = Camera.main.WorldToScreenPoint(button.transform.position);
            // The test is inclusive, so a point exactly on the right or top edge still counts as
            // on screen.
            if (screen.x < 0 || screen.x > Screen.width || screen.y < 0 || screen.y > Screen.height)
                return "level " + island + " " + n + " is not on screen: swipe to its island";
            Touch(screen, 0.05f);
            return "";
        }

        static string Swipe(string direction)
        {
            Vector3 from = new Vector3(Screen.width / 2f, Screen.height / 4f);
            Vector3 step;
            switch (direction)
            {
                case "left": step = Vector3.left; break;
                case "right": step = Vector3.right; break;
                case "up": step = Vector3.up; break;
                case "down": step = Vector3.down; break;
                default: return "swipe left, right, up or down";
            }
            Input.mousePosition = from;
            Input.Press(KeyCode.Mouse0);
            // The first frame runs with the pointer at the start and each later frame runs 60 px
            // further on. The release frame sees it 360 px away: a left swipe at 1080x1920 goes
            // from (540, 480) to (180, 480).
            for (int i = 1; i <= 6; i++)
            {
                Engine.RunFrame();
                Input.mousePosition = from + step * (60f * i);
            }
            Input.Release(KeyCode.Mouse0);
            Engine.RunFrame();
            return "";
        }

        static string Click(string name)
        {
            // Takes the first object with exactly this name among the active ones
            // FindObjectsOfType returns. It need not be a button, and with duplicates the search
            // order decides which one is used.
            GameObject target = UnityEngine.Object.FindObjectsOfType<Transform>()
                .Select(t => t.gameObject).FirstOrDefault(g => g.name == name);
            if (target == null) return "no active button " + name;
            EventSystem.Click(target);
            Engine.RunFrame();
            return "";
        }

        static string Key(string name)
        {
            KeyCode key;
            switch (name.ToLowerInvariant())
            {
                case "escape": key = KeyCode.Escape; break;
                case "space": key = KeyCode.Space; break;
                case "return": case "enter": key = KeyCode.Return; break;
                default: return "keys: escape, space, return";
            }
            // Press and release each get their own frame, so the key is seen going down and then
            // up.
            Input.Press(key);
            Engine.RunFrame();
            Input.Release(key);
            Engine.RunFrame();
            return "";
        }
    }
}
