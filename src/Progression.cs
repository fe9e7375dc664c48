using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Sweeper: Progression")]
public class Progression : ScriptableObject {
	public bool EnableFlag;
	public int PlayerStars;
	public Island[] Islands;

	/// <summary>
	/// Levels are restored only for islands saved as unlocked; missing keys keep asset defaults.
	/// </summary>
	public void LoadState() {
		foreach(Island i in Islands) {
			string setName = "isl" + i.Id;
			if(PlayerPrefs.HasKey(setName) && PlayerPrefs.GetInt(setName) == 1) {
				i.Unlocked = true;

				// Check the state of all levels
				foreach(Level l in i.Levels) {
					// Keys look like "isl<Id>" for islands, "<Id>:<Index>" for levels and that key
					// plus "S" for the score.
					string levelName = string.Format("{0}:{1}", i.Id, l.Index);
					if(PlayerPrefs.HasKey(levelName) && PlayerPrefs.GetInt(levelName) == 1) {
						l.Unlocked = true;
						l.Score = PlayerPrefs.GetInt(levelName + "S");
					}
				}
			}
		}
	}

	/// <summary>
	/// Only unlocked entries are written; nothing here resets keys for locked ones.
	/// </summary>
	public void SaveState() {
		foreach(Island i in Islands) {
			if(i.Unlocked) {
				string setName = "isl" + i.Id;
				PlayerPrefs.SetInt(setName, 1);

				foreach(Level l in i.Levels) {
					string levelName = string.Format("{0}:{1}", i.Id, l.Index);
					if(l.Unlocked) {
						PlayerPrefs.SetInt(levelName, 1);
						PlayerPrefs.SetInt(levelName + "S", l.Score);
					}
				}
			}
		}
	}

	/// <summary>
	/// Sums scores over all levels, locked included, so three cleared three-star levels give 9.
	/// </summary>
	public void UpdateTotalStars() {
		int stars = 0;

		foreach(Island i in Islands) {
			foreach(Level l in i.Levels) {
				stars += l.Score;
			}
		}

		PlayerStars = stars;
	}
}

[System.Serializable]
public class Island {
	public string Id;
	public Color Background;
	public Color Pattern;
	public List<string> SetsToUnlock;
	public bool Unlocked;
	public Level[] Levels;

	[Header("Special Island")]
	public bool IsSpecial;
	/// <summary>
	/// Read with IsSpecial; the stars the player needs before this island opens.
	/// </summary>
	public int StarsNeeded;
}

[System.Serializable]
public class Level {
	public bool IsTutorial;
	public int EntryTutorialId;

	[Space]
	public int Index;
	[Space]
	public int Width;
	public int Height;
	[Space]
	public int Moves;
	public bool BlockRadials;
	[Space]
	public int Throw;
	public int MoveLine;
	public int MoveBoard;
	public int Swap;

	[Space]
	public bool Unlocked;
	public int Score;			// 0 = No stars, 1 = ⭐, 2 = ⭐⭐, 3 = ⭐⭐⭐
}
