// Stand-in for UnityEngine.Camera (Unity engine): draws nothing; projects the world top-down
// (world x, z to screen x, y around the screen centre, relative to the camera's position).
namespace UnityEngine
{
	public class Camera : Behaviour
	{
		// Half the visible world height in units, as an orthographic camera's size.
		public float orthographicSize = 5f;

		public static Camera main
		{
			get {
				foreach (Camera c in (Camera[])FindObjectsOfType(typeof(Camera)))
					if (c.enabled && c.gameObject.activeInHierarchy) return c;
				return null;
			}
		}
		public static Camera mainCamera { get { return main; } }

		// x, y in pixels from the bottom-left; z is the height of the camera above the point.
		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			float k = Screen.height / (2f * orthographicSize);
			return new Vector3(Screen.width / 2f + (p.x - c.x) * k, Screen.height / 2f + (p.z - c.z) * k, c.y - p.y);
		}
	}
}
