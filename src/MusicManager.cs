using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// MusicManager provides interfaces for playing music.  It is a singleton so
/// it can be called at any time during a liftoff.  It can be instantiated in 
/// any scene.
/// </summary>
public class MusicManager : MonoBehaviour, IGMEventListener {
	
	/// <summary>
	/// Parallel to sfxVolumes by index; both lists must be added to and removed from together.
	/// </summary>
	private List<AudioSource> sfxSources;
	private List<float> sfxVolumes;
	public AudioClip[] sfx;

	// Singleton, instantiated on first use
	private static MusicManager instance = null;
	
	// Audio source handles volume
	private AudioSource musicSource;
	
	private bool fadeOut;
	private float fadeSpeed = 1.0f;
	private string fadeToTrack;
	private float unscaledVolume = 1.0f;
	private float volumeScale = 1.0f;

	/// <summary>
	/// Volume property between [0, 1] that scales MusicManager
	/// playback and its effects.
	/// </summary>
	public float Volume {
		get { return volumeScale; }
		set {
			volumeScale = Mathf.Clamp01(value);
			SetVolume(this.unscaledVolume);
		}
	}

	// Singleton
	public static MusicManager Instance {
		get { 
			// Prefers an existing manager in the scene; a new one is created only when none is
			// found, and only that one survives scene loads.
			if (instance == null) {
				MusicManager possibleManager = FindObjectOfType(typeof(MusicManager)) as MusicManager;
				if (possibleManager != null) {
					instance = possibleManager;
				}
				else {
					GameObject manager = new GameObject("_MusicManager");
					instance = manager.AddComponent("MusicManager") as MusicManager;
					// We don't destroy this manager
					DontDestroyOnLoad(manager);
				}
			}
			return instance;
		}
	}

	/// <summary>
	/// Awake is called when the script instance is being loaded.
	/// </summary>
	public void Awake() {
		
		this.sfxSources = new List<AudioSource>();
		this.sfxVolumes = new List<float>();
		this.musicSource = this.gameObject.AddComponent("AudioSource") as AudioSource;
		
		GameManager.Instance.RegisterIGMEventListener(this);
		
		// by default, music volume is 100%
		SetVolume(1.0f);
		
		this.sfx = new AudioClip[2];
		this.sfx[0] = Resources.Load("SFX/pickup_alt") as AudioClip;
		this.sfx[1] = Resources.Load("SFX/gruntsound") as AudioClip;
	}

	#region GMEventListener implementation
	/// <summary>
	/// Receive IGMEvents fired through the GameManager.
	/// </summary>
	/// <param name='e'>
	/// An IGMEvent object.
	/// </param>
	public void EventFired(GMEvent e) {
		// The argument type must match exactly; a boxed int or double is ignored for FadeOutMusic.
		if (e.EventType == "PlayMusic" &&
			e.EventArgs.Length == 1 && e.EventArgs[0].GetType() == typeof(string)) {
			PlayMusic((string)e.EventArgs[0]);
		}
		 else if (e.EventType == "StopMusic") {
			StopMusic();
		}
		else if (e.EventType == "FadeOutMusic" &&
			e.EventArgs.Length == 1 && e.EventArgs[0].GetType() == typeof(float)) {
			FadeOutMusic((float)e.EventArgs[0]);
		}
	}
	#endregion
	
	/// <summary>
	/// Update is called once per frame.
	/// </summary>
	void Update () {
		// Fading lowers unscaledVolume by fadeSpeed per second, so 1.0 at speed 0.5 reaches zero
		// after about 2 seconds.
		if (this.fadeOut == true) {
			SetVolume(this.unscaledVolume - Time.deltaTime * this.fadeSpeed);
				
			// once we're at 0, close it down
			if (this.unscaledVolume < 0f) {
				this.unscaledVolume = 0f;
				this.musicSource.Stop();
				
				// start the next music if needed
				if (this.fadeToTrack != null) {
					PlayMusic(this.fadeToTrack);
					this.fadeToTrack = null;
				}
				this.fadeOut = false;
			}
		}
		// Finished effect sources are destroyed and removed; i steps back so the element shifted
		// into slot i is not skipped.
		for (int i = 0; i < this.sfxSources.Count; i++) {
			if (!this.sfxSources[i].isPlaying) {
				Destroy(this.sfxSources[i]);
				this.sfxSources.RemoveAt(i);
				this.sfxVolumes.RemoveAt(i);
				i--;
			}
		}
	}
	
	/// <summary>
	/// Plays music for the given track name.
	/// </summary>
	/// <param name='trackName'>
	/// Maps to an audio clip stored as a Unity asset in 
	/// your Resources/Music directory under the asset's name (without extension).
	/// </param>
	public void PlayMusic(string trackName) {
		AudioClip newTrack = Resources.Load("Music/" + trackName) as AudioClip;
		
		// check if null, pass error
		if (newTrack == null) {
			Debug.LogWarning("Attempting to play invalid music track: " + trackName);
			return;
		}
		
		// interrupt music!
		musicSource.Stop();
		
		// reset the volume, pan, and values
		SetVolume(1.0f);
		musicSource.panLevel = 0.0f;
		
		// load the music track
		musicSource.clip = newTrack;
		musicSource.loop = true;
		
		// play the audio and track the name!
		musicSource.Play();
		fadeOut = false;
	}
	
	/// <summary>
	/// Stops the current music
	/// </summary>
	public void StopMusic() {
		
		// stop if its playin
		if (musicSource.isPlaying) {
			musicSource.Stop();
		}
		
		// make sure we're not fading out
		fadeOut = false;
	}
	
	public void FadeOutMusic(float spd) {
		fadeOut = true;
		fadeSpeed = spd;
		fadeToTrack = null;
	}
	
	public void FadeToMusic(string trackName, float spd) {
		
		// if not currently playing music
		if (!musicSource.isPlaying) {
			PlayMusic(trackName);
		} else {
			fadeOut = true;
			fadeSpeed = spd;
			fadeToTrack = trackName;
		}
	}
	
	/// <summary>
	/// Sets the volume of the MusicManager, can be queried through
	/// the Volume property.  Also updates the volume of all sfxs
	/// </summary>
	/// <param name='unscaled'>
	/// Unscaled volume, does not scale with volumeScale property
	/// </param>
	private void SetVolume(float unscaled) {
		this.unscaledVolume = unscaled;
		// Music volume is volumeScale times the unscaled level, so Volume 0.5 with a fade at 0.4
		// plays at 0.2.
		this.musicSource.volume = this.volumeScale * unscaled;
		for (int i = 0; i < this.sfxSources.Count; i++) {
			// Effects keep their own requested volume, scaled by the current volumeScale.
			this.sfxSources[i].volume = this.volumeScale * this.sfxVolumes[i];
		}
	}
	
	public void PlayEffect(string effectName, float effectVolume) {
		if (this.sfx == null) {
			return;
		}
		// Every clip whose name matches starts a source, so duplicate names would play together;
		// an unmatched name plays nothing.
		for (int i = 0; i < this.sfx.Length; i++) {
			// A clip that failed to load is null here, and reading its name would throw.
			if (this.sfx[i].name == effectName) {
				AudioSource audio = gameObject.AddComponent<AudioSource>();
				audio.panLevel = 0.0f;
				audio.clip = this.sfx[i];
				audio.loop = false;
				audio.volume = this.volumeScale * effectVolume;
				audio.Play();
				this.sfxSources.Add(audio);
				this.sfxVolumes.Add(effectVolume);
			}
		}
	}
}
