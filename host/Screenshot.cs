using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Host
{
    /// <summary>What the screen shows, as text.</summary>
    public static class Screenshot
    {
        public static string Text()
        {
            StringBuilder s = new StringBuilder();
            int scene = SceneManager.sceneCount > 1 ? SceneManager.GetSceneAt(SceneManager.sceneCount - 1).buildIndex : 0;
            string[] names = { "preload", "map", "level", "tutorial level" };
            s.AppendLine("scene: " + names[scene] + (Vignette.instance != null && Vignette.instance.Active ? " (loading screen)" : ""));
            if (scene == 1) Map(s);
            if (scene >= 2) Board(s);
            Texts(s);
            Buttons(s);
            Sound(s);
            return s.ToString().TrimEnd();
        }

        static void Map(StringBuilder s)
        {
            CameraMovement movement = Object.FindObjectOfType<CameraMovement>();
            foreach (IslandObject island in movement.Islands)
            {
                s.Append("island " + island.GetIslandId() + (movement.Islands[movement.IslandId] == island ? " (in view)" : "") + ":");
                foreach (Transform t in island.transform.Find("Levels"))
                {
                    ButtonLevel b = t.GetComponent<ButtonLevel>();
                    s.Append(" [" + b.Level + " " + b.State.ToString().ToLowerInvariant() + (b.State != ButtonLevel.States.Locked ? " " + b.Stars + "*" : "") + "]");
                }
                if (island is SpecialIslandObject special) s.Append(" stars " + special.StarCounter.text);
                s.AppendLine();
            }
            SettingsMenuLevelSelect settings = Object.FindObjectOfType<SettingsMenuLevelSelect>();
            if (settings == null) return;
            s.Append("settings menu: " + ((bool)Make.Get(settings, "m_StateOpen") ? "open" : "closed"));
            foreach (ButtonMenu b in settings.GetComponentsInChildren<ButtonMenu>())
                s.Append(", " + b.name.ToLowerInvariant() + " icon " + (b.GetComponent<Image>().color.r < 1f ? "dim" : "lit"));
            s.AppendLine();
        }

        static string Kind(GridCell cell)
        {
            switch (cell.Type)
            {
                case Sweeper.Types.Blue: return ".";
                case Sweeper.Types.Red: return "R";
                case Sweeper.Types.Count: return cell.GetComponentInChildren<BlockCount>(true).Txt.text;
                case Sweeper.Types.Start: return "S";
                case Sweeper.Types.End: return "E";
                case Sweeper.Types.Throw: return "T";
                case Sweeper.Types.MoveLine: return "L";
                case Sweeper.Types.MoveBoard: return "B";
                case Sweeper.Types.Swap: return "W";
                default: return "P";
            }
        }

        /// <summary>A special tile's symbol shows on its cover (a portal's on its entrance only).</summary>
        static bool Symbol(GridCell cell)
        {
            return cell.Type >= Sweeper.Types.Throw && cell.Type <= Sweeper.Types.Swap || cell.Type == Sweeper.Types.Portal && cell.IsEntry;
        }

        static void Board(StringBuilder s)
        {
            Grid grid = Grid.instance;
            if (grid == null || !grid.gameObject.activeInHierarchy || grid.ColumnNumbers == null || grid.GetCell(0, 0) == null) return;
            GridCell heroCell = Grid.PlayerObject != null ? Grid.PlayerObject.GetComponentInParent<GridCell>() : null;
            s.AppendLine("lives " + grid.GetLives() + "   legend: # covered, . plain, R hazard, digit count tile, S start, E end,");
            s.AppendLine("        T throw, L move line, B move board, W swap, P portal (small: its symbol on the cover);");
            s.AppendLine("        @ hero, F flag, X death, * can step");
            s.AppendLine("     " + string.Concat(grid.ColumnNumbers.Select(c => c.Txt.text.PadLeft(3))));
            List<GridCell> adjacent = grid.GetAdjacentCubes() ?? new List<GridCell>();
            for (int y = grid.Height - 1; y >= 0; y--)
            {
                StringBuilder row = new StringBuilder(grid.RowNumbers[y].Txt.text.PadLeft(3) + " |");
                for (int x = 0; x < grid.Width; x++)
                {
                    GridCell cell = grid.GetCell(x, y);
                    string mark = cell == heroCell ? "@" : cell.transform.Find("Player Skull") != null || (cell.Type == Sweeper.Types.Red && cell.PlayerPassed) ? "X"
                        : cell.IsFlagged ? "F" : adjacent.Contains(cell) ? "*" : " ";
                    row.Append(" " + (!cell.IsCovered ? Kind(cell) : Symbol(cell) ? Kind(cell).ToLowerInvariant() : "#") + mark);
                }
                s.AppendLine(row.ToString() + "   row " + y);
            }
            string directions = string.Join(", ", Enumerable.Range(0, grid.Width * grid.Height)
                .Select(i => grid.GetCell(i % grid.Width, i / grid.Width)).Where(c => c.Type >= Sweeper.Types.Throw && c.Type <= Sweeper.Types.Swap)
                .Select(c => Kind(c) + " " + c.GridIndex.X + " " + c.GridIndex.Y + " " + c.Direction.ToString().ToLowerInvariant()));
            if (directions != "") s.AppendLine("special tiles: " + directions);
        }

        static void Texts(StringBuilder s)
        {
            foreach (Text t in Object.FindObjectsOfType<Text>())
                if (t.isActiveAndEnabled && t.text != "" && t.name != "Text" && t.name != "Star Counter") s.AppendLine(t.name + ": " + t.text);
            if (MenuPause.State == MenuPause.States.Paused && Object.FindObjectOfType<MenuPause>() != null) s.AppendLine("pause menu open");
            BoxedTutorial boxed = Object.FindObjectOfType<BoxedTutorial>();
            if (boxed != null) s.AppendLine("tutorial panel page " + boxed.Page + "/" + boxed.NoPages + (boxed.BtOK.localScale.x < 0.5f ? " (hidden)" : ""));
        }

        /// <summary>The names that click acts on now: active buttons and pointer handlers, top to bottom, left to right.</summary>
        static void Buttons(StringBuilder s)
        {
            IEnumerable<string> names = Object.FindObjectsOfType<Transform>()
                .Where(t => t.gameObject.activeInHierarchy && (t.GetComponent<Button>() != null || t.gameObject.GetComponents<IEventSystemHandler>().Length > 0))
                .OrderByDescending(t => t.position.y).ThenBy(t => t.position.x).Select(t => t.name).Distinct();
            s.AppendLine("buttons: " + string.Join(", ", names));
        }

        static void Sound(StringBuilder s)
        {
            IEnumerable<AudioSource> playing = Object.FindObjectsOfType<AudioSource>().Where(a => a.isPlaying);
            AudioSource music = playing.FirstOrDefault(a => a.loop && a.clip.name.StartsWith("Music/"));
            s.AppendLine("music: " + (music != null ? music.clip.name.Substring(6) : "off"));
            string sounds = string.Join(", ", playing.Where(a => a.clip.name.StartsWith("Sounds/")).Select(a => a.clip.name.Substring(7)));
            s.AppendLine("sounds: " + (sounds == "" ? "none" : sounds));
        }
    }
}
