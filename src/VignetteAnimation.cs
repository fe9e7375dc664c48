/*
 * Gives an Animator-driven animation hooks to freeze playback, fire a one-shot callback and play
 * sound effects by id.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class VignetteAnimation : MonoBehaviour
{
	public Animator MyAnimator;

	private event Action Evt;

	public void StopAnimation()
	{
		MyAnimator.speed = 0f;
	}

	public void SetEvent(Action action)
	{
		Evt = action;
	}

	public void CallEvent()
	{
		if (Evt != null)
		{
			Evt();
			// Cleared after running so each callback set fires at most once.
			Evt = null;
		}
	}

	public void PlaySfx(string sfxId)
	{
		SoundEffectsPlayer.Instance.Play(sfxId, false, false, 0.9f, 1.1f);
	}
}
