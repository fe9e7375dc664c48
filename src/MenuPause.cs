/*
 * Toggles a pause overlay. Pausing fades a black background to BgAlpha and slides the content to
 * the origin after WaitTime. Unpausing clears the background and slides the content 1200 units
 * down. The static State is also read by Player to ignore board presses while paused.
 */
using UnityEngine;

public class MenuPause : MonoBehaviourSingleton<MenuPause> {
	public enum States {
		Paused,
		Unpaused
	}

	public static States State;

	public RectTransform BlackBg;
	public RectTransform Content;

	[Tooltip("Wait time between background fading and contents appearing.")]
	public float WaitTime;
	public float FadeDuration;
	[Range(0,1)]
	public float BgAlpha;
	public float SlideDuration;

	public void Start() {
		State = States.Unpaused;
	}

	public void Toggle() {
		if(State == States.Paused)
			Unpause();
		else
			Pause();
	}

	private void Unpause() {
		State = States.Unpaused;

		// Cancelling first keeps a running tween from fighting the new one when the menu is
		// toggled quickly.
		LeanTween.cancel(BlackBg);
		LeanTween.color(BlackBg, Color.clear, FadeDuration)
			.setEaseOutCirc();
		
		LeanTween.cancel(Content);
		LeanTween.move(Content, Vector3.down * 1200, SlideDuration)
			.setEaseInBack();
	}

	private void Pause() {
		State = States.Paused;

		LeanTween.cancel(BlackBg);
		LeanTween.color(BlackBg, Color.black * BgAlpha, FadeDuration)
			.setEaseOutCirc();

		// The content slides in only after WaitTime, letting the background darken first, and not
		// at all when unpaused meanwhile; unpausing hides both at once.
		GameManager.instance.CallDelayed(() => {
			if(State != States.Paused) return;
			LeanTween.cancel(Content);
			LeanTween.move(Content, Vector3.zero, SlideDuration)
				.setEaseOutBack();
		}, WaitTime);
	}
}
