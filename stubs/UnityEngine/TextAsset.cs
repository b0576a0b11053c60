// Stand-in for UnityEngine.TextAsset (Unity engine): the text of a file under Resources/.
namespace UnityEngine
{
	public class TextAsset : Object
	{
		readonly string content;

		internal TextAsset(string text) { content = text; }

		public string text { get { return content; } }
	}
}
