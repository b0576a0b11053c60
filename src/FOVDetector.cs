using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// Draws a guard's vision cone as a fan mesh rebuilt every frame from raycasts, and reports when an
/// inner ray hits the player.
/// </summary>
public class FOVDetector : MonoBehaviour {

	//Base divisions; can be modified in the inspector
	public int baseDivisions = 10;

	//The FOV Angle; can be modified in the inspector
	public float fovAngle = 90;

	// The material information for the beam
	public Material material;

	#region Perspective Animation

	// A transform that is animated to add motion to which this guard object can refer; if set, this transform will override the transform's rotation
	public Transform animatedTransform;
	#endregion

	#region Delegate Events

	// A bare-bones delegate: arity 0, return type void; used for the OnPlayerWithinDetector
	public System.Action OnPlayerWithinDetector;

	/// <summary>
	/// Raises the player within beam guard event.
	/// IMPORTANT: This function is only called IF the detector is active AND terrain does not cover the distance between the player and the detector (in a straight line)
	/// </summary>
	public void OnPlayerWithinBeamGuard() {
		Debug.Log("Player Caught by Guard!");
		GameManager.Instance.FireEvent(new GMEvent("PlayerCaught", owner));
		// Assumes the owner is a Guard; any other Security owner makes guardObject null here.
		Guard guardObject = owner as Guard;
		guardObject.OnCaughtPlayer();
	}

	public void OnPlayerWithinBeamMotionSpinner() {
	}
	#endregion

	//The maximum distance that the ray will reach before giving up on the ray hitting anything
	public float maxDistance = 5; // Default; set in the inspector if you change this value

	//The number of recursions to search for an collision before giving up
	public int maxSearchRecursions = 3;

	//The component that holds the mesh
	private MeshFilter meshFilter;

	//The mesh instance that this is creating
	private Mesh mesh;

	//The component that hold the mesh renderer
	private MeshRenderer meshRenderer;

	//The final vertices that are between all of the weird hit points
	private List<Vector3> verts;

	//The UVS that will (eventually) make the gradient appear along the line projected by each ray
	private List<Vector2> uvs;

	//Holds the triangle order for this mesh
	private List<int> tris;

	//The set layermask on which rays should test for collisions
	public LayerMask layerMask;

	//The number of extra divisions created to mitigate the cone aliasing issue
	private int currentExtraDivisions = 0;

	//Holds the angles (in degrees) per division
	private List<float> angles;

	//The list of directions per angle division; since they don't run into the same issue as vertices do (i.e. they're not shorted/clamped), these are saved
	private List<Quaternion> directions;

	//Holds the distances to each hit per division
	private List<float> distances;

	//Holds whether each vertex is skipped when building triangles
	private List<bool> skips;

	//Previous ray distance
	private float prevRayDistance = -1;

	//The guard object that is using this object
	public Security owner;

	// Start is called before the mesh is rendered.
	void Start() {
		// No functionality within the LevelEditor (there will be performance hits)
		if (GameManager.Instance.ActiveLevelEditor != null) {
			// Disabling before CalculateAngles leaves the mesh empty in the editor.
			enabled = false;
			return;
		}

		CalculateAngles();
		UpdateMesh();
	}

	// Refresh UV mapping, and update mesh every frame.
	void LateUpdate() {
		if (animatedTransform != null) {
			transform.position = animatedTransform.position;

			// The forward direction is flattened to the horizontal plane so the cone stays level
			// however the animated transform tilts.
			Vector3 moveDir = animatedTransform.forward;
			moveDir.y = 0;
			moveDir.Normalize();
			transform.forward = moveDir;
		}

		UpdateMesh();
	}

	// Create FOV cone once on startup. This cone is modified every frame.
	void Awake() {
		verts = new List<Vector3>();
		uvs = new List<Vector2>();
		tris = new List<int>();

		// Create the MeshFilter and MeshRenderer to allow for a 3d representation of the field of view detector (FOVD)
		meshFilter = gameObject.AddComponent<MeshFilter>();
		meshRenderer = gameObject.AddComponent<MeshRenderer>();

		// Set the material to the render
		material = Resources.Load("Materials/LightBeamMaterial") as Material;
		if (material != null) {
			meshRenderer.material = material;
		}

		// Create and assign the mesh
		mesh = new Mesh();
		meshFilter.mesh = mesh;

		// Initialize lists
		angles = new List<float>(baseDivisions + 2);
		// Capacity only; CalculateAngles fills baseDivisions + 1 entries, e.g. 10 divisions give
		// 11 rays.
		directions = new List<Quaternion>(baseDivisions + 2);
		distances = new List<float>(baseDivisions + 2);
		skips = new List<bool>(baseDivisions + 2);

		// Initialize the delegate function in the action object
		if (OnPlayerWithinDetector == null) {
			OnPlayerWithinDetector = new System.Action(OnPlayerWithinBeamGuard);
		}
	}

	//Calculates the angles based on the base division
	void CalculateAngles() {
		angles.Clear();
		directions.Clear();
		float startAngle = -fovAngle * 0.5f;
		// With 90 degrees and 10 divisions, rays run from -45 to +45 in 9 degree steps.
		float angleSpace = fovAngle / baseDivisions;

		for (int i = 0; i < baseDivisions + 1; i++) {
			angles.Add(startAngle + (i * angleSpace));
			directions.Add(Quaternion.AngleAxis(angles[i], Vector3.up));
		}
	}

