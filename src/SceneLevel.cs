/*
 * Runs the level scene and shows the level label on entry. When the scene has tutorial objects, it
 * activates the one picked by the current level and hands control to it. Otherwise it starts
 * random grid generation with the current level's parameters. The success callback copies the
 * generated board into Grid and raises a flag that TimedEnter polls each frame before it builds,
 * hides and then reveals the grid. Exit saves progression and fades the vignette in before loading
 * the next scene, while Retry only fades and reloads.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class SceneLevel : GameScene
{
    public bool IsTesting;
    public float Distance;
    public float Duration;

    // I strongly despise this solution btw
    [Space]
    public Text[] LevelTexts;
    [Header("Enter Timings")]
    public float MinLoadTime;
    public float TopBarInTime;
    public float GridAnimTime;
    [Header("Tutorial")]
    public SceneTutorialAbstract[] TutorialObjs;

    /// <summary>
    /// Only the grid generation success callback sets this, and TimedEnter waits on it, so it is
    /// the handoff between the generator and the entry coroutine.
    /// </summary>
    private bool GridSuccessfullyGenerated = false;
    /// <summary>
    /// Position in TutorialObjs of the active tutorial. EntryTutorialId counts from one, so an id
    /// of 2 selects element 1, and NextTutorial moves it forward by one.
    /// </summary>
    private int TutorialIndex;

    public void Start()
    {
        Enter();
        // Cleared on every level entry, so it reads false unless something sets it while this
        // level runs.
        GameManager.instance.WonLastLevel = false;
    }
    
    public override void Enter()
    {
        // The label is written first, so both the tutorial branch and the generation branch show
        // it.
        SetLevelTexts();
        // We are in a intro level!
        if (TutorialObjs != null && TutorialObjs.Length > 0)
        {
            foreach (var obj in TutorialObjs)
            {
                // Every tutorial object is hidden first, so only the chosen one is active
                // afterwards.
                obj.gameObject.SetActive(false);
            }

            TutorialIndex = GameManager.instance.GetCurrentLevel().EntryTutorialId - 1;
            TutorialObjs[TutorialIndex].gameObject.SetActive(true);
            // PreEnter points Grid.instance at this object's Grid before the tutorial's own Enter
            // runs.
            TutorialObjs[TutorialIndex].PreEnter();
            
        }
        else
        {
            // Start the timed enter
            Coroutine enter = StartCoroutine(TimedEnter());

            // Set what will happen with grid successfully generated
            GridGeneration.instance.SetSuccess(
                delegate
                {
                    // Board and size are copied before the flag is set, so TimedEnter sees
                    // complete grid data when it resumes.
                    Grid.instance.Board = GridGeneration.instance.Grid;
                    Grid.instance.Width = GridGeneration.instance.Width;
                    Grid.instance.Height = GridGeneration.instance.Height;

                    GridSuccessfullyGenerated = true;
                });

            // What will happen if grid generation fails
            GridGeneration.instance.SetFailure(
                delegate
                {
                    // The flag is never set after a failure, so the waiting coroutine is stopped
                    // and the vignette lifts straight into the upper bar's level entry, with no
                    // grid animation.
                    StopCoroutine(enter);

                    // Enter normal screen without delays
                    Vignette.instance.Activate(false, delegate
                    {
                        UpperBar.Instance.EnterLevel();
                    });
                });

            // Pass the GridGeneration parameters
            GridGeneration.instance.Width = GameManager.instance.GetCurrentLevel().Width;
            GridGeneration.instance.Height = GameManager.instance.GetCurrentLevel().Height;
            // Every generator input comes from the current level and is assigned before
            // GenerateRandom is called below.
            GridGeneration.instance.Moves = GameManager.instance.GetCurrentLevel().Moves;
            GridGeneration.instance.BlockRadials = GameManager.instance.GetCurrentLevel().BlockRadials;
            GridGeneration.instance.QtThrow = GameManager.instance.GetCurrentLevel().Throw;
            GridGeneration.instance.QtMoveLine = GameManager.instance.GetCurrentLevel().MoveLine;
            GridGeneration.instance.QtMoveBoard = GameManager.instance.GetCurrentLevel().MoveBoard;
            GridGeneration.instance.QtSwap = GameManager.instance.GetCurrentLevel().Swap;

            // IMPORTANT NOTE YOU NEED TO START GRIDGENERATION FIRST
            GridGeneration.instance.GenerateRandom();   
        }
    }

    public override void Exit(GameScenes nextState)
    {

        // The tutorial flag is cleared on any exit, whatever the next scene is.
        if (GameManager.instance.FlagTutorial)
        {
            GameManager.instance.FlagTutorial = false;
        }

        // Progress is saved before the fade starts, so it is stored for every destination.
        GameManager.instance.CurrentProgression.SaveState();

        Vignette.instance.Activate(true, delegate
        {
            // This runs only when the vignette has finished covering the screen. Title, Game and
            // Tutorial map to load indices 1, 2 and 3, and any other value loads nothing.
            switch (nextState)
            {
                case GameScenes.Title:
                    GameManager.instance.LoadAsync(1);
                    break;
                case GameScenes.Game:
                    GameManager.instance.LoadAsync(2);
                    break;
                case GameScenes.Tutorial:
                    GameManager.instance.LoadAsync(3);
                    break;
            }
        });

    }

    public void Retry()
    {
        // Unlike Exit, this does not save progression before reloading the current scene.
        Vignette.instance.Activate(true,
            delegate
            {
                GameManager.instance.ReloadAsync();
            });
    }
    
    private IEnumerator TimedEnter()
    {
        // Checks the flag once per frame until the success callback sets it.
        while (!GridSuccessfullyGenerated)
        {
            yield return null;
        }

        // The grid is built hidden and revealed later by the delayed animation.
        Grid.instance.NewGrid();
        Grid.instance.SetShown(false);

        // Waits one more frame before the reveal steps are scheduled.
        yield return null;

        GameManager.instance.CallDelayed(
            delegate
            {
                // Quit vignette   
                Vignette.instance.Activate(false, delegate
                {
                    // Once the fade-out ends, the vignette is moved up 200 units.
                    Vignette.instance.transform.localPosition += Vector3.up * 200f;
                });
            }, 0.1f);

        // Both delays are scheduled in the same frame, so with GridAnimTime at 0.05 the blocks
        // start dropping before the vignette begins to leave at 0.1 s.
        GameManager.instance.CallDelayed(
            delegate
            {
                // Active blocks down!
                Grid.instance.NewGridAnimation(true, false);
            }, GridAnimTime);

    }

    public void SetLevelTexts()
    {
        string txt = string.Empty;
        // The tutorial label replaces the island-level numbering.
        if (Grid.instance.IsTutorialStatic)
        {
            txt = "TUTORIAL";
        }
        else
        {
            
            var islandPair = GameManager.instance.GetCurrentIslandIndexPair();
            var level = GameManager.instance.GetCurrentLevel();
            // Island id 2 and level index 5 give "LEVEL 2-5".
            txt = "LEVEL " + islandPair.Island.Id + "-" + level.Index;
        }

        // Writes the same text into every entry, and an empty array changes nothing.
        foreach (var levelText in LevelTexts)
        {
            levelText.text = txt;
        }
    }

    /// <summary>
    /// Hides the current tutorial, then shows the next one in array order and runs its PreEnter,
    /// which points Grid.instance at that object's Grid.
    /// </summary>
    public void NextTutorial()
    {
        // Toggle current tutorial
        TutorialObjs[TutorialIndex].gameObject.SetActive(false);

        // Advance tutorial
        TutorialIndex++;

        // Toggle next tutorial
        TutorialObjs[TutorialIndex].gameObject.SetActive(true);

        // Pre Enter
        TutorialObjs[TutorialIndex].PreEnter();

    }


}
