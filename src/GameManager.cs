using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Persistent controller that survives scene loads; player progress, the current island and level,
/// and tutorial eligibility counters live here.
/// </summary>
public class GameManager : MonoBehaviour
{

    private static GameManager _instance;
    private int m_DeathsSinceLastTutorial, m_LevelsSinceLastTutorial;
    private bool m_ActivatedTutorial;

    // Singleton pattern
    public static GameManager instance
    {
        get
        {
            // Lazily resolves the instance, first from the scene and then by spawning the "Game
            // Manager" prefab, which needs GlobalPrefabs.Prefabs to be filled already.
            if (_instance == null)
            {
                _instance = FindObjectOfType<GameManager>();
                if (_instance == null)
                {
                    _instance = Instantiate(GlobalPrefabs.Prefabs["Game Manager"]).GetComponent<GameManager>();
                }
            }
            return _instance;
        }
    }
    
    // holds an instance of the DynamicTutorial in-scene, there only exists one at a time
    private GameObject m_TutorialObj;
    public GameObject TutorialObj
    {
        get
        {
            // A tutorial object destroyed with its scene compares equal to null in Unity, so a
            // fresh one is spawned on the next access.
            if (m_TutorialObj == null)
            {
                m_TutorialObj = Instantiate(GlobalPrefabs.Prefabs["Tutorial"]);
            }
            return m_TutorialObj;
        }
    }

    public bool WonLastLevel, AnimateNextIsland;

    [HideInInspector]
    public bool FlagTutorial;

    [SerializeField] private string m_CurrentIslandId;
    [SerializeField] private int m_CurrentLevelIndex;

    public Progression CurrentProgression;
    
    void Awake()
    {
        // If a second manager arrives with a reloaded scene, it destroys itself so the first one
        // keeps its progress and counters.
        if (FindObjectsOfType<GameManager>().Length > 1)
        {
            Destroy(gameObject);
        }
        else
        {
            DontDestroyOnLoad(gameObject);
        }
    }

    private void Start()
    {
        // Progress has to be loaded here, before any level lookup reads CurrentProgression.
        CurrentProgression.LoadState();

        MusicPlayer.Instance.Init(new MusicPlayerInitData());

        var soundEffectsPlayerInitData = new SoundEffectsPlayerInitData();
        // These per-effect volumes are passed in at Init, so changes to them only apply from the
        // next start.
        soundEffectsPlayerInitData.AddChangedVolumes
        (
            new KeyValuePair<string, float>("sfx-ari-chegando", 0.5f),
            new KeyValuePair<string, float>("sfx-ari-morrendo", 0.5f),
            new KeyValuePair<string, float>("sfx-ari-roncando-1", 0.2f),
            new KeyValuePair<string, float>("sfx-ari-roncando-2", 0.2f),
            new KeyValuePair<string, float>("sfx-ari-varrendo", 0.2f),
            new KeyValuePair<string, float>("sfx-bandeira-in", 0.5f),
            new KeyValuePair<string, float>("sfx-bandeira-out", 0.5f),
            new KeyValuePair<string, float>("sfx-chiado-tv", 0.1f),
            new KeyValuePair<string, float>("sfx-fase-selecionada", 0.5f),
            new KeyValuePair<string, float>("sfx-garra-abrindo", 0.25f),
            new KeyValuePair<string, float>("sfx-garra-fechando", 0.25f),
            new KeyValuePair<string, float>("sfx-garra-descendo", 0.25f),
            new KeyValuePair<string, float>("sfx-garra-subindo", 0.25f),
            new KeyValuePair<string, float>("sfx-ilha-swipe", 0.5f),
            new KeyValuePair<string, float>("sfx-load-entrada", 0.5f),
            new KeyValuePair<string, float>("sfx-load-saida", 0.5f),
            new KeyValuePair<string, float>("sfx-tile-azul", 0.5f),
            new KeyValuePair<string, float>("sfx-tile-especial", 0.5f),
            new KeyValuePair<string, float>("sfx-tile-generico", 0.5f),
            new KeyValuePair<string, float>("sfx-tile-quicou", 0.5f)
        );
        SoundEffectsPlayer.Instance.Init(soundEffectsPlayerInitData);
    }

