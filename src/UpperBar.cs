/*
 * Slides the pause and retry buttons and the stars panel in and out with LeanTween. Each call
 * first cancels the tweens on the same rects, so a show can interrupt a hide. EnterLevel shows the
 * buttons, then the stars 0.2 s later.
 */
using UnityEngine;

public class UpperBar : MonoBehaviourSingleton<UpperBar>
{
	// Main variables
	public RectTransform Pause = null;
	public RectTransform Retry = null;
	public RectTransform Stars = null;

	// Actions
	public void HideButtons() {
		LeanTween.cancel(Pause);
		LeanTween.cancel(Retry);
		// Hide targets move the buttons 123 sideways with no vertical part, while show targets
		// also move them 92 down.
		LeanTween.move(Pause, Vector3.left * 123, 0.25f);
		LeanTween.move(Retry, Vector3.right * 123, 0.25f);
	}

	public void ShowButtons() {
		LeanTween.cancel(Pause);
		LeanTween.cancel(Retry);
		LeanTween.move(Pause, Vector3.right * 123 + Vector3.down * 92, 0.25f).setEaseOutBack();
		LeanTween.move(Retry, Vector3.left * 123 + Vector3.down * 92, 0.25f).setEaseOutBack();
	}

	public void HideStars() {
		LeanTween.cancel(Stars);
		LeanTween.move(Stars, Vector3.up * 92, 0.35f).setEaseInBack();
	}

	public void ShowStars() {
		LeanTween.cancel(Stars);
		LeanTween.move(Stars, Vector3.down * 92, 0.5f).setEaseOutBack();
	}

	public void EnterLevel() {
		ShowButtons();
		GameManager.instance.CallDelayed(ShowStars, 0.2f);
	}
}