	//Updates the mesh every frame to accomodate for the necessary shape
	void UpdateMesh() {
		//Get the raycast distances per division and keep them around for later
		distances.Clear();
		skips.Clear();
		bool isInPlay = GameManager.Instance.ActiveLevelEditor == null && GameManager.Instance.ActiveLevelPlayer != null && GameManager.Instance.ActiveLevelPlayer.CurrentLevelState == LevelState.Playing;
		// Read every frame even outside play, so ActiveLevelPlayer must be set whenever this is
		// enabled.
		GameObject player = GameManager.Instance.ActiveLevelPlayer.ActivePlayerCharacter.gameObject;
		Vector3 forward = transform.forward;
		forward.y = 0;
		for (int i = 0; i < baseDivisions + 1; i++) {
			Ray ray = new Ray(transform.position, directions[i] * forward);
			RaycastHit hit = new RaycastHit();

			distances.Add(Physics.Raycast(ray, out hit, maxDistance, layerMask) ? hit.distance : maxDistance);

			// The two outermost rays never report the player, so only the inside of the cone
			// detects.
			if (hit.collider != null && isInPlay && hit.collider.gameObject == player && i != 0 && i != baseDivisions) {
				if (OnPlayerWithinDetector != null) {
					OnPlayerWithinDetector();
				}
			}
		}

		// Add missing vertex points (for near cliff edges)
		int extra = 0; // track number of extra points added
		verts.Clear();
		uvs.Clear();
		verts.Add(Vector3.zero);
		uvs.Add(new Vector2(0.5f, 0.5f));
		for (int i = 0; i < baseDivisions + 1; i++) {
			// Where a ray switches between reaching maxDistance and hitting something, an extra
			// full-length vertex on the short ray's direction squares off the edge.
			bool addPreVert = i > 0 && distances[i-1] >= maxDistance && distances[i] < maxDistance;
			bool addPostVert = i < distances.Count - 1 && distances[i + 1] >= maxDistance && distances[i] < maxDistance;
			if (addPreVert) {
				verts.Add(directions[i] * new Vector3(0f, 0f, maxDistance));
				uvs.Add(new Vector2(0.5f, 0.5f));
				// Skipped vertices sit between a hit point and its full-length copy, so no fan
				// triangle starts from them.
				skips.Add(true);
				extra++;
			}
			verts.Add(directions[i] * new Vector3(0f, 0f, distances[i]));
			uvs.Add(new Vector2(0.5f, 0.5f));
			skips.Add(addPostVert);
			if (addPostVert) {
				verts.Add(directions[i] * new Vector3(0f, 0f, maxDistance));
				uvs.Add(new Vector2(0.5f, 0.5f));
				skips.Add(false);
				extra++;
			}
		}

		// Set all triangle points
		tris.Clear();
		// for each (normal) base division
		for (int i = 0; i < baseDivisions + extra; ++i) {
			// skipped vertices do not start a triangle
			if (skips[i]) continue;

			// create a triangle, designated as a <tip, left point, right point> [clockwise]
			tris.Add(0);
			// Vertex 0 is the tip; each triangle joins two consecutive outer vertices, offset by
			// one for the tip.
			tris.Add(i + 1);
			tris.Add(i + 2);
		}

		// Update UV mapping via fun math
		Quaternion rayRotation = transform.rotation;
		// UVs follow world-space XZ positions, so the texture stays fixed in the world while the
		// cone moves, plus a slow drift.
		uvs[0] = ConvertToVec2(transform.position) + SmallTimedOffset();
		for (int i = 1; i < verts.Count; ++i) {
			// Vertices are local, so they are rotated into world orientation before mapping.
			uvs[i] = uvs[0] + ConvertToVec2(rayRotation*verts[i]);
		}

		// Assign vertex data and triangle structure to mesh
		mesh.vertices = verts.ToArray();
		mesh.uv = uvs.ToArray();
		mesh.triangles = tris.ToArray();
	}

	Vector2 ConvertToVec2(Vector3 vec) {
		return new Vector2(vec.x, vec.z);
	}

	// Fake "movement" in guard's FOV by sufficiently moving the UV space around in a pseudo-pseudorandom manner
	// NOTE: best to use a uncorrelated RNG, but the pseudorandom works OK-ish
	Vector2 SmallTimedOffset() {
		// repetition interval 63 seconds
		float stime = nfmod(Time.time, 63f);

		// pseudorandom (for repetition) "velocity"
		Vector2 offsetVelo = stime * new Vector2(1f / 9f, 1f / 7f);

		// pseudorandom "smear cycle" (minimal range)
		offsetVelo = new Vector2(nfmod(offsetVelo.x, 1f), nfmod(offsetVelo.y, 1f));

		return offsetVelo;
	}

	float nfmod(float a, float b) {
		// Floored modulo stays in [0, b) for negative a too, e.g. nfmod(-1, 63) is 62.
		return a - b * Mathf.Floor(a / b);
	}
}
