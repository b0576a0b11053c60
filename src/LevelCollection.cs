using UnityEngine;
using System.Xml;

/// <summary>
/// The level packs and their levels, read from an XML file. A level's hash is the Md5Sum of its
/// level file's text, the same hash TiledLevel gives the level when it loads it.
/// </summary>
public class LevelCollection
{
	public class Level
	{
		public int Id;
		public string Name;
		public string Description;
		public string ImagePath;
		public string Hash;
		public string DataPath;
	}
	
	public class Pack
	{
		public int Id;
		public string Name;
		public string PurchaseId;
		public string Description;
		public string ImagePath;
		public Level[] Levels;
	}
	
	public Pack[] Packs;
	
	/// <summary>
	/// Reads the collection from a Resources path. Returns null when the file is missing.
	/// </summary>
	public static LevelCollection LoadCollectionDataFromFile(string path, bool fromResources)
	{
		string text = ReadText(path, fromResources);
		if(text == null)
		{
			Debug.LogError("LevelCollection: Could not read " + path);
			return null;
		}
		
		XmlDocument doc = new XmlDocument();
		doc.LoadXml(text);
		XmlNodeList packNodes = doc.DocumentElement.SelectNodes("Pack");
		
		LevelCollection collection = new LevelCollection();
		collection.Packs = new Pack[packNodes.Count];
		
		for(int p = 0; p < packNodes.Count; p++)
		{
			XmlElement packElt = (XmlElement) packNodes[p];
			Pack pack = new Pack();
			pack.Id = int.Parse(packElt.GetAttribute("Id"));
			pack.Name = packElt.GetAttribute("Name");
			pack.PurchaseId = packElt.GetAttribute("PurchaseId");
			pack.Description = packElt.GetAttribute("Description");
			pack.ImagePath = packElt.GetAttribute("ImagePath");
			
			XmlNodeList levelNodes = packElt.SelectNodes("Level");
			pack.Levels = new Level[levelNodes.Count];
			
			for(int l = 0; l < levelNodes.Count; l++)
			{
				XmlElement levelElt = (XmlElement) levelNodes[l];
				Level level = new Level();
				level.Id = int.Parse(levelElt.GetAttribute("Id"));
				level.Name = levelElt.GetAttribute("Name");
				level.Description = levelElt.GetAttribute("Description");
				level.ImagePath = levelElt.GetAttribute("ImagePath");
				level.DataPath = levelElt.GetAttribute("DataPath");
				
				string levelText = ReadText(level.DataPath, fromResources);
				if(levelText != null)
				{
					level.Hash = GameObjectExtensions.Md5Sum(levelText);
				}
				else
				{
					Debug.LogWarning("LevelCollection: Level file missing: " + level.DataPath);
				}
				
				pack.Levels[l] = level;
			}
			
			collection.Packs[p] = pack;
		}
		
		return collection;
	}
	
	private static string ReadText(string path, bool fromResources)
	{
		TextAsset asset = Resources.Load(path) as TextAsset;
		return asset != null ? asset.text : null;
	}
}