    public void LoadAsync(int buildIndex)
    {
        // Clearing both fields makes the next level get a new tutorial object and bind its camera
        // again.
        m_TutorialObj = null;
        m_ActivatedTutorial = false;    // vai acabar sendo chamado antes de ler "FlagTutorial" no script do level na LoadScene
                                        // que fará TryTutorialCall() se for o caso

        if (SceneManager.sceneCount == 2)   // avoid trying to unload game while in the transition/preload scene
        {
            // Scene 0 is made active first because the scene that is being unloaded cannot stay
            // the active one.
            SceneManager.SetActiveScene(SceneManager.GetSceneAt(0));
            StartCoroutine( CoroutCallOnNextFrame(() => {   // needs to wait a frame because UnloadSceneAsync doesn't execute imediately like what it says on the label :(
                SceneManager.UnloadSceneAsync(SceneManager.GetSceneAt(1).buildIndex);
                StartCoroutine( CoroutCallOnNextFrame(() => {
                    // The load starts one frame after the unload call, so the old level is gone
                    // from slot 1 before the new one takes it.
                    AsyncOperation asyncOp = SceneManager.LoadSceneAsync(buildIndex, LoadSceneMode.Additive);
                    CallWhen(() =>  // this pitfall happens if the second scene is included as index 1 on the build settings, so we need (disgustingly) to
                    {               // set the active scene as the one we've actually loaded, so as to keep possible future executions of this script to work well
                        SceneManager.SetActiveScene(SceneManager.GetSceneAt(1));
                        Vignette.instance.LoadBar(0.25f);
                    },  () =>
                    {
                        return asyncOp.isDone;
                    });
                }));
            }));
        }
        else
        {
            AsyncOperation asyncOp = SceneManager.LoadSceneAsync(buildIndex, LoadSceneMode.Additive);
            CallWhen(() =>  // this pitfall happens if the second scene is included as index 1 on the build settings, so we need (disgustingly) to
            {               // set the active scene as the one we've actually loaded, so as to keep possible future executions of this script to work well
                // The check waits for isDone and then one more frame before it makes slot 1
                // active; the active scene is what ReloadAsync reloads.
                SceneManager.SetActiveScene(SceneManager.GetSceneAt(1));
                Vignette.instance.LoadBar(0.25f);
            },  () =>
            {
                return asyncOp.isDone;
            });
        }
    }
    public void ReloadAsync()
    {
        // This only works while the active scene is the level, which LoadAsync makes sure of by
        // activating slot 1.
        LoadAsync(SceneManager.GetActiveScene().buildIndex);
    }

    public void CallAfterFrames(Action action, int frames)
    {
        // If zero or negative frames are asked for, one frame is still waited.
        if (frames < 1) frames = 1;     // caso peça somente 1 frame
        StartCoroutine(CoroutCallAfterFrames(action, frames));
    }
    private IEnumerator CoroutCallAfterFrames(Action action, int frames)
    {
        while (frames > 0)
        {
            frames--;
            // The action runs at the end of the frame, after rendering, and not at the start of
            // the next frame.
            yield return new WaitForEndOfFrame();
        }

        action();
    }

    private IEnumerator CoroutCallOnNextFrame(Action action)
    {
        yield return null;
        action();
    }

    public void CallWhen(Action action, Func<bool> condition)
    {
        StartCoroutine(CoroutCallWhen(action, condition));
    }
    private IEnumerator CoroutCallWhen(Action action, Func<bool> condition)
    {
        // The condition is checked once per frame, and it never times out if it stays false.
        while(condition() == false)
        {
            yield return null;
        }
        // One more frame passes after the condition becomes true, so objects created by the
        // finished load can run Awake and Start first.
        yield return null;
        action();
    }

    public void CallDelayed(Action action, float time)
    {
        StartCoroutine(CoroutCallDelayed(action, time));
    }
    private IEnumerator CoroutCallDelayed(Action action, float delay)
    {
        yield return new WaitForSeconds(delay);
        action();
    }

    /*
    * Chamar essa função sempre que a fase atual for vencida
    */
    public void Won(int score)
    {
        // A win resets the death streak, and each finished level counts toward the window of more
        // than three levels that makes the automatic tutorial ineligible.
        m_DeathsSinceLastTutorial = 0;
        m_LevelsSinceLastTutorial++;    // counts as a level complete

        WonLastLevel = true;

        GetCurrentLevel().Unlocked = true;
        // Only a higher score is kept, so replaying a level never lowers its best score.
        if (GetCurrentLevel().Score < score)
        {
            GetCurrentLevel().Score = score;
        }
    }

