/*
 * Turns mouse input on the game board into moves or flag toggles on the grid cell under the
 * cursor. A press records the target cell, and while the cursor stays over that cell, the cell
 * gets "down" feedback. Holding for ClickTime calls Held once, which toggles a flag when flagging
 * is enabled. A release sooner than ClickTime over the same cell calls Clicked. Clicked either
 * removes a flag or, for an adjacent cell when walking is allowed, issues a move command, plays
 * sounds and raises Evt_PlayerMoving.
 */
using UnityEngine;

public class Player : MonoBehaviour {
	public bool OnTitle;

	[Header("Mouse Values")]
	public float ClickTime;

	private bool m_CanWalk = true;

	public event System.Action Evt_PlayerMoving;

	private bool m_MouseDown;
	private float m_MouseTime;

	private GridCell m_TargetCell;

	private bool m_HoldFeedbackIsActive;
	private bool m_TriggeredHeld;

	private Animator m_BodyAnim;

	public LTDescr broomTween;

	private void Start()
	{
		m_BodyAnim = GetComponent<CharacterAnimation>().BodyAnimator;
	}

	private void Update()
	{
		if(!OnTitle)
		{
			// Presses are ignored while paused, but releases are still handled below so held state
			// is always cleared.
			if(Input.GetKeyDown(KeyCode.Mouse0) && MenuPause.State == MenuPause.States.Unpaused) {
				m_MouseTime = 0;
				m_MouseDown = true;
				m_HoldFeedbackIsActive = false;
				GetTargetCell();
			}

			if(m_MouseDown) {
				if(IsClickingOnSameCell()) {
					if(!m_HoldFeedbackIsActive) {
						m_HoldFeedbackIsActive = true;
						m_TargetCell.Feedback("down");
					}
					// m_TriggeredHeld makes Held fire once per press; it is reset on release.
					if(m_MouseTime >= ClickTime && !m_TriggeredHeld) {
						m_TriggeredHeld = true;
						Held();
					}
				}
				else {
					if(m_TargetCell && m_HoldFeedbackIsActive) {
						m_HoldFeedbackIsActive = false;
						m_TargetCell.Feedback("up");
					}
				}

				m_MouseTime += Time.deltaTime;
			}

			if(Input.GetKeyUp(KeyCode.Mouse0)) {
				m_MouseDown = false;
				m_TriggeredHeld = false;

				// With ClickTime 0.3, a 0.2 s press released on the same cell is a click; a 0.5 s
				// press already ran Held, so its release only clears feedback.
				if(m_MouseTime < ClickTime) {
					if(IsClickingOnSameCell()) {
						m_TargetCell.Feedback("up");
						Clicked();
					}
				}
				else {
					if(m_TargetCell && m_HoldFeedbackIsActive) {
						m_HoldFeedbackIsActive = false;
						m_TargetCell.Feedback("up");
					}
				}

				m_TargetCell = null;
			}
		}
	}

	private void UpdateAnimTime() {
		if(m_BodyAnim.GetCurrentAnimatorStateInfo(0).IsName("Walk") || m_BodyAnim.GetCurrentAnimatorStateInfo(0).IsName("Throw")) {
			print("Speed: " + m_BodyAnim.GetCurrentAnimatorStateInfo(0).length / Grid.instance.m_ShiftAnimDuration);
			// Scales playback so one walk or throw clip fits the grid's shift duration: a 1 s clip
			// with a 0.5 s shift plays at speed 2.
			m_BodyAnim.speed = m_BodyAnim.GetCurrentAnimatorStateInfo(0).length / Grid.instance.m_ShiftAnimDuration;
		}
		else
			m_BodyAnim.speed = 1;
	}

	public void Clicked() {
		GridCell gridCell = m_TargetCell;
		gridCell.MouseDown();

		// Clicking a flagged cell only removes the flag and never moves the player.
		if(gridCell.IsFlagged)
		{
			gridCell.ToggleFlag();
			return;
		}

		if(m_CanWalk && Grid.instance.GetAdjacentCubes().Contains(gridCell))
		{
			if(gridCell.Type == Sweeper.Types.Blue)
			{
				SoundEffectsPlayer.Instance.PlaySpecificPitch("sfx-tile-azul", BlueCube.bluePitch, false);
				
				// Each blue tile stepped on raises the pitch of the next blue sound by 0.05.
				BlueCube.bluePitch += 0.05F;
			}

			Grid.instance.ClearAdjacentList();
			if(gridCell.Type != Sweeper.Types.End)
			{
				// Any pending broom-idle call is cancelled, so only the latest move schedules one;
				// after 1.4575 s it fires only if the body is idle.
				if(broomTween != null && LeanTween.isTweening(broomTween.uniqueId))
					LeanTween.cancel(broomTween.uniqueId);
				broomTween = LeanTween.delayedCall(1.4575F, () => {
					if(m_BodyAnim.GetCurrentAnimatorStateInfo(0).IsName("Idle")) {
						Grid.PlayerObject.GetComponent<CharacterAnimation>().BroomAnimator.SetTrigger("BroomIdle");
					}
				});
			}

			// The move target is the cell's position shifted one unit along negative z.
			MovePlayerCmd command = new MovePlayerCmd(gameObject.transform.position, gridCell.transform.position - Vector3.forward);
			command.animationEndedEvent += () => {
				// PlayerOnNewBlock runs when the move animation ends, not when the command starts.
				Grid.instance.PlayerOnNewBlock();
			};
			CmdManager.ExecCommand(command);

			if(Evt_PlayerMoving != null) {
				Evt_PlayerMoving();
			}

			SoundEffectsPlayer.Instance.Play("sfx-ari-varrendo", false,
				false, 0.9F, 1.1F);
		}
	}

	public void Held() {
		if(m_TargetCell.IsSpecial())
			return;

		if(GameManager.instance.CurrentProgression.EnableFlag || GameManager.instance.FlagTutorial)
			m_TargetCell.ToggleFlag();
	}

	private void GetTargetCell() {
		Ray rc = Camera.main.ScreenPointToRay(Input.mousePosition);
		// RaycastAll returns hits in no guaranteed order, so the first GridCell in the array is
		// taken, not necessarily the nearest; with no cell hit, m_TargetCell keeps its value.
		RaycastHit[] hits = Physics.RaycastAll(rc, 100F);
		if(hits != null) {
			GridCell gc = null;

			foreach(RaycastHit rh in hits) {
				gc = rh.transform.GetComponent<GridCell>();
				if(gc) {
					m_TargetCell = gc;
					break;
				}
			}
		}
	}

	private bool IsClickingOnSameCell() {
		Ray rc = Camera.main.ScreenPointToRay(Input.mousePosition);
		RaycastHit[] hits = Physics.RaycastAll(rc, 100F);
		if(hits != null) {
			GridCell gc = null;

			foreach(RaycastHit rh in hits) {
				gc = rh.transform.GetComponent<GridCell>();
				if(gc) {
					// Only the first GridCell found is compared; no cell under the cursor counts
					// as not the same cell.
					return m_TargetCell == gc;
				}
			}
		}

		return false;
	}

	public void ClearPlayerIsMoving() {
		// Removes every subscriber at once.
		Evt_PlayerMoving = null;
	}

	public void ToggleWalk(bool active) {
		m_CanWalk = active;
	}

	public void SetSpriteLayer(int layer) {
		SpriteRenderer[] srs = GetComponentsInChildren<SpriteRenderer>();

		foreach(SpriteRenderer sr in srs)
			sr.sortingOrder = layer;
	}
}
