/*
 * Drives a character's body, claw and broom animators. Outside the title screen, Update cycles the
 * body between states tagged Awake and Sleep on timers. AssignAnimationEvents connects player
 * movement and the grid's special action to body triggers. The claw coroutines move the claw down,
 * up or to a release over m_DownDuration, and GrabChar and ReleaseChar reparent the character onto
 * and off the claw. The grab-up and release sequences invoke Evt_AnimEnded once and then clear it,
 * so subscribers must register again for each sequence.
 */
using System;
using System.Collections;
using UnityEngine;

public class CharacterAnimation : MonoBehaviour
{
    #region Events
    public event Action Evt_AnimEnded;
    #endregion

    #region Inspector Variables
	public bool OnTitle;
	[Space]
    public Animator ClawAnimator;
    public Animator BodyAnimator;
    public Animator BroomAnimator;
    public Transform CharT;
    public Transform ClawBaseT;
    public Transform ClawT;
    public ParticleSystem DustParticle;
    public ParticleSystem GlassParticle;
    [Space]
    [SerializeField] private float m_Distance;
    [SerializeField] private float m_DownDuration;
    #endregion

    #region Private Variables
    [Space]
    private float m_Elapsed;
    [SerializeField] private float m_TotalAwake;
	[SerializeField] private float m_TotalAsleep;
    #endregion

    #region Public Variables
    public float DeadTime;
    #endregion

    #region Mono Functions
    private void Update()
    {
		if(!OnTitle)
        	SleepCycle();
    }
    #endregion

    #region Public Functions
    private void SleepCycle()
    {
        // m_Elapsed counts time in the current Awake or Sleep state; in any other state it resets,
        // so the timer starts over after walking or other actions.
        AnimatorStateInfo animInfo = BodyAnimator.GetCurrentAnimatorStateInfo(0);
        if(animInfo.IsTag("Awake"))
        {
            m_Elapsed += Time.deltaTime;

            if(m_Elapsed > m_TotalAwake)
            {
                m_Elapsed = 0;
                BodyAnimator.SetTrigger("SleepAnim");
            }
        }
		else if(BodyAnimator.GetCurrentAnimatorStateInfo(0).IsTag("Sleep"))
		{
			m_Elapsed += Time.deltaTime;

			if(m_Elapsed > m_TotalAsleep)
			{
				m_Elapsed = 0;
				BodyAnimator.SetTrigger("WakeUpAnim");
			}
		}
        else
        {
            m_Elapsed = 0;
        }
    }

    public void AssignAnimationEvents(Player player, Grid grid)
    {
        player.ClearPlayerIsMoving();
        player.Evt_PlayerMoving += OnMove;
        grid.EvtSpecial_Set(() => { OnPressSpecial(); });
    }

    private void OnMove()
    {
        BodyAnimator.SetTrigger("WalkAnim");
    }

    private void OnPressSpecial()
    {
        // The GridCell this character sits under decides the animation: Throw cells throw, End
        // cells play nothing, and all others play the special animation.
        if(GetComponentInParent<GridCell>().Type == Sweeper.Types.Throw)
        {
            BodyAnimator.SetTrigger("Throw");
        }
        else if(GetComponentInParent<GridCell>().Type != Sweeper.Types.End)
        {
            BodyAnimator.SetTrigger("SpecialAnim");
        }
    }

    public void OnDeath()
    {
        BodyAnimator.SetTrigger("DieAnim");
    }

    public void ClawGrab()
    {
        StartCoroutine(Anim_Grab());
    }
    private IEnumerator Anim_Grab()
    {
        ClawT.gameObject.SetActive(true);
        ClawAnimator.SetTrigger("Grab");

        float elapsed = 0;
        float total = m_DownDuration;
        // Grab moves in world space, while release works in local space.
        Vector3 from = ClawAnimator.transform.position;
        Vector3 to = from + Vector3.down * m_Distance;

        while (elapsed < total)
        {
            elapsed = Mathf.Min(elapsed + Time.deltaTime, total);
            ClawAnimator.transform.position = Vector3.Lerp(from, to, Sweeper.ease_out_expo(elapsed, 0, 1, total));
            yield return null;
        }
    }

    public void GrabGoUp()
    {
        StartCoroutine(Anim_GoUp());
    }
    private IEnumerator Anim_GoUp()
    {
        Vector3 from = ClawAnimator.transform.position;
        // Rises three times the descent distance.
        Vector3 to = from + Vector3.up * m_Distance * 3;

        float elapsed = 0;
        float total = m_DownDuration;
        while (elapsed < total)
        {
            elapsed = Mathf.Min(elapsed + Time.deltaTime, total);
            ClawAnimator.transform.position = Vector3.Lerp(from, to, Sweeper.ease_out_expo(elapsed, 0, 1, total));
            yield return null;
        }

        yield return new WaitForSeconds(0.5f);
        ClawT.gameObject.SetActive(false);
        // Hidden, it goes back to where the grab began, so the next descent starts there.
        ClawAnimator.transform.position = from + Vector3.up * m_Distance;
        if(Evt_AnimEnded != null)
        {
            Evt_AnimEnded();
        }
        Evt_AnimEnded = null;
    }

    public void ClawRelease()
    {
        StartCoroutine(Anim_Release());
    }
    private IEnumerator Anim_Release()
    {
        ClawT.gameObject.SetActive(true);
        ClawAnimator.SetTrigger("Release");

        float elapsed = 0;
        float total = m_DownDuration;
        Vector3 from = ClawAnimator.transform.localPosition;
        Vector3 to = from + Vector3.down * m_Distance;
        while (elapsed < total)
        {
            elapsed = Mathf.Min(elapsed + Time.deltaTime, total);
            ClawAnimator.transform.localPosition = Vector3.Lerp(from, to, Sweeper.ease_out_expo(elapsed, 0, 1, total));
            yield return null;
        }

        // Waits 1.1 times the claw's current clip length before hiding the claw.
        yield return new WaitForSeconds(ClawAnimator.GetCurrentAnimatorStateInfo(0).length * 1.1f);
        ClawAnimator.transform.localPosition = from;
        ClawT.gameObject.SetActive(false);
        if(Evt_AnimEnded != null)
        {
            Evt_AnimEnded();
        }
        // Cleared after firing, so later releases do not run earlier subscribers again.
        Evt_AnimEnded = null;
        BroomAnimator.SetTrigger("BroomIdle");
    }

    public void GrabChar()
    {
        // Reparenting makes the character follow the claw's motion.
        CharT.SetParent(ClawBaseT);
        BodyAnimator.SetTrigger("GetStuck");
    }
    public void ReleaseChar()
    {
        CharT.SetParent(ClawT.parent);
        BodyAnimator.SetTrigger("ReleaseStuck");
        // SetParent keeps the world transform by default, so local scale is reset to one after the
        // character leaves the claw.
        CharT.localScale = Vector3.one;
    }

    public void ResetAnimation()
    {
        BodyAnimator.SetTrigger("Reset");
        m_Elapsed = 0;
    }

    public void SetPositionToClaw()
    {
        ClawT.gameObject.SetActive(true);
        GrabChar();
        // Offset within the claw base: 2.45 down and 1 forward.
        CharT.localPosition = Vector3.down * 2.45f + Vector3.forward;
    }

    public void EndGameEffect()
    {
        BodyAnimator.SetTrigger("Win");
    }
    #endregion


}
