using UnityEngine;

/// <summary>
/// Finds the files of the levels shipped with the game.
/// </summary>
public class LocalResourceManager {
	private static LocalResourceManager instance;

	public static LocalResourceManager Instance {
		get {
			if (instance == null) {
				instance = new LocalResourceManager();
			}
			return instance;
		}
	}

	/// <summary>
	/// The Resources path of level levelId of the selected pack, from the level collection; the
	/// path the menu stored is the fallback.
	/// </summary>
	public string GetLevelFile(int levelId) {
		int packId = PlayerPrefs.GetInt("selected_pack", 0);
		LevelCollection collection = LevelCollection.LoadCollectionDataFromFile("Levels/LevelCollection", true);
		if (collection != null) {
			foreach (LevelCollection.Pack pack in collection.Packs) {
				if (pack.Id != packId) {
					continue;
				}
				foreach (LevelCollection.Level level in pack.Levels) {
					if (level.Id == levelId) {
						return level.DataPath;
					}
				}
			}
		}
		return PlayerPrefs.GetString("selected_level_data_path", string.Empty);
	}
}