    /*
    * Popula o atributo 'unlocked' da próxima Level do atual Island como true, já que a a partida atual e proporcionalmente a Level atual foi vencida; se forem presentes
    * Vai resultar em desbloqueio de fases da próxima Island, caso tenha acabado com a última fase da atual Island
    */
    public void UnlockNextLevel()
    {
        Level nextLevel = GetNextLevel();
        if (nextLevel != null) nextLevel.Unlocked = true;
    }

    public void Lost()
    {
        WonLastLevel = false;
    }

    public void InstantiateDynamicTutorial()    // callable externally to instantiate within game level to generate walkthrough
    {                                           // instantiates only dynamic tutorial per scene
        if (m_TutorialObj == null)
        {
            m_TutorialObj = Instantiate(GlobalPrefabs.Prefabs["Tutorial"]);
            Debug.Log("DynaTut instanciado.");
        }
        else
        {
            Debug.LogWarning("Dynamic tutorial já está na cena!");
        }
    }

    /*
    * Funciona através de dois tipos de invocação para ativar o tutorial dinâmico:
    * por flag na fase, e por DDA (usando deaths-since-last-tutorial como força motriz).
    * Existem condições para ative possa ser ativado, com exceção de quando é invocada explicitamente
    * pelo flag da fase.
    */
    public bool TryTutorialCall(bool fromTutorial)
    {
        // Automatic calls count a death first. The tutorial then needs at least 2 deaths, and it
        // has to be within 3 levels of the last tutorial. For example, deaths=2 and levels=3 is
        // eligible, but levels=4 is not.
        if (fromTutorial == false)  // depende de morrer e de ser no período certo para ativar
        {
            m_DeathsSinceLastTutorial++;  // counts as a death
            if (m_DeathsSinceLastTutorial < 2 || m_LevelsSinceLastTutorial > 3)
            {
                Debug.Log("tutorial call ineligible.");
                return false;   // ineligível
            }
        }

        // The UI camera is bound only once per loaded level, and LoadAsync resets this flag.
        if (m_ActivatedTutorial == false)
        {
            m_ActivatedTutorial = true;

            // first of all, assign camera to UI Canvas
            foreach (Camera camera in Camera.allCameras)
            {
                if (camera.name.Equals("UI Camera"))
                {
                    TutorialObj.GetComponentInChildren<Canvas>().worldCamera = camera;
                    break;
                }
            }
        }

        // diferencie os tutorials dependendo do nível atual
        if (m_CurrentIslandId == CurrentProgression.Islands[0].Id)
        {
            // Levels are numbered from 1, so levels 1 to 5 of the first island get the basic
            // tutorial.
            if (m_CurrentLevelIndex < 6)
            {
                StartCoroutine(TutorialObj.GetComponent<TutorialDynamic>().RunTutorial(true, Grid.instance.IsTutorialStatic, TutorialDynamic.TutorialTypes.Basic));
            }
            else if (GetCurrentLevel().IsTutorial == true)
            {
                StartCoroutine(TutorialObj.GetComponent<TutorialDynamic>().RunTutorial(true, Grid.instance.IsTutorialStatic, TutorialDynamic.TutorialTypes.Special));
            }
            else
            {
                // check if adjacent is a sweeper and player and player hasn't passed by
                bool adjacentNotPassedSweeper = false;

                Sweeper.Types[] eligibleSweepers = { Sweeper.Types.MoveBoard, Sweeper.Types.MoveLine, Sweeper.Types.Swap, Sweeper.Types.Throw };

                // This assumes the player object is a child of its GridCell.
                GridCell playerCell = Grid.instance.GetPlayer().transform.parent.GetComponent<GridCell>();
                GridCell[] surroundingCells = Grid.instance.GetSurroundingCells(playerCell.GridIndex.X, playerCell.GridIndex.Y);
                foreach (GridCell cell in surroundingCells)
                {
                    if (Array.FindIndex<Sweeper.Types>(eligibleSweepers, x => x == cell.Type) > -1 && cell.PlayerPassed == false)
                    {
                        adjacentNotPassedSweeper = true;
                        break;  // to avoid unecessary loops
                    }
                }
                if (adjacentNotPassedSweeper)
                {
                    StartCoroutine(TutorialObj.GetComponent<TutorialDynamic>().RunTutorial(true, Grid.instance.IsTutorialStatic, TutorialDynamic.TutorialTypes.Special));
                }
                else
                {
                    Debug.Log("tutorial call ineligible.");
                    return false;
                }
            }
        }
        else if (m_CurrentIslandId == CurrentProgression.Islands[2].Id && m_CurrentLevelIndex < 5)  // pirâmide de sweepers no mundo 02
        {
            if (GetCurrentLevel().IsTutorial == true)
            {
                StartCoroutine(TutorialObj.GetComponent<TutorialDynamic>().RunTutorial(true, Grid.instance.IsTutorialStatic, TutorialDynamic.TutorialTypes.Radial));
            }
            else
            {
                // check if adjacent is a counting sweeper
                bool adjacentCountSweeper = false;

                GridCell playerCell = Grid.instance.GetPlayer().transform.parent.GetComponent<GridCell>();
                foreach (GridCell cell in Grid.instance.GetSurroundingCells(playerCell.GridIndex.X, playerCell.GridIndex.Y))
                {
                    if (cell.Type == Sweeper.Types.Count)
                    {
                        adjacentCountSweeper = true;
                        break;
                    }
                }
                if (adjacentCountSweeper)
                {
                    StartCoroutine(TutorialObj.GetComponent<TutorialDynamic>().RunTutorial(true, Grid.instance.IsTutorialStatic, TutorialDynamic.TutorialTypes.Radial));
                }
                else
                {
                    Debug.Log("tutorial call ineligible.");
                    return false;
                }
            }
        }
        else
        {
            Debug.Log("tutorial call ineligible.");
            return false;   // ineligível
        }
        
        // clear levels/deaths count since last tutorial
        m_LevelsSinceLastTutorial = 0;
        m_DeathsSinceLastTutorial = 0;
        Debug.Log("tutorial call eligible! :)");

        return true;
    }

