/*
 * Records the object's ground-plane path while a level plays and packs it into bytes. Each frame
 * in which the object has moved farther than the threshold from the last sample adds the level
 * timer's time with its x and z, and GetByteArray writes them out as time, x, z float triples.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelPathRecorder : MonoBehaviour {

	private List<float> timeValues;
	private List<Vector2> posValues;
	
	private float threshold = 0.05f;
	private float maxRecordingTime = 600f;
	private Vector3 prevPos;
	private float thresholdSqr;
	
	private Transform t;
	private GameTimer timer;
	
	void Awake()
	{
		timeValues = new List<float>(3600);
		posValues = new List<Vector2>(3600);
		thresholdSqr = threshold * threshold;
		t = this.transform;
	}
	
	// Use this for initialization
	void Start ()
	{
		timer = GameManager.Instance.ActiveLevelPlayer.Timer;
	}
	
	// Update is called once per frame
	void Update () {
		if((t.position - prevPos).sqrMagnitude > thresholdSqr)
		{
			timeValues.Add(timer.Time);
			posValues.Add(new Vector2(t.position.x, t.position.z));
			
			prevPos = t.position;
		}
	}
	
	public byte[] GetByteArray()
	{
		// Three floats per sample, because both lists always grow together: 2 samples give 6
		// floats, copied into 24 bytes.
		float[] floats = new float[(timeValues.Count) + (posValues.Count * 2)];
	
		for(int i = 0; i < timeValues.Count; ++i)
		{
			floats[i*3] = timeValues[i];
			floats[i*3+1] = posValues[i].x;
			floats[i*3+2] = posValues[i].y;
		}
		
		byte[] bytes = new byte[floats.Length * 4];
		System.Buffer.BlockCopy(floats, 0, bytes, 0, bytes.Length);

		Debug.Log("LevelPathRecorder: Stored " + timeValues.Count + " data points.");
		
		return bytes;
	}
}
