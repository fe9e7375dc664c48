using System.Collections;

using UnityEngine;

/// <summary>
/// Tutorial scene that introduces special blocks.
/// </summary>
public class TutorialSpecial : SceneTutorialAbstract
{
	public bool AnimWithCover = false;
	public bool Transition = false;

	public override void Enter()
	{
		Grid.instance.NewGrid();
		Grid.instance.SetShown(false);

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
		Grid.instance.SetShown(true);
		Grid.instance.NewGridAnimation(false, false);

		// Sequence starts
		yield return new WaitForSeconds(0.2f);

		// When AnimWithCover is set the covers are left as they are.
		if (!AnimWithCover)
			Grid.instance.ToggleAllCovers(true, true);

		// Wait a moment until the covers are opened
		yield return new WaitForSeconds(0.2f);

		// Player setup
		Grid.instance.PreparePlayer();
		Grid.instance.ToggleCellParticlesAndAnimations(true);
	}
}