    public Level GetCurrentLevel()
    {
        int islandIndex = GetCurrentIslandIndexPair().Index;
        // m_CurrentLevelIndex is 1-based, while the Levels array starts at 0.
        return CurrentProgression.Islands[islandIndex].Levels[m_CurrentLevelIndex - 1];
    }

    public IslandIndexPair GetCurrentIslandIndexPair()
    {
        return GetIslandById(m_CurrentIslandId);
    }

    public IslandIndexPair GetIslandById(string id)
    {
        for (int i = 0; i < CurrentProgression.Islands.Length; i++)
        {
            if (CurrentProgression.Islands[i].Id.Equals(id))
            {
                return new IslandIndexPair(CurrentProgression.Islands[i], i);
            }
        }
        // An index of -1 means the island was not found, and callers that index with it will
        // throw.
        return new IslandIndexPair(null, -1);
    }

    public Island GetIslandByIndex(int index)
    {
        if (index < CurrentProgression.Islands.Length)
        {
            return CurrentProgression.Islands[index];
        }
        return null;
    }

    public void AssignNewButton(ButtonLevel button)
    {
        m_CurrentIslandId = button.IslandObj.GetIslandId();
        m_CurrentLevelIndex = button.Level;
    }

    public bool IsLastLevelOfCurrentIsland()
    {
        Island island = GetCurrentIslandIndexPair().Island;
        // The level index is 1-based, so the last level is the one whose index equals the level
        // count.
        return island.Levels.Length == m_CurrentLevelIndex;
    }

    public Island GetNextIsland()
    {
        int index = GetCurrentIslandIndexPair().Index;
        // There is no island after the last one, so null is returned.
        if(index >= CurrentProgression.Islands.Length - 1) // level NÂO HA próximo
        {
            return null;
        }
        return GetIslandByIndex(index + 1);
    }
    
    public Level GetNextLevel()
    {
        // The level's own Index is converted to a 0-based array position.
        int index = GetCurrentLevel().Index - 1;
        if (index >= GetCurrentIslandIndexPair().Island.Levels.Length - 1) // level NÂO HA próximo
        {
            Island island = GetNextIsland();
            if (island == null) return null;
            else return island.Levels[0];
        }
        else // level HÁ próximo
        {
            return GetCurrentIslandIndexPair().Island.Levels[index + 1];
        }
    }

    public void GoToNextLevel()
    {
        Level nextLevel = GetNextLevel();
        if (nextLevel == null) return;
        m_CurrentLevelIndex = nextLevel.Index;
        // When the level index becomes 1, the next island has been entered, so the island id moves
        // forward too.
        if(m_CurrentLevelIndex == 1)    // é a próxima island...
        {
            Island nextIsland = GetNextIsland();
            if (nextIsland == null) return;
            m_CurrentIslandId = nextIsland.Id;
        }
    }

    public struct IslandIndexPair
    {
        public Island Island;
        public int Index;

        public IslandIndexPair(Island island, int index)
        {
            Island = island;
            Index = index;
        }
    }
}
