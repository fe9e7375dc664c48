/*
 * Runs the in-game tutorial message panel as a chain of steps per tutorial type. Initialize gives
 * each enum value a list of actions, and each action starts one step coroutine on this component.
 * RunTutorial can first wait for the player's death animation and hide the grid covers. It then
 * runs the type's current step, moves that type's index forward, and slides the panel in. Each
 * step sets the hint text, animates grid indicators and rewires the panel button to the next
 * handler. The last handler slides the panel off, deactivates it, and then either restarts the
 * grid after RestartDelay or lets the player walk again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TutorialDynamic : MonoBehaviour
{
	public enum TutorialTypes
	{
		Basic,
		Radial,
		Special,
		Flag
	}
	/// <summary>
	/// Holds the ordered steps of one tutorial type and the index of the step that RunTutorial will
	/// run next.
	/// </summary>
	private class TutorialStruct
	{
		/// <summary>
		/// Reads Steps at MessageIndex, so Steps must be filled and non-empty before the first
		/// RunTutorial for that type.
		/// </summary>
		public System.Action CurrentStep
		{ get { return Steps[MessageIndex]; } }

		public int MessageIndex = 0;
		public List<System.Action> Steps = null;
		
		public void AdvanceStep()
		{
			// The index is clamped at the last step instead of wrapping. Basic has two steps, so
			// the first run shows Basic1 and moves to 1, and every later run shows Basic2 because
			// Min(2, 1) = 1. Types with one step stay at 0.
			MessageIndex = Mathf.Min(MessageIndex + 1, Steps.Count - 1);
		}
	}

	public GameObject TutorialMessageObj = null;
	public float RestartDelay = 0.0f;
	/// <summary>
	/// Static, so every TutorialDynamic instance shares it. Each Start builds a new array, which
	/// puts every type back at step 0.
	/// </summary>
	static private TutorialStruct[] TutorialStructs = null;

	private void Start()
	{
		Initialize();
	}

	private void Initialize()
	{
		// Sizing the array by the enum's member count lets (int)type index it directly. A new enum
		// member needs its own Steps list below, or CurrentStep will hit a null list.
		int length = System.Enum.GetNames(typeof(TutorialTypes)).Length;
		TutorialStructs = new TutorialStruct[length];
		for (int i = 0; i < length; i++)
			TutorialStructs[i] = new TutorialStruct();

		TutorialStructs[(int)TutorialTypes.Basic].Steps = new List<System.Action>();
		// The lambdas capture this component, so each step coroutine runs on it and stops if it is
		// disabled.
		TutorialStructs[(int)TutorialTypes.Basic].Steps.Add(() => { StartCoroutine(Basic1()); });
		TutorialStructs[(int)TutorialTypes.Basic].Steps.Add(() => { StartCoroutine(Basic2()); });

		TutorialStructs[(int)TutorialTypes.Radial].Steps = new List<System.Action>();
		TutorialStructs[(int)TutorialTypes.Radial].Steps.Add(() => { StartCoroutine(Radial1()); });

		TutorialStructs[(int)TutorialTypes.Special].Steps = new List<System.Action>();
		TutorialStructs[(int)TutorialTypes.Special].Steps.Add(() => { StartCoroutine(Special1()); });

		TutorialStructs[(int)TutorialTypes.Flag].Steps = new List<System.Action>();
		TutorialStructs[(int)TutorialTypes.Flag].Steps.Add(() => { StartCoroutine(Flag1()); });

		print("TutorialDynamic initialized. len = " + TutorialStructs.Length);
	}

	public IEnumerator RunTutorial(bool wait, bool hideCovers, TutorialTypes type)
	{
		if(wait)
			yield return new WaitForSeconds(Grid.PlayerObject.GetComponent<CharacterAnimation>().DeadTime);
		if(hideCovers)
		{
			Grid.instance.ToggleAllCovers(false, true);
			// Gives the cover-hiding animation time to play before the message shows.
			yield return new WaitForSeconds(0.75f);
		}

		// StartCoroutine runs the step up to its first yield right away, so the hint text and
		// indicator animations are set before the panel is activated. The step runs before
		// AdvanceStep, so the first call uses index 0.
		TutorialStructs[(int)type].CurrentStep();
		TutorialStructs[(int)type].AdvanceStep();
		TutorialMessageObj.SetActive(true);
		// Zero is the resting position of the shown panel. Every Disable handler tweens it to 1440
		// along x to move it out of view.
		LeanTween.move(TutorialMessageObj.GetComponent<RectTransform>(), Vector3.zero, 0.25f);

		print("Shown.");
	}

	#region Basic_Tutorial
	private IEnumerator Basic1()
	{
		// Welcome block message
		Text hint = TutorialMessageObj.transform.Find("Hint").GetComponent<Text>();
		hint.text = "Os números nas lâmpadas indicam a quantidade de armadilhas.";

		// Enlarges number indicators
		foreach (TextSelector selector in Grid.instance.ColumnNumbers)
			selector.AnimEnlarge();
		foreach (TextSelector selector in Grid.instance.RowNumbers)
			selector.AnimEnlarge();

		// The button is rewired only after this pause, so the new handler is attached once the
		// enlarge animation has had time to start.
		yield return new WaitForSeconds(0.4f);

		Button butt = TutorialMessageObj.GetComponentInChildren<Button>();
		// Clearing the listeners first stops the previous step's handler from firing on the same
		// tap.
		butt.onClick.RemoveAllListeners();
		butt.onClick.AddListener(Basic1Disable);
	}

	private void Basic1Disable()
	{
		foreach (TextSelector selector in Grid.instance.ColumnNumbers)
			selector.AnimShrink();
		foreach (TextSelector selector in Grid.instance.RowNumbers)
			selector.AnimShrink();

		// The panel is deactivated only once the slide-out finishes, and the restart is scheduled
		// from that completion callback.
		LeanTween.move(TutorialMessageObj.GetComponent<RectTransform>(), Vector3.right * 1440, 0.25f).setOnComplete(() =>
		{
			TutorialMessageObj.SetActive(false);

			// Restart level
			GameManager.instance.CallDelayed(Grid.instance.RestartGrid, RestartDelay);
		});
	}

	private IEnumerator Basic2()
	{
		// Welcome block message
		Text hint = TutorialMessageObj.transform.Find("Hint").GetComponent<Text>();
		hint.text = "Estes números indicam a quantidade de armadilhas em cada coluna";

		// Enlarges number indicators
		foreach (TextSelector selector in Grid.instance.ColumnNumbers)
			selector.AnimEnlarge();

		yield return new WaitForSeconds(0.4f);

		Button butt = TutorialMessageObj.GetComponentInChildren<Button>();
		butt.onClick.RemoveAllListeners();
		// Basic2 spans two pages: Basic2, then Basic2Next1, then Basic2Disable. Column numbers are
		// highlighted first and row numbers second.
		butt.onClick.AddListener(Basic2Next1);
	}

	private void Basic2Next1()
	{
		// Shrinks last number indicators
		foreach (TextSelector selector in Grid.instance.ColumnNumbers)
			selector.AnimShrink();

		// Enlarges new number indicators
		foreach (TextSelector selector in Grid.instance.RowNumbers)
			selector.AnimEnlarge();

		// New text
		Text hint = TutorialMessageObj.transform.Find("Hint").GetComponent<Text>();
		hint.text = "E estes, a quantidade de armadilhas em cada linha.";

		Button butt = TutorialMessageObj.GetComponentInChildren<Button>();
		butt.onClick.RemoveAllListeners();
		butt.onClick.AddListener(Basic2Disable);
	}

	private void Basic2Disable()
	{
		// Shrinks last number indicators
		foreach (TextSelector selector in Grid.instance.RowNumbers)
			selector.AnimShrink();

		LeanTween.move(TutorialMessageObj.GetComponent<RectTransform>(), Vector3.right * 1440, 0.25f).setOnComplete(() =>
		{
			TutorialMessageObj.SetActive(false);

			// Restart level
			GameManager.instance.CallDelayed(Grid.instance.RestartGrid, RestartDelay);
		});
	}
	#endregion

	#region Radial_Tutorial
	private IEnumerator Radial1()
	{
		// Welcome block message
		Text hint = TutorialMessageObj.transform.Find("Hint").GetComponent<Text>();
		hint.text = "Estes números indicam o número de bombas presentes ao redor deste indicador.";

		float wait = 0.25f;
		// Scales child 0 of each Count cell's Block to 1.2 with an overshoot ease, and enlarges
		// that block's count. This relies on the Block being a BlockCount.
		foreach (GridCell cell in Grid.instance.GetAllCellsOfType(Sweeper.Types.Count))
		{
			GameObject lamp = cell.GetComponentInChildren<Block>().transform.GetChild(0).gameObject;
			LeanTween.scale(lamp, Vector3.one * 1.2f, wait).setEaseOutBack();
			(cell.GetComponentInChildren<Block>() as BlockCount).Enlarge();
		}

		// Waits as long as the scale tween, so the button is wired once the lamps have grown.
		yield return new WaitForSeconds(wait);

		Button butt = TutorialMessageObj.GetComponentInChildren<Button>();
		butt.onClick.RemoveAllListeners();
		butt.onClick.AddListener(Radial1Disable);
	}

	private void Radial1Disable()
	{
		TutorialMessageObj.SetActive(false);

		foreach (GridCell cell in Grid.instance.GetAllCellsOfType(Sweeper.Types.Count))
		{
			GameObject lamp = cell.GetComponentInChildren<Block>().transform.GetChild(0).gameObject;
			// Undoes Radial1's scaling, back to unit size.
			LeanTween.scale(lamp, Vector3.one, 0.25f).setEaseOutExpo();
			(cell.GetComponentInChildren<Block>() as BlockCount).Shrink();
		}

		LeanTween.move(TutorialMessageObj.GetComponent<RectTransform>(), Vector3.right * 1440, 0.25f).setOnComplete(() =>
		{
			TutorialMessageObj.SetActive(false);

			// Restart level
			GameManager.instance.CallDelayed(Grid.instance.RestartGrid, RestartDelay);
		});
	}
	#endregion

	#region Special_Tutorial
	private IEnumerator Special1()
	{
		// Welcome block message
		Text hint = TutorialMessageObj.transform.Find("Hint").GetComponent<Text>();
		hint.text = "Sempre use os blocos especiais.";

		yield return new WaitForSeconds(0.25f);

		Button butt = TutorialMessageObj.GetComponentInChildren<Button>();
		butt.onClick.RemoveAllListeners();
		butt.onClick.AddListener(Special1Disable);
	}

	private void Special1Disable()
	{
		LeanTween.move(TutorialMessageObj.GetComponent<RectTransform>(), Vector3.right * 1440, 0.25f).setOnComplete(() =>
		{
			TutorialMessageObj.SetActive(false);

			// Restart level
			GameManager.instance.CallDelayed(Grid.instance.RestartGrid, RestartDelay);
		});
	}
	#endregion

	#region Flag_Tutorial
	private IEnumerator Flag1()
	{
		// Welcome block message
		Text hint = TutorialMessageObj.transform.Find("Hint").GetComponent<Text>();
		hint.text = "Novo elemento: agora você pode usar bandeirinhas para marcar um quadrado em que sabe que existe uma armadilha.";

		yield return new WaitForSeconds(0.25f);

		Button butt = TutorialMessageObj.GetComponentInChildren<Button>();
		butt.onClick.RemoveAllListeners();
		// The flag tutorial runs Flag1, then Flag1Next1, then Flag1Next2 once cell (1, 0) is
		// flagged, then Flag1Disable.
		butt.onClick.AddListener(Flag1Next1);
	}

	private void Flag1Next1()
	{
		Text hint = TutorialMessageObj.transform.Find("Hint").GetComponent<Text>();
		hint.text = "Sabemos que há uma bomba neste quadrado. Pressione e segure o quadrado para marcá-lo com uma bandeirinha.";

		Button butt = TutorialMessageObj.GetComponentInChildren<Button>();
		// Hides the button, so the player can only move on by flagging the cell.
		butt.gameObject.SetActive(false);

		StartCoroutine(FlagFinger());
	}

	private IEnumerator FlagFinger()
	{
		// Instantiate finger object
		GameObject finger = Instantiate(GlobalPrefabs.Prefabs["Finger"]);
		
		// Position the finger onto the grid
		finger.transform.position = Grid.instance.GetCell(1, 0).transform.position +
			Vector3.back + Vector3.up * 0.4f;

		// Detect cell flag
		bool flagOn = false;
		// The one-time event sets a local flag that the pulse loop checks after each full pass.
		Grid.instance.GetCell(1, 0).OneTimeEvt_FlagOn += () => flagOn = true;

		// Apply animation until it happens
		while (!flagOn)
		{
			// Yielding the tween does not wait for it; Unity treats it as a one-frame wait. The
			// WaitForSeconds calls pace each pass at about one second, so the finger can keep
			// pulsing for up to a pass after the cell is flagged.
			yield return LeanTween.scale(finger, Vector3.one * 0.8f, 0.25f).setEaseOutExpo();
			yield return new WaitForSeconds(0.5f);

			yield return LeanTween.scale(finger, Vector3.one * 1, 0.25f).setEaseOutExpo();
			yield return new WaitForSeconds(0.5f);
		}

		// Destroy finger
		Destroy(finger);
		Flag1Next2();
	}

	private void Flag1Next2()
	{
		Text hint = TutorialMessageObj.transform.Find("Hint").GetComponent<Text>();
		hint.text = "Excelente! Use quantas bandeiras desejar para lhe ajudar a ler as fases.";

		// Passing true is needed because Flag1Next1 deactivated the button, and the overload
		// without it skips inactive objects.
		Button butt = TutorialMessageObj.GetComponentInChildren<Button>(true);
		butt.gameObject.SetActive(true);
		butt.onClick.RemoveAllListeners();
		butt.onClick.AddListener(Flag1Disable);
	}

	private void Flag1Disable()
	{
		LeanTween.move(TutorialMessageObj.GetComponent<RectTransform>(), Vector3.right * 1440, 0.25f).setOnComplete(() =>
		{
			TutorialMessageObj.SetActive(false);
			// Walking is turned back on here instead of restarting the grid, since this tutorial
			// disabled walking while the message was shown.
			Grid.instance.GetPlayer().ToggleWalk(true);
		});
	}
	#endregion
}
