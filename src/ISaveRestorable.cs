using System.Xml;
using UnityEngine;

/// <summary>
/// A level object that writes itself into, and reads itself from, its element of the level file.
/// </summary>
public interface ISaveRestorable {
	string XMLElementName();
	GameObject prefabObject();
	void ToXML(XmlDocument doc, XmlElement parent);
	void FromXML(XmlElement elt, TiledLevel tiledLevel);
}
