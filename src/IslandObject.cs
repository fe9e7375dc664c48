/*
 * Drives one island on the level-select map. It fetches the island's levels from GameManager by id
 * and sets each level's button to locked or unlocked, with its star score. For each unlocked level
 * it also colors a path piece. Buttons are matched by position under "Levels", not by their Level
 * field.
 */
using UnityEngine;
using UnityEngine.SceneManagement;


public class IslandObject : MonoBehaviour {
	[SerializeField]
	protected string m_Id;
	public Sweeper.Directions[] NavigationDirections;

	[Header("Set Colors")]
	public Color ColWay;
	public Color ColTxtSelected;
	public Color ColBtNotSelected;
	public Color ColTxtNotSelected;

	public virtual void UpdateIsland() {
		if (m_Id.Equals(string.Empty)) return;

		ButtonLevel[] btLevels = transform.Find("Levels").GetComponentsInChildren<ButtonLevel>();
		GameManager.IslandIndexPair setInfo = GameManager.instance.GetIslandById(m_Id);

		if (setInfo.Index >= 0)
		{
			Level[] levels = setInfo.Island.Levels;

			foreach (Level level in levels)
			{
				if (level.Unlocked)
				{
					// Level.Index is 1-based: the level with Index 3 uses btLevels[2].
					btLevels[level.Index - 1].State = ButtonLevel.States.Unlocked;
					btLevels[level.Index - 1].Stars = level.Score;
					// For level n this colors "Way (n-1)", so level 1 looks for "Way (0)"; a
					// missing way object is simply skipped.
					HighlightWay(btLevels[level.Index - 1].Level - 1);
				}
				else
					btLevels[level.Index - 1].State = ButtonLevel.States.Locked;

				btLevels[level.Index - 1].UpdateAppearance();
			}
		}
	}

	public string GetIslandId() {
		return m_Id;
	}

	private void HighlightWay(int wayId) {
		Transform way = transform.Find("Ways").Find("Way (" + wayId + ")");

		if (way != null) {
			way.GetComponent<UnityEngine.UI.Image>().color = ColWay;
		}
	}

	public static IslandObject GetIsland(string setId) {
		IslandObject[] sets = FindObjectsOfType<IslandObject>();

		foreach (IslandObject island in sets)
		{
			if (island.GetIslandId() == setId)
				return island;
		}

		return null;
	}

	public void FixLevelIds() {
		// Assigns each button named "Button Level (x)" the number x, for x from 1 to 10; absent
		// names are skipped.
		for(int x = 1; x <= 10; x++) {
			Transform t = transform.Find("Levels").Find("Button Level (" + x + ")");
			if(t != null) {
				t.GetComponent<ButtonLevel>().Level = x;
			}
		}
	}
}
