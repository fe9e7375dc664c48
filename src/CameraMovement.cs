/*
 * Pans the level-select camera between islands. BeginMoving records the press point. On release,
 * Update treats a short press with a long enough drag as a swipe and picks the island nearest a
 * point one step away, then switches to Returning. LateUpdate then starts one coroutine that eases
 * the camera's parent to that island's anchored position plus Offset, after which the state
 * returns to Still and MovingEnabled is turned off. Selecting a level button also routes the
 * camera to that button's island, and Focus sends it to any given point.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Linq;

public class CameraMovement : MonoBehaviourSingleton<CameraMovement>
{
    #region Enums
    public enum States
    {
        Still, Moving, Returning
    }
    #endregion

    #region Events
    public event Action Evt_NewAnchor;
    #endregion

    #region States
    public States MoveState;
    #endregion

    #region Inspector Variables
    [Space]
    [Header("Camera Smoothness")]
    public Vector3 Offset;
    public float Sensitivity;
    public int ElasticityFactor;
    public float ReturnDuration;
    /// <summary>
    /// Index into Islands of the island the camera settles on; m_NextIslandId holds the pending
    /// choice until the mouse is released.
    /// </summary>
    public int IslandId;
    private int m_NextIslandId;
    
    public float AnchorThreshold;

    public IslandObject[] Islands;

    private Vector3 m_TouchPoint;

    /// <summary>
    /// Handle of the running return coroutine; it is null when none runs, which is what lets Return
    /// start a new one.
    /// </summary>
    private Coroutine returning;

    [SerializeField] private float m_DragDisplacement;

    [Space]
    [Header("Parallax")]
    public Transform Clouds;
    private Transform[] m_Clouds;
    private Vector3[] m_CloudsStartingPosition;
    public float ScaleFactor;

    [Space]
    [Header("Swipe")]
    [SerializeField] private float m_SwipeTime;
    [SerializeField] private float m_SwipeLen;
    [SerializeField] private float m_SwipeDisplacement;
    private float m_Elapsed;
    
    #endregion

    #region Public Variables
    public static bool MovingEnabled;
    #endregion

    #region Mono Functions
    private void Awake()
    {
        // Subscribes to a static event; ButtonLevel sets that event to null when a level launches,
        // which removes this handler.
        ButtonLevel.Evt_SelectedNewButton += SetAnchorFromLevelSet;
    }

    private void Start()
    {
        m_Clouds = Clouds.Cast<Transform>().ToArray();
        m_CloudsStartingPosition = new Vector3[m_Clouds.Length];
        for (int i = 0; i < m_Clouds.Length; i++)
        {
            m_CloudsStartingPosition[i] = m_Clouds[i].position;
        }

        Islands[IslandId].GetComponent<ScreenAnimator>().PlaySound = true;
    }

    private void Update()
    {
        if(MovingEnabled)
        {
            if(Input.GetMouseButton(0))
            {
                m_Elapsed += Time.deltaTime;
            }
            if(Input.GetMouseButtonUp(0))
            {
                // Only presses held for less than m_SwipeTime count as swipes; m_Elapsed grows
                // while the button is down.
                if(m_Elapsed > 0 && m_Elapsed < m_SwipeTime)
                {
                    CheckSwipe();
                }
                m_Elapsed = 0;
                // Commits the pending island and moves the sound flag to it; the swipe sound plays
                // only when the island actually changes.
                if (MoveState != States.Returning)
                {
                    if(IslandId != m_NextIslandId)
                        SoundEffectsPlayer.Instance.Play("sfx-ilha-swipe", false, minPitch: 0.9f);

                    Islands[IslandId].GetComponent<ScreenAnimator>().PlaySound = false;
                    Islands[m_NextIslandId].GetComponent<ScreenAnimator>().PlaySound = true;

                    IslandId = m_NextIslandId;
                    MoveState = States.Returning;
                }
            }
        }
    }

    private void LateUpdate()
    {
        switch(MoveState)
        {
            case States.Still: break;
            case States.Moving: break;
            // Return runs every frame in this state but only starts a coroutine when none is
            // running.
            case States.Returning:
                {
                    Return(GetIslandCoord(IslandId));
                }
                break;
        }
    }
    #endregion

    #region Public Functions
    public void BeginMoving()
    {
        if(returning != null)
        {
            StopCoroutine(returning);
            returning = null;
        }

        m_TouchPoint = Input.mousePosition;
        MoveState = States.Moving;
    }

    /// <summary>
    /// Checa se o jogador fez um movimento de 'swipe' do mouse. Caso afirmativo, ele troca a ilha em
    /// exibição.
    /// </summary>
    private bool CheckSwipe()
    {
        Vector3 swipe = m_TouchPoint - Input.mousePosition;
        
        // sqrMagnitude is in squared pixels, so m_SwipeLen is compared against the square of the
        // drag length: a 200-pixel drag gives 40000. swipe is start minus current, so dragging the
        // mouse left gives positive x and aims right.
        if (swipe.sqrMagnitude > m_SwipeLen)
        {
            if (Mathf.Abs(swipe.y) > Mathf.Abs(swipe.x))
            {
                m_NextIslandId = ClosestIslandIndex(Camera.main.transform.parent.position + Vector3.up * m_SwipeDisplacement * (swipe.y / Mathf.Abs(swipe.y)));
            }
            
            // When |x| equals |y|, neither branch runs, the pending island stays, and true is
            // still returned.
            if (Mathf.Abs(swipe.x) > Mathf.Abs(swipe.y))
            {
                m_NextIslandId = ClosestIslandIndex(Camera.main.transform.parent.position + Vector3.right * m_SwipeDisplacement * (swipe.x / Mathf.Abs(swipe.x)));
            }

            return true;
        }

        return false;
    }

    private int ClosestIslandIndex(Vector3 currentPosition)
    {
        float minDist = float.MaxValue;
        // Ties keep the lower index; an empty Islands array returns 0.
        int minIndex = 0;
        for (int i = 0; i < Islands.Length; i++)
        {
            float distance = Vector3.Distance(GetIslandCoord(i), currentPosition);
            if (distance < minDist)
            {
                minDist = distance;
                minIndex = i;
            }
        }

        return minIndex;
    }
    #endregion

    #region Movement
    private void Return(Vector3 target)
    {
        if(returning == null)
        {
            returning = StartCoroutine(Anim_Return(target));
        }    
    }

    private IEnumerator Anim_Return(Vector3 target)
    {
        // Antes de mais nada, prevê o centro da câmera.
        if(Evt_NewAnchor != null)
        {
            Evt_NewAnchor();
        }

        // Starts from wherever the camera parent is now, so an interrupted return continues from
        // there. With a ReturnDuration of 0 the loop is skipped and the camera does not move.
        Vector3 origin = Camera.main.transform.parent.position;
        Vector3 end = target + Offset;
        float elapsed = 0;
        float duration = ReturnDuration;
        while(elapsed < duration)
        {
            elapsed = Mathf.Min(elapsed + Time.deltaTime, duration);
            float percent = Sweeper.ease_out_expo(elapsed, 0, 1, duration);
            Camera.main.transform.parent.position = Vector3.Lerp(origin, end, percent);
            yield return null;
        }
        MoveState = States.Still;
        returning = null;
        // Dragging stays off until MovingEnabled is set again.
        MovingEnabled = false;
    }
	
    private Vector3 GetIslandCoord(int index)
    {
        // The Vector2 anchored position becomes a Vector3 with z equal to 0.
        return Islands[index].GetComponent<RectTransform>().anchoredPosition;
    }
            
	private void SetAnchorFromLevelSet()
    {
        if(returning != null)
        {
            StopCoroutine(returning);
            returning = null;
        }

        for (int i = 0; i < Islands.Length; i++)
        {
            // Both indices are set so that a later release does not switch back; with no match
            // they stay as they were and the camera returns to the current island.
            if (Islands[i].GetIslandId() == ButtonLevel.GetCurrentButton().IslandObj.GetIslandId())
            {
                m_NextIslandId = IslandId = i;
                break;
            }
        }	
        MoveState = States.Returning;
    }

    /// <summary>
    /// Leaves MoveState and IslandId unchanged, and still adds Offset to target.
    /// </summary>
    public void Focus(Vector3 target)
    {
        if (returning != null)
        {
            StopCoroutine(returning);
            returning = null;
        }
        Return(target);
    }

    #endregion
}
