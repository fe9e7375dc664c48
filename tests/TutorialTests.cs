/*
 * Plays the tutorial levels through Session commands and checks the tutorial components on the
 * Grid object, their hints and how each one ends. Play reaches a level through MapTests.OpenLevel
 * and waits twenty seconds. Walk taps "x y" cells, HeroAt reads the hero's cell back in the same
 * form, and Cleared checks the result text and a three-star score. The first case runs four
 * tutorials in turn, each on a fresh session whose progress unlocks its level.
 */
using Host;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class TutorialTests
{
    /// <summary>Starts the host on saved progress, swipes to the island and plays its level.</summary>
    static Session Play(string island, int level, int swipes, params string[] prefs)
    {
        Session s = MapTests.OpenLevel(island, level, swipes, prefs);
        s.Execute("wait 20");
        return s;
    }

    /// <summary>Taps the cells "x y" in turn; the hero must stand on each but the last (it may throw).</summary>
    static void Walk(Session s, params string[] cells)
    {
        foreach (string cell in cells)
        {
            // An empty reply means the host accepted the tap; the one-second wait lets the hero
            // finish moving.
            Assert.Equal("", s.Execute("tap " + cell));
            s.Execute("wait 1");
        }
    }

    static string HeroAt()
    {
        Sweeper.Coord c = Grid.PlayerObject.GetComponentInParent<GridCell>().GridIndex;
        return c.X + " " + c.Y;
    }

    static void Cleared(Session s, int island, int level)
    {
        s.Execute("wait 6");
        Assert.Contains("CLEARED!", s.Execute("show"));
        // Island and level are one-based, so both are shifted down to index the progression.
        Assert.Equal(3, GameManager.instance.CurrentProgression.Islands[island - 1].Levels[level - 1].Score);
    }

    [Fact]
    public void TutorialsRunToTheirWinAndChainOn()
    {
        // Walk: the finger leads along row 0; winning moves on to Reading, which ends the chain.
        Session s = Play("1", 1, 0);
        TutorialWalk walk = Object.FindObjectOfType<TutorialWalk>();
        // The walk tutorial sits on the same object as Grid.instance.
        Assert.Same(walk.GetComponent<Grid>(), Grid.instance);
        Assert.True(walk.Finger.gameObject.activeSelf && walk.Finger.enabled);
        Assert.Contains("TUTORIAL", s.Execute("show"));
        Assert.Equal("0 0", HeroAt());
        Walk(s, "1 0", "2 0", "3 0");
        Assert.Equal("3 0", HeroAt());
        Walk(s, "4 0");
        s.Execute("wait 1");
        // After the last tap the finger guide is switched off.
        Assert.False(walk.Finger.enabled);

        // After the win the walk tutorial's object is deactivated and a TutorialReading appears on
        // the Grid.
        s.Execute("wait 20");
        Assert.False(walk.gameObject.activeSelf);
        Assert.NotNull(Grid.instance.GetComponent<TutorialReading>());
        string board = s.Execute("show");
        Assert.Contains("       1  0  2", board);
        Assert.Contains("  1 | S@ #*", board);
        Walk(s, "1 0", "1 1", "1 2", "2 2");
        Cleared(s, 1, 1);
        // Clearing level 1-1 unlocks level 1-2.
        Assert.True(GameManager.instance.CurrentProgression.Islands[0].Levels[1].Unlocked);

        // Special: the Throw tile throws the hero over the hazard onto End.
        s = Play("1", 6, 0, "isl1\t1", "1:6\t1");
        Assert.NotNull(Grid.instance.GetComponent<TutorialSpecial>());
        Walk(s, "1 0");
        // One tap on (1,0) leaves the hero at (3,0), two cells further on.
        Assert.Equal("3 0", HeroAt());
        Cleared(s, 1, 6);

        // Radial: the Count tile counts the two hazards beside it.
        s = Play("3", 1, 2, "isl3\t1", "3:1\t1");
        Assert.NotNull(Grid.instance.GetComponent<TutorialRadial>());
        // The Count tile at (1,1) shows the two hazards beside it.
        Assert.Equal("2", Grid.instance.GetCell(1, 1).GetComponentInChildren<BlockCount>().Txt.text);
        Walk(s, "1 0", "2 0", "2 1", "2 2");
        Cleared(s, 3, 1);

        // Flag: the hint panel waits for the pointed hazard to be flagged; then the hero walks.
        Assert.False(GameManager.instance.CurrentProgression.EnableFlag);
        s = Play("2", 1, 1, "isl2\t1", "2:1\t1");
        Assert.NotNull(Grid.instance.GetComponent<TutorialFlag>());
        Assert.Contains("Novo elemento", s.Execute("show"));
        // The same OK button answers both the opening panel and the success panel.
        Button ok = GameManager.instance.TutorialObj.GetComponentInChildren<Button>();
        Assert.Equal("", s.Execute("click " + ok.name));
        s.Execute("wait 1");
        Assert.False(ok.gameObject.activeSelf);
        Walk(s, "0 1");
        // Before the flag is set, a tap on (0,1) leaves the hero at (0,0).
        Assert.Equal("0 0", HeroAt());
        Assert.Equal("", s.Execute("hold 1 0"));
        Assert.True(Grid.instance.GetCell(1, 0).IsFlagged);
        s.Execute("wait 1");
        Assert.Contains("Excelente", s.Execute("show"));
        Assert.Equal("", s.Execute("click " + ok.name));
        s.Execute("wait 1");
        Walk(s, "0 1", "1 1", "2 1");
        Cleared(s, 2, 1);
        Assert.True(GameManager.instance.CurrentProgression.EnableFlag);
    }

    [Fact]
    public void BoxedPanelPagesAndHides()
    {
        Session s = Play("1", 1, 0);
        BoxedTutorial boxed = Object.FindObjectOfType<BoxedTutorial>();
        // The panel opens on page 1 of 3 and Page is one-based; Page Left on the first page keeps
        // it at 1.
        Assert.Contains("tutorial panel page 1/3", s.Execute("show"));
        Assert.Equal("", s.Execute("click Page Left"));
        Assert.Equal(1, boxed.Page);
        s.Execute("click Page Right");
        s.Execute("click Page Right");
        // Three Page Right clicks from page 1 stop at page 3.
        s.Execute("click Page Right");
        Assert.Contains("tutorial panel page 3/3", s.Execute("show"));
        foreach (Transform node in boxed.Nodes)
            Assert.Equal(node.name == "Node (3)", node.GetChild(0).gameObject.activeSelf);

        // Space slides the header off screen and hides the panel; Return brings it back to x = 0.
        s.Execute("key space");
        s.Execute("wait 1");
        Assert.Contains("page 3/3 (hidden)", s.Execute("show"));
        Assert.True(boxed.Header.anchoredPosition.x < -1000);
        s.Execute("key return");
        s.Execute("wait 1");
        Assert.DoesNotContain("(hidden)", s.Execute("show"));
        Assert.Equal(0, boxed.Header.anchoredPosition.x, 2);
    }
}
