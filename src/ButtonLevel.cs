/*
 * Drives one level button on the level-select screen: it keeps a Locked, Unlocked or Selected
 * state, redraws its label, background, lock icon and stars from that state, and reacts to mouse
 * clicks. Static fields hold the single selected button, a shared click flag and the running
 * token-scale coroutine, so all buttons coordinate through them. SelectButton on an unlocked
 * button makes it the selection, moves and pops in the shared level token, and raises
 * Evt_SelectedNewButton. On a button that is already selected, it plays a press animation and,
 * after 0.3 seconds, starts the level through the level-select scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class ButtonLevel : MonoBehaviour
{
    #region Enums
    public enum States
    {
        Locked,
        Unlocked,
        Selected
    }
    #endregion

    #region Events
    /// <summary>
    /// Raised only after a button becomes the new selection; the Selected branch of SelectButton
    /// sets it to null, which drops every subscriber.
    /// </summary>
    public static event Action Evt_SelectedNewButton;
    #endregion

    #region Inspector Variables
    [Header("Appearance Values")]
    public int Level;
    public int LevelOffset;
    /// <summary>
    /// When not empty, shown instead of the level number.
    /// </summary>
    public string Label = string.Empty;
    /// <summary>
    /// Only 1, 2 or 3 draws stars; any other value leaves every star hidden.
    /// </summary>
    public int Stars;

    [Header("General Sprites")]
    public Sprite SpriteLocked;
    public Sprite SpriteUnlocked;
    public Sprite SpriteSelected;
    #endregion

    #region Private Variables
    private SceneLevelSelect m_TitleScreen;
    #endregion

    #region Public Variables
    [HideInInspector] public IslandObject IslandObj;
    [HideInInspector] public bool IsMouseOn;

    /// <summary>
    /// Set true by every Awake and false when a level launches; nothing in this class reads it.
    /// </summary>
    public static bool CanClick;
    #endregion

    #region Variables (privates)
    public States State;

    /// <summary>
    /// The one button currently in Selected state, shared across all instances; null until the
    /// first selection.
    /// </summary>
    public static ButtonLevel SelectedButton;

    /// <summary>
    /// Static so that the next selected button can stop a token animation begun by the previous
    /// one.
    /// </summary>
    private static Coroutine m_TokenScalingCorout;
    #endregion

    #region Mono Functions
    private void Awake()
    {
        IslandObj = GetComponentInParent<IslandObject>();
        // The scene object supplies the shared LevelToken and the Button_Play callback, so
        // selecting, Selected-state drawing and launching all depend on it being found.
        m_TitleScreen = FindObjectOfType<SceneLevelSelect>();
        CanClick = true;
    }

    private void Update()
    {
        // Nothing in this class sets IsMouseOn to true; once it is true, a left-button release
        // triggers a click, and otherwise the hover is rechecked each frame.
        if(IsMouseOn)
        {
            if(Input.GetMouseButtonUp(0))
            {
                IsMouseOn = false;
                ClickButton();
            }

            UpdateIsMouseOn();	
        }
    }

    /// <summary>
    /// Clears the hover flag when the ray from the mouse through the main camera misses, or hits an
    /// object whose ButtonLevel is not this one, so the button needs a collider to stay hovered.
    /// </summary>
    private void UpdateIsMouseOn()
    {
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        RaycastHit hit;
        if(!Physics.Raycast(ray, out hit) || hit.transform.GetComponent<ButtonLevel>() != this)
        {
            IsMouseOn = false;
        }
    }
    #endregion

    #region Public Functions
    public void SelectButton()
    {
        // Demotes the previous selection first: it returns to Unlocked and the token is hidden.
        // Its token-scale coroutine is stopped on that button, because that is where it was
        // started.
        if(SelectedButton != null && SelectedButton != this)
        {
            ButtonLevel lastButton = SelectedButton;
            lastButton.State = States.Unlocked;
            m_TitleScreen.LevelToken.enabled = false;
            lastButton.UpdateAppearance();
            SelectedButton = null;
            if(m_TokenScalingCorout != null)
            {
                lastButton.StopCoroutine(m_TokenScalingCorout);
            }
        }

        switch (State)
        {
            case States.Locked:
                {
                    print("stage locked!");
                }
                break;
            case States.Unlocked:
                {
                    State = States.Selected;
                    UpdateAppearance();
                    if(SelectedButton != this)
                    {
                        m_TokenScalingCorout = StartCoroutine(AnimateToken());
                    }
                    SelectedButton = this;
                    if(Evt_SelectedNewButton != null)
                    {
                        Evt_SelectedNewButton();
                    }
                }
                break;
            case States.Selected:
                {
                    // Mudar de cena        
                    Evt_SelectedNewButton = null;
                    // Reached when an already selected button is activated again; the event was
                    // cleared just above, before the level is launched.
                    CallLevel();
                }
                break;
        }
    }
    /// <summary>
    /// For an unlocked button, the first call selects it and the second sees Selected and launches,
    /// so one click both selects and starts the level; locked and selected buttons get one call.
    /// </summary>
    private void ClickButton()
    {
        if (State == States.Unlocked)
        {
            SelectButton();
        }

        SelectButton();
    }

    /// <summary>
    /// Looks only at direct children of the island's Levels child, each expected to carry a
    /// ButtonLevel, and returns the first with the given Level, or null if none matches.
    /// </summary>
    public static ButtonLevel GetButton(string setId, int level)
    {
        IslandObject island = IslandObject.GetIsland(setId);
        Transform[] levelsT = island.transform.Find("Levels")
                                          .Cast<Transform>()
                                          .ToArray();
        foreach (Transform levelT in levelsT)
        {
            if (levelT.GetComponent<ButtonLevel>().Level == level)
            {
                return levelT.GetComponent<ButtonLevel>();
            }
        }

        return null;
    }

    public void UpdateAppearance()
    {
        Text levelText = transform.Find("Text").GetComponent<Text>();
        Image backImage = transform.Find("Back").GetComponent<Image>();
        Transform info = transform.Find("Info");
        // Hides every image under Info, lock and stars alike, so each state below turns on only
        // what it needs.
        Image[] sprites = info.GetComponentsInChildren<Image>();
        foreach (Image sprite in sprites)
        {
            sprite.enabled = false;
        }

        // Example: with an empty Label, Level 3 and LevelOffset 10, the text reads 13.
        levelText.text = Label != string.Empty ? Label : (Level + LevelOffset).ToString();     

        switch (State)
        {
            case States.Locked:
                {
                    backImage.sprite = SpriteLocked;
                    backImage.color = Color.white;
                    levelText.color = Color.white;
                    info.Find("Lock").GetComponent<Image>().enabled = true;
                }
                break;
            case States.Unlocked:
                {
                    // Unlocked reuses the selected sprite and is told apart only by the island's
                    // not-selected tint colors.
                    backImage.sprite = SpriteSelected;
                    backImage.color = IslandObj.ColBtNotSelected;
                    levelText.color = IslandObj.ColTxtNotSelected;
                    DrawStars(info);                    
                    info.Find("Lock").GetComponent<Image>().enabled = false;
                }
                break;
            case States.Selected:
                {
                    backImage.sprite = SpriteSelected;
                    backImage.color = Color.white;
                    levelText.color = IslandObj.ColTxtSelected;
                    
                    m_TitleScreen.LevelToken.enabled = true;
                    // Places the shared token 145 units above the button and 100 units toward
                    // negative z.
                    m_TitleScreen.LevelToken.transform.position = transform.position + (Vector3.up * 145f) + Vector3.back * 100;

                    DrawStars(info);
                    info.Find("Lock").GetComponent<Image>().enabled = false;
                }
                break;
        }
    }

    public static ButtonLevel GetCurrentButton()
    {
        return SelectedButton;
    }
    #endregion

    #region Animations
    /// <summary>
    /// Grows the token from 0.25 to full scale over 0.35 seconds; LerpUnclamped keeps eased values
    /// outside 0 to 1 instead of clamping them. Clamping elapsed to total makes the last frame land
    /// on exactly 0.35.
    /// </summary>
    private IEnumerator AnimateToken()
    {
        float elapsed = 0f;
        float total = 0.35f;
        float min = 0.25f;
        while(elapsed < total)
        {
            elapsed = Mathf.Min(elapsed + Time.deltaTime, total);
            float percent = Sweeper.ease_out_back(elapsed, 0, 1, total);
            m_TitleScreen.LevelToken.transform.localScale = Vector3.LerpUnclamped(Vector3.one * min, Vector3.one, percent);
            yield return null;
        }
        // Sets the exact final scale, and clears the static handle so a later SelectButton does
        // not stop a finished coroutine.
        m_TitleScreen.LevelToken.transform.localScale = Vector3.one;
        m_TokenScalingCorout = null;
    }

    /// <summary>
    /// Star 1 sits in the center and Stars 2 and 3 go left and right: 25 units from center for two
    /// stars, 50 for three.
    /// </summary>
    private void DrawStars(Transform info)
    {
        switch (Stars)
        {
            case 1:
                {
                    info.Find("Star 1").GetComponent<Image>().enabled = true;
                    info.Find("Star 1").GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
                }
                break;
            case 2:
                {

                    info.Find("Star 2").GetComponent<Image>().enabled = true;
                    info.Find("Star 2").GetComponent<RectTransform>().anchoredPosition3D = Vector3.left * 25f;
                    info.Find("Star 3").GetComponent<Image>().enabled = true;
                    info.Find("Star 3").GetComponent<RectTransform>().anchoredPosition3D = Vector3.right * 25f;                    
                }
                break;
            case 3:
                {
                    info.Find("Star 2").GetComponent<Image>().enabled = true;
                    info.Find("Star 2").GetComponent<RectTransform>().anchoredPosition3D = Vector3.left * 50f;
                    info.Find("Star 3").GetComponent<Image>().enabled = true;
                    info.Find("Star 3").GetComponent<RectTransform>().anchoredPosition3D = Vector3.right * 50f;
                    // Three stars also enable the centered Star 1.
                    goto case 1;
                }
        }
    }
    #endregion

    /// <summary>
    /// Blocks further clicks, scales the button up, and invokes Button_Play after the same 0.3
    /// seconds the press animation lasts.
    /// </summary>
    private void CallLevel()
    {
        CanClick = false;
        StartCoroutine(AnimateButton_Click(0.3f));
        GameManager.instance.CallDelayed(m_TitleScreen.Button_Play, 0.3f);
        SoundEffectsPlayer.Instance.Play("sfx-fase-selecionada", false, minPitch: 0.9f);
    }
    /// <summary>
    /// Eases scale from 1 to 1.1 and leaves it at 1.1 when done.
    /// </summary>
    private IEnumerator AnimateButton_Click(float duration)
    {
        float elapsed = 0;
        while(elapsed < duration)
        {
            elapsed = Mathf.Min(elapsed + Time.deltaTime, duration);
            float percent = Sweeper.ease_inout_quad(elapsed, 0, 1, duration);
            transform.localScale = Vector3.LerpUnclamped(Vector3.one, Vector3.one * 1.1f, percent);
            yield return null;
        }
    }
}
