/*
 * Shows the end-of-level panel for a win or a failure. It sets the caption and the active button
 * group, shrinks those buttons and the share button to zero, and slides the panel to the origin.
 * When the slide ends, the buttons spring in one after another. On a win, the remaining stars also
 * fly from the level bar into the panel's empty slots. Half a second in, the character animator
 * gets a trigger chosen from the outcome and the lives left.
 */
using UnityEngine;
using System.Collections;

public class EndLevelMenu : MonoBehaviourSingleton<EndLevelMenu> {
	public enum EndLevelTypes {
		Next,
		Retry
	}

	public Animator Ari;
	public RectTransform BtShare;

	public GameObject NextBtsGroup;
	public GameObject RetryBtsGroup;

	public UnityEngine.UI.Text Txt;
	public RectTransform[] VoidStars;
	public GameObject UIStarPrefab;

	public Vector2 StarNativeSize;

	public void Show(EndLevelTypes type) {
		BtShare.localScale = Vector3.zero;

		UnityEngine.UI.Button[] bts = null;
		bool win = type == EndLevelTypes.Next;

		switch(type) {
			case EndLevelTypes.Next:
				Txt.text = "CLEARED!";
				NextBtsGroup.SetActive(true);
				RetryBtsGroup.SetActive(false);
				bts = NextBtsGroup.GetComponentsInChildren<UnityEngine.UI.Button>();
				break;

			case EndLevelTypes.Retry:
				Txt.text = "FAILED!";
				NextBtsGroup.SetActive(false);
				RetryBtsGroup.SetActive(true);
				bts = RetryBtsGroup.GetComponentsInChildren<UnityEngine.UI.Button>();
				break;
		}

		// Buttons start at zero scale so AnimButtons can grow them in.
		foreach(UnityEngine.UI.Button b in bts)
			b.GetComponent<RectTransform>().localScale = Vector3.zero;

		LeanTween.move(gameObject, Vector3.zero, 0.75F).setEaseOutBack().setOnComplete(() => {
			StartCoroutine(AnimButtons(bts, win));

			if(win) {
				StartCoroutine(AnimStars());
			}
		});

		LeanTween.delayedCall(gameObject, 0.5F, () => {
			switch(type) {
				case EndLevelTypes.Next:
					// Three lives means no star was lost, which gives "Excellent"; any other win
					// gives "Good".
					if(Grid.instance.GetLives() == 3)
						Ari.SetTrigger("Excellent");
					else
						Ari.SetTrigger("Good");
					break;
				case EndLevelTypes.Retry:
					Ari.SetTrigger("Failed");
					break;
			}
		});
	}

	private IEnumerator AnimButtons(UnityEngine.UI.Button[] bts, bool showShare) {
		for(int i = 0; i < bts.Length; i++) {
			LeanTween.scale(bts[i].GetComponent<RectTransform>(), Vector3.one, 0.4F).setEaseSpring();

			// There is a 0.1 s wait between buttons but none after the last; on a win the share
			// button follows 0.1 s later.
			if(i+1 < bts.Length) {
				yield return new WaitForSeconds(0.1F);
			}
		}

		if(showShare) {
			yield return new WaitForSeconds(0.1F);
			LeanTween.scale(BtShare, Vector3.one, 0.4F).setEaseSpring();
		}
	}

	private IEnumerator AnimStars() {
		int lives = Grid.instance.GetLives();

		// One star per remaining life: with 2 lives, level-bar stars 0 and 1 are copied and
		// hidden, since LevelStars already faded out star 2.
		for(int i = 0; i < lives; i++) {
			RectTransform star = Instantiate(UIStarPrefab, transform).GetComponent<RectTransform>();

			star.position = LevelStars.Instance.Stars[i].position;
			LevelStars.Instance.Stars[i].gameObject.SetActive(false);
			star.GetChild(0).gameObject.SetActive(true);
			StartCoroutine(SlerpStar(star.gameObject, VoidStars[i].transform.position, 0.85F));
			LeanTween.size(star, StarNativeSize, 0.85F).setEaseOutBack();

			yield return new WaitForSeconds(0.15F);
		}

		UpperBar.Instance.HideStars();
	}

	private IEnumerator SlerpStar(GameObject star, Vector3 target, float duration) {
		Vector3 starPos = star.transform.position;
		float elapsed = 0;
		// The arc's center is set 2 units left or right of the midpoint at random, so stars curve
		// to either side.
		Vector3 centerOffset = Random.Range(0, 2) != 0 ? Vector3.left * 2 : Vector3.right * 2;
		while(elapsed <= duration) {
			Vector3 center = (starPos + target) * 0.5F + centerOffset;
			Vector3 riseRelCenter = starPos - center;
			Vector3 setRelCenter = target - center;
			// Slerping the offsets from the center and then adding the center back moves the star
			// along a curve instead of a straight line.
			star.transform.position = Vector3.Slerp(riseRelCenter, setRelCenter, elapsed/duration);
			star.transform.position += center;

			// elapsed is clamped to duration, so the loop draws one final frame exactly at t = 1
			// and then exits.
			if(elapsed == duration) break;

			elapsed = Mathf.Min(elapsed + Time.deltaTime, duration);
			yield return null;
		}


		// StopEmitting lets particles already alive finish instead of clearing them.
		star.GetComponentInChildren<ParticleSystem>().Stop(true, ParticleSystemStopBehavior.StopEmitting);
	}
}
