using System.Collections;

using UnityEngine;

/// <summary>
/// Tutorial scene for reading row and column counts.
/// </summary>
public class TutorialReading : SceneTutorialAbstract
{
	public bool AnimWithCover = false;
	public bool Transition = false;

	public override void Enter()
	{
		Grid.instance.NewGrid();
		Grid.instance.ResetGuides();
		Grid.instance.ToggleAllCovers(false, true);

		// Has a min load time just to be sure
		if (Transition)
		{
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
		else StartCoroutine(TimedEnter());
	}
	
	public override IEnumerator TimedEnter()
	{
		// Chooses whether the covers open before or after the reading animation.
		if (AnimWithCover)
			Grid.instance.ToggleAllCovers(true, true);

		// Player calculates the square grid
		yield return Grid.instance.Anim_Tutorial(false, true);

		// Wait a few seconds to show
		yield return new WaitForSeconds(0.5f);

		if (!AnimWithCover)
			Grid.instance.ToggleAllCovers(true, true);

		// Wait a moment until the covers are opened
		yield return new WaitForSeconds(0.2f);

		// Player setup
		Grid.instance.PreparePlayer();
		Grid.instance.ToggleCellParticlesAndAnimations(true);
	}
}
