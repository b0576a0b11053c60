// Stand-in for UnityEngine.Renderer and MeshRenderer (Unity engine): draw nothing; keep their
// on/off state and material (reading "material" first gives the renderer its own copy, as Unity does).
namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled = true;
		Material mat;
		bool own;

		public Material material
		{
			get {
				if (!own) { mat = mat == null ? new Material() : new Material(mat); own = true; }
				return mat;
			}
			set { mat = value; own = false; }
		}

		internal override string Describe() { return enabled ? "renderer on" : "renderer off"; }
	}

	public class MeshRenderer : Renderer { }
}
