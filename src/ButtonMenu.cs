/*
 * Turns a UI image into a menu button whose action is chosen once in Start from the first word of
 * its GameObject name. The actions cover pause, music and sound toggles, exit, next level and
 * retry. Pressing fades the Glow in, and releasing while still over the button runs the action and
 * fades the Glow out. Scene-changing actions wait 0.15 seconds and set a block flag at once, so
 * later releases on that button do nothing.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ButtonMenu : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler {
	public RectTransform Glow;

	private System.Action m_Method;
	private bool m_Block;
	private bool m_IsOn;
	private bool m_IsClicking;
	private Color m_TargetColor;

	/// <summary>
	/// Static and shared by every instance: the first Start that finds a camera named "UI Camera"
	/// stores it, and later instances skip the search.
	/// </summary>
	private static Camera m_UICam;

	private void Start() {
		if(m_UICam == null) {
			foreach(Camera c in Camera.allCameras) {
				if(c.name.Equals("UI Camera")) {
					m_UICam = c;
					break;
				}
			}
		}

		// Split() with no arguments splits on whitespace, so a name like "Music Button" selects
		// the "Music" case; any unmatched first word falls to the default.
		string method = transform.name.Split()[0];
		SceneLevel sl = FindObjectOfType<SceneLevel>();

		switch(method) {
			case "Pause":
				m_Method = () => {
					MenuPause.Instance.Toggle();
				};
				break;

			case "Music":
				if(MusicPlayer.Instance.Muted) {
					// Multiplying Color.white by 0.5 scales all four channels, giving grey at half
					// alpha; the button starts dimmed so it matches the current mute state.
					GetComponent<UnityEngine.UI.Image>().color = Color.white * 0.5F;
				}

				m_Method = () => {
					if(MusicPlayer.Instance.Muted) {
						MusicPlayer.Instance.PlayMusic("BGM-gameplay", true);
						MusicPlayer.Instance.Muted = false;
						GetComponent<UnityEngine.UI.Image>().color = Color.white;
					}
					else {
						MusicPlayer.Instance.Stop();
						MusicPlayer.Instance.Muted = true;
						GetComponent<UnityEngine.UI.Image>().color = Color.white * 0.5F;
					}
				};
				break;

			case "Audio":
			case "Sound":
				if(!SoundEffectsPlayer.Instance.Enabled)
					GetComponent<UnityEngine.UI.Image>().color = Color.white * 0.5F;

				m_Method = () => {
					if(SoundEffectsPlayer.Instance.Enabled) {
						SoundEffectsPlayer.Instance.Mute();
						GetComponent<UnityEngine.UI.Image>().color = Color.white * 0.5F;
					}
					else {
						SoundEffectsPlayer.Instance.Unmute();
						GetComponent<UnityEngine.UI.Image>().color = Color.white;
					}
				};
				break;

			case "Exit":
				m_Method = delegate() {
					System.Action act = () => {
						if(GameManager.instance.WonLastLevel && GameManager.instance.IsLastLevelOfCurrentIsland()) {
							GameManager.instance.AnimateNextIsland = true;
						}
						sl.Exit(GameScene.GameScenes.Title);
					};


					// The scene change runs 0.15 seconds later, while m_Block is set immediately
					// so the button ignores releases in the meantime.
					GameManager.instance.CallDelayed(act, 0.15F);
					m_Block = true;
				};
				break;

			case "Next":
				m_Method = delegate() {
					System.Action act = () => {
						// On an island's last level, an unlocked next island loads its next level,
						// a locked one is unlocked so the title can animate it, and no next island
						// returns to the title; elsewhere the next level loads in the tutorial or
						// game scene.
						if(GameManager.instance.IsLastLevelOfCurrentIsland()) {
							Island next = GameManager.instance.GetNextIsland();

							if(next != null) {
								if(next.Unlocked) {
									GameManager.instance.GoToNextLevel();
									if(GameManager.instance.GetCurrentLevel().IsTutorial)
										sl.Exit(GameScene.GameScenes.Tutorial);
									else
										sl.Exit(GameScene.GameScenes.Game);
								}
								else {
									next.Unlocked = true;
									GameManager.instance.AnimateNextIsland = true;
									sl.Exit(GameScene.GameScenes.Title);
								}
							}
							else
								sl.Exit(GameScene.GameScenes.Title);
						}
						else {
							GameManager.instance.GoToNextLevel();
							if(GameManager.instance.GetCurrentLevel().IsTutorial)
								sl.Exit(GameScene.GameScenes.Tutorial);
							else
								sl.Exit(GameScene.GameScenes.Game);

						}
					};

					GameManager.instance.CallDelayed(act, 0.15F);
					m_Block = true;
				};
				break;

			case "Retry":
				m_Method = () => {
					GameManager.instance.CallDelayed(sl.Retry, 0.15F);
					m_Block = true;
				};
				break;

			default:
				m_Method = () => { Debug.LogWarning("Does nothing."); };
				break;
		}
	}

	public void CallMethod() {
		m_Method();
	}

	public void OnPointerDown(PointerEventData eventData) {
		m_IsClicking = true;
		LeanTween.cancel(Glow);
		LeanTween.color(Glow, Color.white, 0.1F).setEaseOutExpo();
	}

	public void OnPointerUp(PointerEventData eventData) {
		m_IsClicking = false;

		// The action fires only on release over the button and not after a blocking action, so
		// dragging off before releasing cancels the click.
		if(m_Block || !m_IsOn)
			return;
		
		m_Method();
		LeanTween.cancel(Glow);
		LeanTween.color(Glow, new Color(1,1,1,0), 0.1F).setEaseInQuad();
	}

	public void OnPointerEnter(PointerEventData eventData) {
		m_IsOn = true;
		// Re-entering while the press is still held brings the glow back, mirroring OnPointerDown;
		// leaving while held fades it, as OnPointerExit does.
		if(m_IsClicking) {
			LeanTween.cancel(Glow);
			LeanTween.color(Glow, Color.white, 0.1F).setEaseOutExpo();
		}
	}

	public void OnPointerExit(PointerEventData eventData) {
		m_IsOn = false;
		if(m_IsClicking) {
			LeanTween.cancel(Glow);
			LeanTween.color(Glow, new Color(1,1,1,0), 0.1F).setEaseInQuad();
		}
	}

	public void ReturnToSelector()
	{
		GameManager.instance.LoadAsync(1);
	}
}
