/*
 * Checks start-up, the island map, settings and saved progress by running the host through Session
 * commands on temporary progress files. Start writes the given "key\tvalue" lines to a fresh temp
 * file that the new Session loads, and OpenLevel builds on Start to reach a level. LevelTests and
 * TutorialTests call both. The last case works on Progression directly through
 * PlayerPrefs.FilePath, without a session.
 */
using System.IO;
using Host;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>Start, the map, settings and progress and Progression's state rules.</summary>
public class MapTests
{
    /// <summary>A session on a fresh progress file holding the given "key\tvalue" lines.</summary>
    public static Session Start(params string[] prefs)
    {
        // Each session gets its own file, so no two sessions share progress.
        string file = Path.GetTempFileName();
        File.WriteAllLines(file, prefs);
        return new Session(file);
    }

    /// <summary>Starts on the given progress, swipes to an island and taps one of its levels.</summary>
    public static Session OpenLevel(string island, int level, int swipes, params string[] prefs)
    {
        Session s = Start(prefs);
        // Each swipe is followed by a one-second wait so the camera finishes its glide before the
        // next command; one swipe moves the rig by one IslandSpacing.
        s.Execute("wait 4");
        for (int i = 0; i < swipes; i++)
        {
            s.Execute("swipe left");
            s.Execute("wait 1");
        }
        // An empty reply means the level tap was accepted; the caller waits for the level scene.
        Assert.Equal("", s.Execute("level " + island + " " + level));
        return s;
    }

    /// <summary>
    /// The camera's parent, which the map moves to bring an island into view.
    /// </summary>
    static Vector3 Rig { get { return Camera.main.transform.parent.position; } }

    [Fact]
    public void StartLoadsProgressPlaysMusicAndOpensTheMapOnTheCurrentLevel()
    {
        Session s = Start("isl1\t1", "1:1\t1", "1:1S\t2", "1:2\t1", "1:2S\t0");
        // The vignette is on half a second in and off once the map scene, build index 1, has
        // loaded.
        s.Execute("wait 0.5");
        Assert.True(Vignette.instance.Active);
        s.Execute("wait 3.5");
        Assert.Equal(1, SceneManager.GetSceneAt(1).buildIndex);
        Assert.False(Vignette.instance.Active);
        // The "1:1S" value 2 becomes the first level's score.
        Assert.Equal(2, GameManager.instance.CurrentProgression.Islands[0].Levels[0].Score);
        Assert.Equal(1, ButtonLevel.SelectedButton.Level);
        string show = s.Execute("show");
        // Level 2 shows unlocked while level 3 stays locked because there is no "1:3" line.
        Assert.Contains("island 1 (in view): [1 selected 2*] [2 unlocked 0*] [3 locked]", show);
        Assert.Contains("music: BGM-gameplay", show);
    }

    [Fact]
    public void MapShowsStarsLightsWaysAndOpensTheSpecialIslandWithItsFocus()
    {
        Session s = Start("isl1\t1", "1:1\t1", "1:1S\t3", "1:2\t1", "1:2S\t3", "1:3\t1", "1:3S\t3", "1:4\t1", "1:4S\t3");
        s.Execute("wait 5");
        IslandObject island = IslandObject.GetIsland("1");
        Assert.Equal(island.ColWay, island.transform.Find("Ways").Find("Way (3)").GetComponent<Image>().color);
        Assert.NotEqual(island.ColWay, island.transform.Find("Ways").Find("Way (4)").GetComponent<Image>().color);
        Assert.Contains("[4 unlocked 3*] [5 locked]", s.Execute("show"));
        // Island 4 is unlocked without an "isl4" line; its counter reads 12 from four levels of
        // three stars each.
        Assert.True(GameManager.instance.CurrentProgression.Islands[3].Unlocked);
        Assert.Equal("12/12", ((SpecialIslandObject)IslandObject.GetIsland("4")).StarCounter.text);
        // The rig starts near island 4, index 3 times the spacing and at most 50 short, then
        // glides back to the first island.
        Assert.InRange(Rig.x, 3 * MapScene.IslandSpacing - 50, 3 * MapScene.IslandSpacing);
        s.Execute("wait 4");
        Assert.Equal(0f, Rig.x, 1);
    }

