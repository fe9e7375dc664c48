/*
 * Drives the level select map. On entry it refreshes star totals and islands, lifts the vignette
 * after 0.5 s, and then plays queued unlock and camera-focus steps from AnimStack before level
 * buttons accept taps. Update separates taps from drags: a press on a button marks it, while a
 * press on the background or a drag past MoveCamThreshold starts camera panning. Play stores the
 * chosen button and exits to the tutorial or game scene, and that exit first waits for the
 * character's claw animation, then the vignette fade, before loading.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using UnityEngine.UI;
using System;

using System.Collections.Generic;


public class SceneLevelSelect : GameScene
{
    public enum TLevelLock { Locked, Unlocked }
    /// <summary>
    /// One queued map step. A Normal step unlocks and selects the ButtonLevel on Obj, and a Special
    /// step focuses the camera on Obj and holds for 2.5 s.
    /// </summary>
    public struct AnimStackElem
    {
        public enum AnimTypes { Normal, Special }
        public AnimTypes AnimType;
        public GameObject Obj;
        
    }

    public float ButtonDelayTime;
    public Image LevelToken;

    [HideInInspector]
    public int latestSet, latestLevel;
    /// <summary>
    /// Screen-pixel distance from the press point beyond which a held press counts as a drag. With
    /// 30, a pointer 40 px away starts panning.
    /// </summary>
    public float MoveCamThreshold;
    [Space]
    public Animator Menu;

    /// <summary>
    /// Set by StartCamMovement and cleared on release, so the drag check below does not restart
    /// panning every frame.
    /// </summary>
    private bool m_IsMovingCamera = false;
    /// <summary>
    /// Button under the last press, or null when the press landed on the background.
    /// </summary>
    private ButtonLevel m_Button;
    private Vector3 m_MouseFirst;
    /// <summary>
    /// Last-in first-out: SpecialIslandObject.UpdateIsland pushes Special steps during Enter, and
    /// LevelTransition pushes its Normal step 0.5 s later, so the Normal step plays first.
    /// </summary>
    public Stack<AnimStackElem> AnimStack;
    public static TLevelLock LevelLock;
    /// <summary>
    /// Lets Button_Play run its exit only once.
    /// </summary>
    private bool CanPress = true;


    private void Start()
    {
        // The stack must exist before Enter, because island updates can push onto it.
        AnimStack = new Stack<AnimStackElem>();
        Enter();
    }

    private void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            m_MouseFirst = Input.mousePosition;

            // ButtonLevel.CanClick stays false until AnimateTitle finishes, so earlier presses
            // always pan the camera.
            m_Button = GetClick();
            if (m_Button != null && ButtonLevel.CanClick)
            {
                // If clicking a button, wait for the mouse drag to happen
                m_Button.IsMouseOn = true;

            }
            else
            {
                // If clicked on BG, start moving cam!
                StartCamMovement();
            }
        }
        
        // Checked each frame while the button is held. The press is turned into panning only if
        // panning has not already started.
        if (!m_IsMovingCamera && Input.GetMouseButton(0) && Vector3.Distance(Input.mousePosition, m_MouseFirst) > MoveCamThreshold)
        {
            // If dragging, we can cancel button press and start the movement
            if (m_Button != null)
            {
                // Clears the hover mark on a pressed button so the drag does not also act as a
                // tap.
                m_Button.IsMouseOn = false;
            }
            StartCamMovement();
        }

        if (Input.GetMouseButtonUp(0))
        {
            // Releasing ends the drag, and the next press decides again.
            m_IsMovingCamera = false;
        }

        if (Input.GetKeyDown(KeyCode.Escape))
            Application.Quit();
    }

    private void StartCamMovement()
    {
        m_IsMovingCamera = true;
        // Sets the static enable flag, then starts movement on the first CameraMovement found.
        CameraMovement.MovingEnabled = true;
        FindObjectOfType<CameraMovement>().BeginMoving();
    }

    public override void Enter()
    {

        var islands = FindObjectsOfType<IslandObject>();
        // Totals are updated before the islands refresh, so star counters read the new total.
        GameManager.instance.CurrentProgression.UpdateTotalStars();

        foreach (var island in islands)
        {
            island.UpdateIsland();
        }

        // Unfade vignette
        GameManager.instance.CallDelayed(
            delegate
            {
                // After the 0.5 s delay the vignette lifts, and LevelTransition pushes its step
                // and starts AnimateTitle.
                Vignette.instance.Activate(false, null);

                // Start level animations
                LevelTransition();

            }, 0.5f);

    }

    public override void Exit(GameScenes nextState)
    {
        var character = FindObjectOfType<CharacterAnimation>();

        // The scene load runs only after the vignette finishes, and the vignette waits for the
        // character's animation-end event.
        Action OnVigActivate = delegate
        {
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
        };

        // A handler is added on every Exit call, and CanPress in Button_Play keeps that path to
        // one call.
        character.Evt_AnimEnded += delegate
        {
            Vignette.instance.Activate(true, OnVigActivate);

        };

        character.ClawGrab();
    }

    private ButtonLevel GetClick()
    {
        // Casts a ray from the main camera through the pointer and returns the ButtonLevel on the
        // first collider hit. It returns null when nothing is hit or the hit object has no
        // ButtonLevel.
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        RaycastHit hit;

        if (Physics.Raycast(ray, out hit))
        {
            return hit.transform.GetComponent<ButtonLevel>();
        }

        return null;
    }

    private void LevelTransition()
    {
        var islandPair = GameManager.instance.GetCurrentIslandIndexPair();

        AnimStackElem firstElem;
        // AnimType is set now, and Obj is filled once the branch below picks a button.
        firstElem.AnimType = AnimStackElem.AnimTypes.Normal;

        // Scenario:  
        // Standing on an unlocked and open level, either the starting level or a new one unlocked
        var levelIndex = GameManager.instance.GetCurrentLevel().Index;
        ButtonLevel gameOpenLevel = ButtonLevel.GetButton(islandPair.Island.Id, levelIndex);
        // The current level's button is selected at once, so the map starts there.
        gameOpenLevel.SelectButton();

        ButtonLevel btn;

        // Unlocking an island targets level 1 of the next island by index, and a win targets the
        // next level. For example, winning island 3 level 4 gives GetButton(3, 5). Otherwise the
        // same level is targeted again.
        if (GameManager.instance.AnimateNextIsland)
        {
            // Player unlocked the next island, animate this
            GameManager.instance.AnimateNextIsland = false;
            var nextIslandId = GameManager.instance.GetIslandByIndex(islandPair.Index + 1).Id;

            btn = ButtonLevel.GetButton(nextIslandId, 1);

        }
        else if (GameManager.instance.WonLastLevel)
        {
            // Won last level, just update texts
            btn = ButtonLevel.GetButton(islandPair.Island.Id, levelIndex + 1);
        }
        else
        {
            // Did not beat last level, just focus camera on it
            btn = ButtonLevel.GetButton(islandPair.Island.Id, levelIndex);
        }

        firstElem.Obj = btn.gameObject;
        AnimStack.Push(firstElem);
        
        // Choose first button to animate
        StartCoroutine(AnimateTitle());
    }

    private IEnumerator AnimateTitle()
    {
        ButtonLevel currentButton = null;

        // Pauses 1 s before the first step.
        yield return new WaitForSeconds(1f);

        while (AnimStack.Count > 0)
        {
            AnimStackElem elem = AnimStack.Pop();
            
            if (elem.AnimType == AnimStackElem.AnimTypes.Normal)
            {
                // Get button
                currentButton = elem.Obj.GetComponent<ButtonLevel>();
                // A Normal step forces the button to Unlocked, refreshes its look and selects it.
                currentButton.State = ButtonLevel.States.Unlocked;
                currentButton.UpdateAppearance();
                currentButton.SelectButton();
            }
            else if (elem.AnimType == AnimStackElem.AnimTypes.Special)
            {
                // Focus on UI part and wait for the call
                CameraMovement.Instance.Focus(elem.Obj.transform.position);
                // Holds 2.5 s on the focused UI before the next step.
                yield return new WaitForSeconds(2.5f);
            }
            // The 1.5 s gap is only between steps, not after the last one.
            if (AnimStack.Count > 0)
            {
                yield return new WaitForSeconds(1.5f);
            }

        }

        // At the end, focus on the current button level
        CameraMovement.Instance.Focus(currentButton.IslandObj.transform.position);
        // Taps on level buttons work only from here on.
        ButtonLevel.CanClick = true;
    }

    public void Button_Play()
    {

        if (CanPress)
        {
            CanPress = false;

            // The selected button is assigned first, so the IsTutorial check below reads the
            // chosen level.
            GameManager.instance.AssignNewButton(ButtonLevel.GetCurrentButton());
            if (GameManager.instance.GetCurrentLevel().IsTutorial)
            {
                Exit(GameScenes.Tutorial);
            }
            else
            {
                Exit(GameScenes.Game);
            }
        }
        
    }

    /// <summary>
    /// Plays a sound forever after a random wait of 2, 3 or 4 s. The waits are created once and
    /// reused, and Range with integers excludes its upper bound, so indices run 0 to 2.
    /// </summary>
    private IEnumerator SfxTV()
    {
        // Static Audio
        WaitForSeconds[] waits = new WaitForSeconds[]
        {
            new WaitForSeconds(2f),
            new WaitForSeconds(3f),
            new WaitForSeconds(4f)
        };

        while (true)
        {
            yield return waits[UnityEngine.Random.Range(0, waits.Length)];
            SoundEffectsPlayer.Instance.Play("sfx-chiado-tv", false, true, 0.9f, 1.1f);
        }
    }
}
