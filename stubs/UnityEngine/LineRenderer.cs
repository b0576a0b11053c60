// Stand-in for UnityEngine.LineRenderer (Unity engine): keeps the positions, colours and widths it
// is given; draws nothing.
namespace UnityEngine
{
	public class LineRenderer : Renderer
	{
		public bool useWorldSpace = true;
		Vector3[] positions = new Vector3[2];
		public Color startColor = Color.white, endColor = Color.white;
		public float startWidth = 1f, endWidth = 1f;

		public int positionCount { get { return positions.Length; } }
		public Vector3 GetPosition(int i) { return positions[i]; }

		public void SetVertexCount(int count) { System.Array.Resize(ref positions, count); }
		public void SetPosition(int i, Vector3 p)
		{
			if (i < 0 || i >= positions.Length) Debug.LogError("LineRenderer.SetPosition index out of bounds!");
			else positions[i] = p;
		}
		public void SetColors(Color start, Color end) { startColor = start; endColor = end; }
		public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
	}
}
