using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

/// <summary>
/// Door key represents a door control in the level, where if you
/// linger for secondsToOpen seconds in it, then it unlocks a door.
/// </summary>
public class DoorKey : MonoBehaviour, IGMEventListener, IResettable, ISaveRestorable {

    public MeshRenderer doorKeyMeshRenderer;
    public MeshRenderer doorKeyTimerRenderer;
    public GameObject doorKeyGlow;
    public BitStreamAnimation bitStreamAnimation;
	
	public float secondsWithinRange;
	public bool playerWithinRange;
	public Guid doorGuid;
	
	public const string DOOR_KEY_ACQUIRED_EVENT = "EVENT_DOOR_KEY_ACQUIRED";
	public const string DOOR_KEY_START_EVENT = "EVENT_DOOR_KEY_START";
	public const string DOOR_KEY_RESET = "EVENT_DOOR_KEY_RESET";
	
	/// <summary>
	/// Gets or sets the color of the key.
	/// </summary>
	/// <value>
	/// The color of the key.
	/// </value>
	public Color keyColor;
	public Color KeyColor {
		get { return keyColor; }
		set {
			if (keyColor != value) {
				keyColor = value;
				doorKeyMeshRenderer.material.color = keyColor;
				doorKeyTimerRenderer.material.SetColor("_Emission", keyColor);
				bitStreamAnimation.LineRendererColor = keyColor;
				Color halfTransparent = keyColor;
				halfTransparent.a = 0.5f;
				doorKeyGlow.renderer.material.SetColor("_TintColor", halfTransparent);
			}
		}
	}
	
	private AudioSource audioSource;
	private AudioClip sniffingClip;
	private AudioClip successClip;
	private AudioClip failureClip;
	
	/// <summary>
	/// Gets or sets how long a player must stay inside for before
	/// the key has finished processing.  Measured in seconds
	/// </summary>
	public float SecondsToSteal { get; set; }
	
	/// <summary>
	/// Gets or sets whether the player has stolen the door already.
	/// </summary>
	/// <value>
	/// Boolean flag
	/// </value>
	public bool HasBeenStolen {	get; set; }
	
	/// <summary>
	/// Gets or sets the door coordinates that will unlock whenever this
	/// door key has acquired enough passcodes.
	/// </summary>
	/// <value>
	/// A list of XY coordinates
	/// </value>
	public List<KeyValuePair<int, int>> DoorCoordinates { get; set; }
	
	/// <summary>
	/// Gets or sets the seconds within a colliding player's range.
	/// </summary>
	/// <value>
	/// A number measured in seconds.
	/// </value>
	public float SecondsWithinRange {
		get { return secondsWithinRange; }
		set {
			// Setting the same value skips the material update; SecondsToSteal must be nonzero for
			// the division.
			if (secondsWithinRange != value) {
				secondsWithinRange = value;
				// The timer fills from cutoff 1.0 down to 0.02, so at 1.5 of 3 seconds the cutoff
				// is 0.51; the 0.98 factor keeps it from reaching zero.
				float alphaCutoff = 1.0f - (secondsWithinRange / SecondsToSteal) * 0.98f;
				doorKeyTimerRenderer.material.SetFloat("_Cutoff", alphaCutoff);
			}
		}
	}
	
	private float doorKeyGlowSize;
	private bool playerCaught;
	
	/// <summary>
	/// Awake is called when the script instance is being loaded.
	/// </summary>
	private void Awake() {
		doorGuid = Guid.NewGuid();
		secondsWithinRange = 0;
		playerWithinRange = false;
		DoorCoordinates = new List<KeyValuePair<int, int>>();
		
		// Assigned after the field defaults, so the setter's change check passes and the
		// renderers, line and glow all get tinted.
		KeyColor = Color.magenta;
		SecondsToSteal = 3f;
		HasBeenStolen = false;
	
		// The bit stream stops spawning when less than a full bit flight time remains before the
		// key is stolen.
		bitStreamAnimation.getTimeRemaining += GetTimeRemaining;
		
		audioSource = gameObject.AddComponent<AudioSource>();
		sniffingClip = Resources.Load("SFX/doorkey_sniffing", typeof(AudioClip)) as AudioClip;
		successClip = Resources.Load("SFX/doorkey_success", typeof(AudioClip)) as AudioClip;
		failureClip = Resources.Load("SFX/doorkey_failure", typeof(AudioClip)) as AudioClip;
		
		GameManager.Instance.RegisterIGMEventListener(this);
	}
	