    [Fact]
    public void TappingAnUnlockedLevelGrabsTheHeroAndLoadsItsScene()
    {
        Session s = Start();
        s.Execute("wait 4");
        s.Execute("level 1 2");
        s.Execute("wait 3");
        // Three seconds after a tap on level 2 of empty progress, the map scene is still loaded.
        Assert.Equal(1, SceneManager.GetSceneAt(1).buildIndex);
        CharacterAnimation hero = Object.FindObjectOfType<CharacterAnimation>();
        Vector3 claw = hero.ClawAnimator.transform.position, clawAtEnd = Vector3.zero;
        // The handler records where the claw is when its animation ends; that position must match
        // where the claw started.
        hero.Evt_AnimEnded += () => clawAtEnd = hero.ClawAnimator.transform.position;
        s.Execute("level 1 1");
        s.Execute("wait 0.4");
        Assert.Equal(1.1f, ButtonLevel.SelectedButton.transform.localScale.x, 2);
        s.Execute("wait 0.8");
        // The hero is parented under the claw base while it is carried off.
        Assert.Equal(hero.ClawBaseT, hero.CharT.parent);
        s.Execute("wait 4");
        Assert.True((claw - clawAtEnd).magnitude < 0.01f);
        Assert.Equal(3, SceneManager.GetSceneAt(1).buildIndex);
        Assert.Equal(1, GameManager.instance.GetCurrentLevel().Index);
    }

    [Fact]
    public void SwipeGlidesToTheNextIslandWithItsStaticAndEscapeQuits()
    {
        Session s = Start();
        s.Execute("wait 4");
        s.Execute("swipe left");
        s.Execute("wait 1");
        CameraMovement movement = CameraMovement.Instance;
        Assert.Equal(1, movement.IslandId);
        Assert.Equal(MapScene.IslandSpacing, Rig.x, 1);
        // Only the island in view plays its sound.
        Assert.True(movement.Islands[1].GetComponent<ScreenAnimator>().PlaySound);
        Assert.False(movement.Islands[0].GetComponent<ScreenAnimator>().PlaySound);
        s.Execute("swipe right");
        s.Execute("wait 1");
        Assert.Equal(0f, Rig.x, 1);
        s.Execute("key escape");
        // Escape ends the session.
        Assert.True(s.Ended);
    }

    [Fact]
    public void SettingsToggleMusicAndSoundAndDimTheirIcons()
    {
        Session s = Start();
        s.Execute("wait 4");
        s.Execute("click Settings");
        s.Execute("click Music");
        s.Execute("click Sound");
        string show = s.Execute("show");
        // Both toggles dim their icons and silence music and effects; clicking them again restores
        // both.
        Assert.Contains("settings menu: open, music icon dim, sound icon dim", show);
        Assert.Contains("music: off", show);
        Assert.False(SoundEffectsPlayer.Instance.Enabled);
        s.Execute("click Music");
        s.Execute("click Sound");
        s.Execute("click Settings");
        show = s.Execute("show");
        Assert.Contains("settings menu: closed, music icon lit, sound icon lit", show);
        Assert.Contains("music: BGM-gameplay", show);
        Assert.True(SoundEffectsPlayer.Instance.Enabled);
    }

    [Fact]
    public void CanvasReferenceWidthFollowsTheScreen()
    {
        Session s = Start();
        s.Execute("wait 4");
        Assert.Equal(new Vector2(1080, 1920), Object.FindObjectOfType<CanvasScaler>().referenceResolution);
    }

    [Fact]
    public void ProgressionSavesOnlyUnlockedIslandsAndCountsEveryScore()
    {
        PlayerPrefs.FilePath = Path.GetTempFileName();
        Progression saved = PreloadScene.LoadProgression();
        saved.Islands[0].Levels[1].Unlocked = true;
        saved.Islands[0].Levels[1].Score = 2;
        saved.Islands[1].Levels[0].Unlocked = true;
        saved.Islands[1].Levels[0].Score = 3;
        // UpdateTotalStars adds 2 + 3 = 5, counting island 2's level even though island 2 is not
        // unlocked.
        saved.SaveState();
        saved.UpdateTotalStars();
        Assert.Equal(5, saved.PlayerStars);

        PlayerPrefs.FilePath = PlayerPrefs.FilePath;
        Progression loaded = PreloadScene.LoadProgression();
        loaded.LoadState();
        Assert.True(loaded.Islands[0].Levels[1].Unlocked);
        Assert.Equal(2, loaded.Islands[0].Levels[1].Score);
        Assert.False(loaded.Islands[0].Levels[2].Unlocked);
        // Island 2's level is not kept because the island itself is locked and its "isl2" key was
        // never written.
        Assert.False(loaded.Islands[1].Levels[0].Unlocked);
        Assert.False(PlayerPrefs.HasKey("isl2"));
    }
}
