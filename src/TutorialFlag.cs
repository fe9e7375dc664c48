using System.Collections;

using UnityEngine;

/// <summary>
/// Tutorial scene that opens the flag hint panel once the grid has animated in.
/// </summary>
public class TutorialFlag : SceneTutorialAbstract
{
	public SpriteRenderer Finger = null;
	public SpriteRenderer Splash = null;

	Coroutine m_CoroutSplash = null;

	public override void Enter()
	{
		Grid.instance.NewGrid();
		Grid.instance.SetShown(false);

		// Has a min load time just to be sure
		GameManager.instance.CallDelayed(() =>
		{
			Vignette.instance.Activate(false, () =>
			{
				// Shifts the vignette 200 units up after it closes, out of view.
				Vignette.instance.transform.localPosition += Vector3.up * 200.0f;
				UpperBar.Instance.EnterLevel();
				StartCoroutine(TimedEnter());
			});
		}, MinLoadTime);

		// Set right away, before the delayed transition runs.
		GameManager.instance.FlagTutorial = true;

	}

	public override IEnumerator TimedEnter()
	{
		Grid.instance.NewGridAnimation();

		// Sequence starts
		yield return new WaitForSeconds(0.2f);

		// Player setup
		Grid.instance.PreparePlayer();
		// The player is frozen until the flag tutorial lets it walk again.
		Grid.instance.ToggleCellParticlesAndAnimations(true);

		// Player canWalk = false
		Grid.instance.GetPlayer().ToggleWalk(false);

		// Let animation totally play
		yield return new WaitForSeconds(0.5f);

		// Start tutorial dialogue
		yield return GameManager.instance.TutorialObj
			.GetComponent<TutorialDynamic>().RunTutorial(false, false, TutorialDynamic.TutorialTypes.Flag);
	}
}
