/*
 * Sets up the radial tutorial level. Enter builds the grid and, unless SkipAnimation is set,
 * resets guides, hides covers and the grid, and clears every count block. TimedEnter then starts
 * once the vignette closes, or right away if the vignette is not active. It either plays the
 * instant grid animation or reveals the grid, runs the radial animation, opens the covers and
 * prepares the player.
 */
using System.Collections;

using UnityEngine;

public class TutorialRadial : SceneTutorialAbstract
{
	public bool SkipAnimation = false;
	public bool HideTiles = false;

	public override void Enter()
	{
		Grid.instance.NewGrid();

		if (!SkipAnimation)
		{
			Grid.instance.ResetGuides();
			Grid.instance.ToggleAllCovers(false, true);
			Grid.instance.SetShown(false);
			ResetRadials();
		}


		if (Vignette.instance.Active)
			GameManager.instance.CallDelayed(() =>
			{
				Vignette.instance.transform.localPosition += Vector3.up * 200.0f;
				UpperBar.Instance.EnterLevel();

				Vignette.instance.Activate(false, () => { StartCoroutine(TimedEnter()); });
			}, MinLoadTime);
		else
			StartCoroutine(TimedEnter());
	}

	public override IEnumerator TimedEnter()
	{
		// Run inmediate event if skipped
		if (SkipAnimation)
			Grid.instance.NewGridAnimation(true, true);
		else
		{
			Grid.instance.SetShown(true);

			// With HideTiles the covers are toggled before the radial animation, and the later
			// toggle is skipped.
			if (HideTiles)
				Grid.instance.ToggleAllCovers(true, false);

			// Player calculates the radial through a list of special blocks
			yield return Grid.instance.Anim_Radial(false, true);

			// Wait a few seconds to show
			yield return new WaitForSeconds(0.5f);

			if (!HideTiles)
			{
				Grid.instance.ToggleAllCovers(true, true);
				yield return new WaitForSeconds(0.2f);
			}

			// Player setup
			Grid.instance.PreparePlayer();
			Grid.instance.ToggleCellParticlesAndAnimations(true);
		}
	}

	private void ResetRadials()
	{
		int w = Grid.instance.Width, h = Grid.instance.Height;
		// Goes over every cell by Width × Height and clears only the BlockCount of Count cells.
		for (int x = 0; x < w; x++)
			for (int y = 0; y < h; y++)
				if (Grid.instance.GetCell(x, y).Type == Sweeper.Types.Count)
					Grid.instance.GetCell(x, y).GetComponentInChildren<BlockCount>().ClearBlock();
	}
}