	/// <summary>
	/// Start is called just before any of the Update methods is called the first time.
	/// </summary>
	private void Start() {
		GameManager.Instance.FireEventWithName(DOOR_KEY_START_EVENT, new object[] {this});
	}
	
	/// <summary>
	/// This function is called when the MonoBehaviour will be destroyed.
	/// </summary>
	private void OnDestroy() {
		GameManager.DeregisterIGMEventListener(this);
	}
	
	/// <summary>
	/// Update is called once per frame.
	/// </summary>
	private void Update() {
		if (playerCaught) {
			// After capture or a win the stream fades at 5 alpha per second, about 0.2 seconds
			// from full.
			bitStreamAnimation.Alpha -= 5 * Time.deltaTime;
		}
		
		if (!HasBeenStolen) {
			
			// update door key bounce
			doorKeyGlowSize = 10.0f + Mathf.Sin(Time.timeSinceLevelLoad * 4f);
			
			// if we're active, and not in HasBeenStolen state
			if (playerWithinRange) {
				// This check comes before the time update, so the steal fires one frame after the
				// timer reaches its limit, and the duration is capped so it never goes beyond.
				if (secondsWithinRange >= SecondsToSteal) {
					HasBeenStolen = true;
					UpdateParticleRendering();
					GameManager.Instance.FireEventWithName(DOOR_KEY_ACQUIRED_EVENT, new System.Object[] {this});
					PlaySuccessAudio();
					doorKeyTimerRenderer.material.SetFloat("_Cutoff", 1.0f);
				}
			
				SecondsWithinRange = Mathf.Min(SecondsWithinRange + Time.deltaTime, SecondsToSteal);	
				
				// Each frame's fade-in is capped at 0.1, so a long frame cannot jump the stream to
				// full brightness.
				bitStreamAnimation.Alpha += Mathf.Min(5 * Time.deltaTime, 0.1f);
			} else {
				// Leaving the range drains progress at the same rate it was gained, never below
				// zero.
				SecondsWithinRange = Mathf.Max(SecondsWithinRange - Time.deltaTime, 0);
				
				bitStreamAnimation.Alpha -= 5 * Time.deltaTime;
			}
			
		} else {
			
			// update door key glow
			doorKeyGlowSize -= Time.deltaTime * 5;
			// The glow shrinks at 5 units per second after capture and stops at zero.
			doorKeyGlowSize = Mathf.Max(0, doorKeyGlowSize);
			bitStreamAnimation.Alpha -= 5 * Time.deltaTime;
		}
		
		if (doorKeyGlow != null) {
			doorKeyGlow.transform.localScale = Vector3.one * doorKeyGlowSize;
		}
	}
	
	/// <summary>
	/// Sent when an incoming collider makes contact with this object's collider.
	/// </summary>
	/// <param name='other'>
	/// The Collider entering the trigger.
	/// </param>
	public void OnTriggerEnter(Collider other) {
		if (other.gameObject.layer == LayerMask.NameToLayer("Player")) {
			playerWithinRange = true;
			PlayerCharacter playerCharacter = other.gameObject.GetComponent<PlayerCharacter>();
			
			bitStreamAnimation.fromTransform = transform;
			// Needs a PlayerCharacter on the player-layer collider; without one this line throws.
			bitStreamAnimation.toTransform = playerCharacter.satchelTransform;
			
			UpdateParticleRendering();
			
			if (!HasBeenStolen) {
				PlaySniffingAudio();
			}
		}
	}
	
	/// <summary>
	/// Sent when a collider on another object stops touching this object's collider.
	/// </summary>
	/// <param name='other'>
	/// The Collider leaving the trigger.
	/// </param>
	public void OnTriggerExit(Collider other) {
		if (other.gameObject.layer == LayerMask.NameToLayer("Player")) {
			playerWithinRange = false;
			UpdateParticleRendering();
			
			if (!HasBeenStolen) {
				PlayFailureAudio();
			}
		}
	}
	
	private void UpdateParticleRendering() {
	}
	
	private float GetTimeRemaining() {
		return SecondsToSteal - secondsWithinRange;
	}
	
	#region ISaveRestorable Implementation
	
	public string XMLElementName() {
		return "DoorKey";
	}
	
	public GameObject prefabObject() {
		return null;
	}

