using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Handles a 3D bit-stream animation between fromTransform and toTransform, whose
/// alpha can be adjusted based on whether or not this animation should be 
/// shown.
/// </summary>
[RequireComponent(typeof(LineRenderer))]
public class BitStreamAnimation : MonoBehaviour {
	public Transform fromTransform, toTransform;
	public GameObject quadPrefab;
	public Material[] bitMaterials;
	public float fullMovementTime;		// measured in seconds
	public float timeBetweenSpawn;		// measured in seconds
	public Func<float> getTimeRemaining;
	
	public LineRenderer lineRenderer;
	
	private float alpha;
	private float timer;
	private List<GameObjectAndFloat> bitQuads;
	private List<GameObjectAndFloat> spareBitQuads;
	private UnityEngine.Random random;
	
	/// <summary>
	/// Private class used to store the animating quad and where in its animation it is
	/// </summary>
	private class GameObjectAndFloat {
		public GameObject GameObj { get; set; }
		public float FloatVal { get; set; }
		public GameObjectAndFloat(GameObject gameObj, float floatVal) {
			GameObj = gameObj;
			FloatVal = floatVal;
		}
	}
	
	public float Alpha {
		get { return alpha; }
		set {
			// Alpha is kept in [0, 1]; the line is drawn at half the alpha of the bits.
			value = Mathf.Clamp(value, 0, 1);
			if (alpha != value) {
				alpha = value;
				lineRenderer.material.SetTintColor(lineRenderer.material.GetTintColor().ColorWithAlpha(alpha / 2));
				// Pooled quads are tinted too, so a reused quad already has the current alpha.
				foreach (GameObjectAndFloat goaf in bitQuads.Union(spareBitQuads)) {
					goaf.GameObj.renderer.material.SetTintColor(goaf.GameObj.renderer.material.GetTintColor().ColorWithAlpha(alpha));
				}
	
				// At zero every active quad is pooled and hidden, and Update stops animating until
				// alpha rises again.
				if (value == 0) {
					spareBitQuads.AddRange(bitQuads);
					bitQuads.Clear();
					foreach (GameObjectAndFloat goaf in spareBitQuads) {
						goaf.GameObj.SetActive(false);
					}
				}
			}
		}
	}
	
	public Color LineRendererColor {
		get { return lineRenderer.material.GetTintColor(); }
		set {
			if (lineRenderer == null) {
				lineRenderer = GetComponent<LineRenderer>();
			}
			lineRenderer.material.SetTintColor(value);
		}
	}
	
	// Use this for initialization
	void Awake() {
		lineRenderer = this.GetComponent<LineRenderer>();
		
		bitQuads = new List<GameObjectAndFloat>();
		spareBitQuads = new List<GameObjectAndFloat>();
		Alpha = 0;
	}
	
	void Start() {
	}
	
	// Update is called once per frame
	void Update () {
		if (fromTransform == null || toTransform == null) {
			return;
		}
		
		// Spawning and movement are frozen while hidden, so timer does not build up.
		if (alpha == 0) {
			return;
		}
		
		timer += Time.deltaTime;	
		
		Transform cameraTrans = Camera.main.transform;
		
		if (timer >= timeBetweenSpawn && ShouldSpawnMoreBits()) {
			// Leftover time, under one spawn interval, carries into the new quad's start position as a
			// fraction of its flight, keeping spacing even when frames are long.
			timer %= timeBetweenSpawn;
			GameObject quad = GetQuadOrMakeNew();
			bitQuads.Add(new GameObjectAndFloat(quad, timer / fullMovementTime));
			Material bitMaterial = bitMaterials[UnityEngine.Random.Range(0, bitMaterials.Length)];
			quad.renderer.material = bitMaterial;
			quad.renderer.material.SetTintColor(quad.renderer.material.GetTintColor().ColorWithAlpha(alpha));
		}
		
		// set then clear animating quads
		bitQuads.RemoveAll(
			delegate(GameObjectAndFloat bitQuad) {
				// shift distance
				bitQuad.FloatVal += Time.deltaTime * (1 / fullMovementTime);
				if (bitQuad.FloatVal >= 1) {
					// disable, and pool if no longer being used
					bitQuad.GameObj.SetActive(false);
					spareBitQuads.Add(bitQuad);
					return true;
				}
				
				bitQuad.GameObj.transform.position = Vector3.Lerp(
					fromTransform.position, toTransform.position, bitQuad.FloatVal);
				bitQuad.GameObj.transform.LookAt(cameraTrans.position);
				bitQuad.GameObj.transform.up = cameraTrans.up; // face towards the camera
				return false;
			});
		lineRenderer.SetPosition(0, fromTransform.position);
		lineRenderer.SetPosition(1, toTransform.position);
	}
	
	private GameObject GetQuadOrMakeNew() {		
		if (spareBitQuads.Count == 0) {
			return Instantiate(quadPrefab) as GameObject;
		} else {
			// enable and reuse a old game object -- note we're performing this next to disable it in the
			// Update method for performance
			GameObjectAndFloat goaf = spareBitQuads[0];
			spareBitQuads.Remove(goaf);
			goaf.GameObj.SetActive(true);
			return goaf.GameObj;
		}
	}
	
	/// <summary>
	/// Determines if we should spawn more bits based on how much time remains in 
	/// getTimeRemaining is set as a delegate.
	/// </summary>
	/// <returns>
	/// True if we should spawn new bits, false otherwise.
	/// </returns>
	private bool ShouldSpawnMoreBits() {
		if (getTimeRemaining != null) {
			float timeRemaining = getTimeRemaining();
			
			// A bit spawned now needs fullMovementTime to arrive; with less time left than that it
			// could not finish, so none is spawned.
			if (timeRemaining < fullMovementTime) {
				return false; // don't spawn particles, we're probably tearing down and the bits those animate towards are disappearing
			}
		}
		return true;
	}
}
