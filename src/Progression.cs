/*
 * A project asset holding the flag setting, the player's star total and every island with its
 * levels. LoadState and SaveState mirror each other through PlayerPrefs: the key "isl" plus the
 * island Id, set to 1, marks the island unlocked. For unlocked islands, each unlocked level stores
 * "Id:Index" as 1 and its score under that key with "S" appended. UpdateTotalStars sums every
 * level's score into PlayerStars.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Sweeper: Progression")]
public class Progression : ScriptableObject {
	public bool EnableFlag;
	public int PlayerStars;
	public Island[] Islands;

	public void LoadState() {
		foreach(Island island in Islands) {
			string setName = "isl" + island.Id;
			// Level keys are read only for islands saved as unlocked; other islands keep the
			// values stored in the asset.
			if(PlayerPrefs.HasKey(setName) && PlayerPrefs.GetInt(setName) == 1) {
				island.Unlocked = true;

				// Check the state of all levels
				foreach(Level level in island.Levels) {
					// For an island with Id "A", level 4 uses the key "A:4" and the score key
					// "A:4S".
					string levelName = string.Format("{0}:{1}", island.Id, level.Index);
					if(PlayerPrefs.HasKey(levelName) && PlayerPrefs.GetInt(levelName) == 1) {
						level.Unlocked = true;
						level.Score = PlayerPrefs.GetInt(levelName + "S");
					}
				}
			}
		}
	}

	public void SaveState() {
		foreach(Island island in Islands) {
			// Nothing is written for locked islands or levels and no key is deleted, so saving
			// never locks anything again.
			if(island.Unlocked) {
				string setName = "isl" + island.Id;
				PlayerPrefs.SetInt(setName, 1);

				foreach(Level level in island.Levels) {
					string levelName = string.Format("{0}:{1}", island.Id, level.Index);
					if(level.Unlocked) {
						PlayerPrefs.SetInt(levelName, 1);
						PlayerPrefs.SetInt(levelName + "S", level.Score);
					}
				}
			}
		}
	}

	public void UpdateTotalStars() {
		int stars = 0;

		foreach(Island island in Islands) {
			foreach(Level level in island.Levels) {
				// Scores are summed for locked levels too.
				stars += level.Score;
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
