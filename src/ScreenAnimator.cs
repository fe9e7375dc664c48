/*
 * Animates a UI screen in rounds while Active is true. Each round optionally plays a sound and
 * flickers between the first two StaticSprites for a random time between MinTime and MaxTime. It
 * then shows the AllSprites entry for the current Elements value and holds it for MaxTime seconds.
 * After each round it moves to the next element with a ChanceOfSwapping percent chance.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

// Just need to use this for the title screen
public class ScreenAnimator : MonoBehaviour
{
    public Image ScreenImage;
    /// <summary>
    /// Each value is cast to int and used as an index into AllSprites, so AllSprites follows the
    /// enum order.
    /// </summary>
    public Sweeper.Types[] Elements;
    /// <summary>
    /// Frames per static sprite. A value of 3 gives indices 0,0,0,1,1,1,0 and so on.
    /// </summary>
    public int FrameDuration = 1;

    public bool Active;

    [Header("Static Attr.")]
    public Sprite[] AllSprites;
    public Sprite[] StaticSprites;
    public float MinTime;
    public float MaxTime;
    /// <summary>
    /// Compared with Range(0, 100), which returns 0 to 99, so 0 never swaps and 99 swaps 99 times
    /// in 100.
    /// </summary>
    [Range(0, 99)] public int ChanceOfSwapping;
		public bool PlaySound;

    private void Start()
    {
        Activate();
    }

    public void Activate()
    {
        Active = true;
        StartCoroutine(Animate());
    }

    private IEnumerator Animate()
    {
        int elementIndex = 0;

        while (Active)
        {
            // Static thing
            int staticIndex = 0;
            int frame_count  = 0;

            float elapsed = 0f;
            float duration = UnityEngine.Random.Range(MinTime, MaxTime);

            // Play sound
			  if(PlaySound)
			  {
					SoundEffectsPlayer.Instance.Play("sfx-chiado-tv", false, true, 0.9f, 1.1f);
			  }


            while (elapsed < duration)
            {
                elapsed = Mathf.Min(duration, elapsed + Time.deltaTime);
                staticIndex = (frame_count / FrameDuration) % 2;
                
                ScreenImage.sprite = StaticSprites[staticIndex];
                
                // Starts static first, so the sound is well synced.
                frame_count++;
                yield return null; 
            }

            ScreenImage.sprite = AllSprites[(int)Elements[elementIndex]];
            // The content holds for MaxTime on every round, not for the random duration.
            yield return new WaitForSeconds(MaxTime);

            if (Random.Range(0, 100) < ChanceOfSwapping)
            {
                elementIndex = (elementIndex + 1) % (Elements.Length);
            }
        }

     
    }


}