	public void ToXML(XmlDocument doc, XmlElement parent) {
		XmlElement doorKeyElt = doc.CreateElement("DoorKey");
		parent.AppendChild(doorKeyElt);
		doorKeyElt.SetAttribute("guid", doorGuid.ToString());
		doorKeyElt.SetAttribute("secondsToSteal", SecondsToSteal.ToString());
		doorKeyElt.SetAttribute("r", KeyColor.r.ToString());
		doorKeyElt.SetAttribute("g", KeyColor.g.ToString());
		doorKeyElt.SetAttribute("b", KeyColor.b.ToString());
		doorKeyElt.SetAttribute("a", KeyColor.a.ToString());
		
		foreach (KeyValuePair<int, int> kvp in DoorCoordinates) {
			XmlElement xyElt = doc.CreateElement("DoorTile");
			doorKeyElt.AppendChild(xyElt);
			xyElt.SetAttribute("x", kvp.Key.ToString());
			xyElt.SetAttribute("y", kvp.Value.ToString());
		}
	}

	public void FromXML(XmlElement elt, TiledLevel tiledLevel) {

		if (elt.Name != "DoorKey") {
			throw new System.Exception("DoorKey: Invalid XML element " + elt.Name);
		}
		
		KeyColor = new Color(
			float.Parse(elt.Attributes["r"].Value),
			float.Parse(elt.Attributes["g"].Value),
			float.Parse(elt.Attributes["b"].Value),
			float.Parse(elt.Attributes["a"].Value));
		
		// Every child node is taken as a door tile; one without x and y attributes throws.
		foreach (XmlNode child in elt.ChildNodes) {
			int x = int.Parse(child.Attributes["x"].Value);
			int y = int.Parse(child.Attributes["y"].Value);
			// Tiles are appended to the existing list, so loading twice duplicates them.
			DoorCoordinates.Add(new KeyValuePair<int, int>(x, y));	
		}
		
		XmlAttribute secondsToStealAttr = elt.Attributes["secondsToSteal"];
		if (secondsToStealAttr != null) {
			SecondsToSteal = float.Parse(secondsToStealAttr.Value);
		}
	}

	#endregion
	
	#region IResettable Implementation
		/// <summary>
	/// Resets this instance to its original state.
	/// </summary>
	public void Reset() {
		// The field is cleared directly and then through the property, whose change check would
		// otherwise skip updating the cutoff.
		secondsWithinRange = 0;
		playerWithinRange = false;
		HasBeenStolen = false;
		
		doorKeyMeshRenderer.material.color = KeyColor;
		UpdateParticleRendering();
		
		bitStreamAnimation.Alpha = 0;
		
		SecondsWithinRange = 0;
		doorKeyTimerRenderer.material.SetFloat("_Cutoff", 1.0f);
		
		playerCaught = false;
		
		GameManager.Instance.FireEventWithName(DOOR_KEY_RESET, new object[] {this});
		StopAudio();
	}

	#endregion

	#region IGMEventListener Implementation

	public void EventFired(GMEvent e) {
		// Both caught and won silence the key and block later sounds until Reset clears
		// playerCaught.
		if (e.EventType == "PlayerCaught") {
			StopAudio();
			playerCaught = true;
		}
		if (e.EventType == "LevelWon") {
			StopAudio();
			playerCaught = true;
		}
	}

	#endregion
	#region AudioSFX

	private void PlaySniffingAudio() {
		if (playerCaught) {
			return;
		}
		
		audioSource.loop = true;
		audioSource.panLevel = 0.0f;
		audioSource.clip = sniffingClip;
		// The looping sniffing sound plays at half the volume of the one-shot result sounds.
		audioSource.volume = 0.15f;
		audioSource.Play();
	}

	private void PlaySuccessAudio() {
		if (playerCaught) {
			return;
		}
		
		audioSource.loop = false;
		audioSource.panLevel = 0.0f;
		audioSource.clip = successClip;
		audioSource.volume = 0.3f;
		audioSource.Play();
	}
	
	private void PlayFailureAudio() {
		if (playerCaught) {
			return;
		}
		
		audioSource.loop = false;
		audioSource.panLevel = 0.0f;
		audioSource.clip = failureClip;
		audioSource.volume = 0.3f;
		audioSource.Play();
	}
	
	private void StopAudio() {
		if (audioSource.isPlaying) {
			audioSource.Stop();
		}
	}
	#endregion
}
