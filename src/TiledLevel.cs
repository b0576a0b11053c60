using System.Collections;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

/// <summary>
/// Loads a level file and builds it under its object ("LevelRoot"). The file is plain XML:
/// &lt;level&gt; holds &lt;tiles&gt; with one &lt;row&gt; per y, a character per x ('#' wall, any other
/// floor), then one element per object with x and y attributes, instantiated from the prefab
/// Prefabs/Level/&lt;element name&gt; at world (x, 0, y) and read with FromXML when ISaveRestorable.
/// </summary>
public class TiledLevel : MonoBehaviour, IGMEventListener {
	private const string WALL_TILE_PREFAB = "Prefabs/Tiles/Wall";
	private const string FLOOR_TILE_PREFAB = "Prefabs/Tiles/Floor";

	private string levelHash;
	private GameObject[,] tiles;
	private List<EndZone> endZones = new List<EndZone>();
	private Downloader downloader;

	public string LevelHash {
		get { return levelHash; }
	}

	public List<EndZone> EndZones {
		get { return endZones; }
	}

	public void BeginLoadFromFile(string path) {
		TextAsset levelAsset = Resources.Load(path, typeof(TextAsset)) as TextAsset;
		if (levelAsset == null) {
			Debug.LogError("TiledLevel: No level file at " + path);
			return;
		}
		StartCoroutine(LoadLevel(levelAsset.text));
	}

	public void BeginLoadFromURL(string url) {
		GameManager.Instance.RegisterIGMEventListener(this);
		downloader = gameObject.AddComponent<Downloader>();
		downloader.StartDownload(url);
	}

	void OnDestroy() {
		GameManager.DeregisterIGMEventListener(this);
	}

	public void EventFired(GMEvent e) {
		// Events from other downloaders are ignored; the first argument names the downloader.
		if (downloader == null || e.EventArgs == null || e.EventArgs[0] != (object)downloader) {
			return;
		}
		if (e.EventType == "xmlDownloadComplete") {
			// Deregistered on either outcome, so a download loads at most once.
			GameManager.DeregisterIGMEventListener(this);
			StartCoroutine(LoadLevel(downloader.text));
		} else if (e.EventType == "xmlDownloadError") {
			GameManager.DeregisterIGMEventListener(this);
			Debug.LogError("TiledLevel: Could not download level " + downloader.downloadUrl);
		}
	}

	public GameObject GetTile(int x, int y) {
		// Out of range, or before loading, gives null.
		if (tiles == null || x < 0 || y < 0 || x >= tiles.GetLength(0) || y >= tiles.GetLength(1)) {
			return null;
		}
		return tiles[x, y];
	}

	// Loads over several frames, a row of tiles per frame, so the loading bar can show progress.
	private IEnumerator LoadLevel(string text) {
		// Waits a frame, so the caller finishes before any event fires.
		yield return null;

		// Hashed over the raw text, so any change, whitespace included, gives a new hash.
		levelHash = GameObjectExtensions.Md5Sum(text);
		GameManager.Instance.FireEvent(new GMEvent("LevelHashCalculated", levelHash));

		XmlDocument doc = new XmlDocument();
		doc.LoadXml(text);
		XmlElement root = doc.DocumentElement;

		XmlNodeList rows = root["tiles"].GetElementsByTagName("row");
		int height = rows.Count;
		int width = 0;
		foreach (XmlNode row in rows) {
			// The width is the longest trimmed row, and shorter rows are padded with floor. For
			// example, "###" and "#" give a 3 by 2 grid.
			width = Mathf.Max(width, row.InnerText.Trim().Length);
		}
		tiles = new GameObject[width, height];
		// Width * height announces how many "TileLoaded" events follow: 6 for a 3 by 2 grid.
		GameManager.Instance.FireEvent(new GMEvent("TileDownloadsStarted", width * height));

		for (int y = 0; y < height; y++) {
			string row = rows[y].InnerText.Trim();
			for (int x = 0; x < width; x++) {
				bool wall = x < row.Length && row[x] == '#';
				GameObject tile = Spawn(wall ? WALL_TILE_PREFAB : FLOOR_TILE_PREFAB, x, y);
				if (tile != null) {
					tile.name = "Tile_" + x + "_" + y;
				}
				tiles[x, y] = tile;
				// Fired even when the prefab was missing, so the count still reaches the total.
				GameManager.Instance.FireEvent(new GMEvent("TileLoaded"));
			}
			yield return null;
		}

		foreach (XmlNode node in root.ChildNodes) {
			XmlElement elt = node as XmlElement;
			// Text and comment nodes are skipped.
			if (elt == null || elt.Name == "tiles") {
				continue;
			}
			// An element without a prefab is logged and skipped; a missing x or y throws.
			GameObject obj = Spawn("Prefabs/Level/" + elt.Name, int.Parse(elt.GetAttribute("x")), int.Parse(elt.GetAttribute("y")));
			if (obj == null) {
				continue;
			}
			obj.name = elt.Name;
			foreach (MonoBehaviour behaviour in obj.GetComponents<MonoBehaviour>()) {
				if (behaviour is ISaveRestorable) {
					((ISaveRestorable)behaviour).FromXML(elt, this);
				}
			}
			EndZone endZone = obj.GetComponent<EndZone>();
			if (endZone != null) {
				endZones.Add(endZone);
			}
		}

		// Fired only after every object is placed and read.
		GameManager.Instance.FireEvent(new GMEvent("LevelLoadCompleted"));
	}

	private GameObject Spawn(string prefabPath, int x, int y) {
		GameObject prefab = Resources.Load(prefabPath) as GameObject;
		if (prefab == null) {
			Debug.LogError("TiledLevel: Missing prefab " + prefabPath);
			return null;
		}
		GameObject obj = (GameObject)Instantiate(prefab, new Vector3(x, 0, y), Quaternion.identity);
		// Parented to the level object, so destroying it clears the level.
		obj.transform.parent = transform;
		return obj;
	}
}
