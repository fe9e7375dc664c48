/*
 * Guides the first move with a finger sprite and a splash. Enter places both sprites and hooks
 * one-time mouse-down events. Taps on cells (1, 0) and (2, 0) each shift the finger one column
 * right, and a tap on (3, 0) hides it. After the grid animation, TimedEnter opens the covers and
 * starts FingerEffect. FingerEffect raises the finger, then pulses its scale in an endless loop,
 * starting SplashEffect at each low point of the pulse. HideFinger stops all coroutines on this
 * component, which ends the pulse and splash, then fades the finger out.
 */
using System.Collections;

using UnityEngine;

public class TutorialWalk : SceneTutorialAbstract
{
	public SpriteRenderer Finger = null;
	public SpriteRenderer Splash = null;
	public Vector3 FingerPos;
	public Vector3 SplashPos;
	public float FingerSpeed = 4.0f;
	public float FingerDelta = 5.0f;
	public float FingerPause = 0.2f;
	public float SplashSpeed = 0.25f;

	Coroutine m_CoroutSplash = null;

	public override void Enter()
	{
		Finger.transform.localPosition = FingerPos;
		Splash.transform.localPosition = SplashPos;
		Finger.gameObject.SetActive(false);

		Grid.instance.NewGrid();
		Grid.instance.GetCell(1, 0).OneTimeEvt_MouseDown += MoveFinger;
		Grid.instance.GetCell(2, 0).OneTimeEvt_MouseDown += MoveFinger;
		Grid.instance.GetCell(3, 0).OneTimeEvt_MouseDown += HideFinger;

		Grid.instance.SetShown(false);

		// Has a min load time just to be sure
		GameManager.instance.CallDelayed(() =>
		{
			Vignette.instance.Activate(false, () =>
			{
				Vignette.instance.transform.localPosition += Vector3.up * 200.0f;
				UpperBar.Instance.EnterLevel();
				StartCoroutine(TimedEnter());
			});
		}, MinLoadTime);
	}

	public override IEnumerator TimedEnter()
	{
		Grid.instance.SetShown(true);
		yield return Grid.instance.Anim_Tutorial();

		// Wait a moment until the covers are opened
		Grid.instance.ToggleAllCovers(true, true);
		yield return new WaitForSeconds(0.2f);

		// Start player instruction effect
		StartCoroutine(FingerEffect());
		yield return new WaitForSeconds(0.2f);

		// Player setup
		Grid.instance.PreparePlayer();
		Grid.instance.ToggleCellParticlesAndAnimations(true);
	}

	void MoveFinger()
	{
		LeanTween.moveLocal(Finger.gameObject,
			Finger.transform.localPosition + Vector3.right * Grid.instance.SpacingX,
			0.2f).setEaseOutBack();

		// The splash jumps straight to the next column while the finger tweens there.
		Splash.transform.localPosition += Vector3.right * Grid.instance.SpacingX;
	}

	void HideFinger()
	{
		// Stops every coroutine on this component, including the endless FingerEffect loop and any
		// running SplashEffect.
		StopAllCoroutines();

		LeanTween.moveLocal(Finger.gameObject, Finger.transform.localPosition + Vector3.down * 10,
			0.5f).setEaseOutQuad();

		LeanTween.color(Finger.gameObject, new Color(1, 1, 1, 0), 0.5f).setEaseOutCubic()
			.setOnComplete(() => { Finger.enabled = false; Splash.enabled = false; });
	}

	IEnumerator FingerEffect()
	{
		yield return new WaitForSeconds(0.5f);

		Finger.gameObject.SetActive(true);
		Finger.enabled = true;

		// The finger drops 20 units and then eases back up over one second. LerpUnclamped lets the
		// back-ease overshoot past the target before settling.
		Finger.transform.Translate(Vector3.down * 20.0f);
		Splash.enabled = true;

		float elapsedTime = 0, totalTime = 1.0f;
		Vector3 from = Finger.transform.position, to = from + Vector3.up * 20.0f;
		while (elapsedTime < totalTime)
		{
			// One-axis easing
			elapsedTime = Mathf.Min(elapsedTime + Time.deltaTime, totalTime);
			float percent = Sweeper.ease_out_back(elapsedTime, 0.0f, 1.0f, totalTime, 1.70158f);
			Finger.transform.position = Vector3.LerpUnclamped(from, to, percent);
			yield return null;
		}

		Finger.transform.position = to;

		// Sinus function
		while (true)
		{
			yield return null;
			float sinHeight = Mathf.Sin(Time.time * FingerSpeed);
			// The scale swings around 1 by FingerDelta × fixedDeltaTime. With the defaults, 5 ×
			// 0.02 gives 0.9 to 1.1.
			Finger.transform.localScale = Vector3.one * (sinHeight * Time.fixedDeltaTime * FingerDelta + 1.0f);

			// Fires near the bottom of the sine. With FingerSpeed 4, the window is about 0.02 s
			// wide, and the FingerPause wait moves time past it so each cycle starts one splash.
			if (sinHeight < -0.999f)
			{
				if (m_CoroutSplash != null)
					StopCoroutine(m_CoroutSplash);
				// Restarting replaces any splash still fading, so only one runs at a time.
				m_CoroutSplash = StartCoroutine(SplashEffect());
				yield return new WaitForSeconds(FingerPause);
			}
		}
	}

	IEnumerator SplashEffect()
	{
		Splash.color = Color.white;

		float elapsedTime = 0, totalTime = 0.4f;
		while (elapsedTime < totalTime)
		{
			// Growth per frame is sqrt(deltaTime) × SplashSpeed. At 60 fps that is about 0.129 ×
			// 0.25 ≈ 0.032, so the splash reaches full size in about 13 frames.
			elapsedTime = Mathf.Min(elapsedTime + Mathf.Sqrt(Time.deltaTime) * SplashSpeed, totalTime);
			Splash.transform.localScale = Vector3.one * (elapsedTime / totalTime);
			yield return null;
		}
		Splash.transform.localScale = Vector3.one;

		elapsedTime = 0; totalTime = 0.4f;
		while (elapsedTime < totalTime)
		{
			elapsedTime = Mathf.Min(elapsedTime + Time.deltaTime, totalTime);
			Splash.color = Color.Lerp(Color.white, new Color(1, 1, 1, 0), elapsedTime / totalTime);
			yield return null;
		}

		Splash.color = Color.clear;
	}
}
