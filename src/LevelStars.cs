/*
 * Tracks three level stars. Half a second after each Grid death event, it fades the last remaining
 * star out while dropping it 175 units.
 */
using UnityEngine;

public class LevelStars : MonoBehaviourSingleton<LevelStars> {
	public RectTransform[] Stars;

	private int m_StarCount;

	public void Start() {
		m_StarCount = 3;

		Grid.instance.EvtDie_Add(() => {
			GameManager.instance.CallDelayed(AnimLoseStar, 0.5F);
		});
	}

	private void AnimLoseStar() {
		// The count is decremented first, so the first death animates Stars[2] and the second
		// Stars[1].
		m_StarCount--;
		LeanTween.color(Stars[m_StarCount], new Color(1,1,1,0), 0.5F).setEaseInExpo();
		LeanTween.move(Stars[m_StarCount], Stars[m_StarCount].anchoredPosition3D + Vector3.down * 175, 0.7F).setEaseOutCubic();
	}
}
