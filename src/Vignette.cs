/*
 * Persistent loading screen. Awake keeps one root alive across scene loads and destroys the
 * others. Unless SkipCall is set, Start shows the vignette and loads scene 1 half a second after
 * the animation's callback. Activate hands its callback to VignetteAnimation, then either resets
 * the bar and replays the loading animations or fills the bar and resumes the animators.
 */
using System.Collections;

using UnityEngine;
using UnityEngine.UI;

public class Vignette : MonoBehaviour
{
	public bool Active { get; private set; }
	
	public static Vignette instance = null;

	public Transform Panel = null;
	public Animator PanelAnimator = null;

	public Transform BowlMid = null;
	public Transform BowlLeft = null;
	public Transform BowlRight = null;

	public Image LoadingBar = null;

	public bool SkipCall = false;
	public bool SkipMusic = false;

	private Coroutine LoadRoutine = null;

	private void Awake()
	{
		// A copy that finds another instance already present destroys its whole root.
		if (FindObjectsOfType(GetType()).Length > 1)
			Destroy(transform.root.gameObject);
		else DontDestroyOnLoad(transform.root);
	}

	private void Start() {

		// instance is set in Start, so it is null during other objects' Awake.
		instance = this;

		Screen.sleepTimeout = SleepTimeout.NeverSleep;

		// With SkipCall the vignette starts out counted as active without playing the show
		// animation.
		Active = SkipCall;

		if (!SkipCall)
		{
			Activate(true, () =>
			{
				GameManager.instance.CallDelayed(() =>
				{
					GameManager.instance.LoadAsync(1);

				}, 0.5f);

			});
		}

		if (!SkipMusic)
			MusicPlayer.Instance.PlayMusic("BGM-gameplay");
	}

	public void Activate(bool show, System.Action action)
	{
		Panel.GetComponent<VignetteAnimation>().SetEvent(action);
		if (show)
		{
			LoadingBar.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 0);

			transform.localPosition = new Vector3(0, 65, 150);
			PanelAnimator.Play("LoadingAnimation", 0, 0);
			BowlMid.GetComponentInChildren<Animator>().Play("BrainAnimation", 0, 0);
			BowlLeft.GetComponentInChildren<Animator>().Play("BrainAnimation02", 0, 0);
			BowlRight.GetComponentInChildren<Animator>().Play("BrainAnimation03", 0, 0);
			Active = true;
		}
		else
		{
			LoadBar(1.0f);

			BowlMid.GetComponentInChildren<Animator>().speed = 1;
			BowlLeft.GetComponentInChildren<Animator>().speed = 1;
			BowlRight.GetComponentInChildren<Animator>().speed = 1;

			if (SkipCall)
				PanelAnimator.Play("LoadingAnimation", 0, 0.6f);
			else PanelAnimator.speed = 1;

			Active = false;
		}

	}

	public void LoadBar(float percent)
	{
		if (LoadRoutine != null)
			StopCoroutine(LoadRoutine);
		// The target width is 1000 × percent, so 1.0 gives 1000. A running fill is stopped first,
		// so a new fill starts from whatever width was reached.
		LoadRoutine = StartCoroutine(CoroutLoad(1000 * percent));
	}

	IEnumerator CoroutLoad(float targetSize)
	{
		float elapsed = 0, duration = 0.2f;
		float current = LoadingBar.rectTransform.rect.width, sizeDelta = targetSize - current;

		while (elapsed < duration)
		{
			elapsed = Mathf.Min(elapsed + Time.deltaTime, duration);
			// Interpolates linearly from the starting width to the target over 0.2 s, and ends
			// exactly at the target because elapsed is clamped to duration.
			LoadingBar.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, current + sizeDelta * (elapsed / duration));
			yield return null;
		}
	}
}
