/*
 * Persistent audio player. The first instance survives scene loads, and later ones destroy
 * themselves. It plays looping background music on a source created at start, and sound effects
 * from a pool of sources that grows as needed. Volumes are loaded after StartDelay seconds. Save
 * writes the volumes, and Undo reloads them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using DG.Tweening;
using UniRx;
using UnityEngine;

public class SoundManager : MonoBehaviour {
	private const string SOUND_BGVOL = "BackgroundMusicVolumeTitle";
	private const string SOUND_EFFVOL = "EffectSoundVolumeTitle";

	public static SoundManager Instance;

	public AudioSource BackgroundMusic;
	public AudioClip StartBackgroundMusicAudioClip;
	public MyDictionary dictAudioClipDefault;

	private List<AudioSource> EffectSounds;

	public int StartDelay;

	public float BackgroundMusicVolume {
		get { return BackgroundMusic.volume; }
		set { BackgroundMusic.volume = value; }
	}
	private float effectSoundVolume;
	public float EffectSoundVolume {
		get { return effectSoundVolume; }
		set {
			effectSoundVolume = value;
			foreach(var item in EffectSounds) {
				item.volume = effectSoundVolume;
			}
		}
	}

	// Use this for initialization
	void Start() {
		// Keeps a single instance across scenes; a later copy removes its whole GameObject.
		if(SoundManager.Instance != null) {
			Destroy(this.gameObject);
			return;
		}

		Instance = this;
		GameObject.DontDestroyOnLoad(this.gameObject);
		EffectSounds = new List<AudioSource>();

		// A new source is added at runtime and replaces any source assigned in the inspector.
		BackgroundMusic = this.gameObject.AddComponent<AudioSource>();
		BackgroundMusic.clip = StartBackgroundMusicAudioClip;
		BackgroundMusic.playOnAwake = false;
		BackgroundMusic.loop = true;

		Observable.FromCoroutine(n => Init()).Subscribe().AddTo(this);
	}

	IEnumerator Init() {
		yield return new WaitForSeconds(StartDelay);

		// Defaults are 0.8 for music and 1.0 for effects when nothing is saved.
		BackgroundMusicVolume = SaveHandler.GetSystemData<float>(SOUND_BGVOL, 0.8f);
		EffectSoundVolume = SaveHandler.GetSystemData(SOUND_EFFVOL, 1.0f);

		if(BackgroundMusic.clip != null) {
			BackgroundMusic.Play();
		}
	}

	public void Save() {
		SaveHandler.SetSystemData(SOUND_BGVOL, BackgroundMusicVolume);
		SaveHandler.SetSystemData(SOUND_EFFVOL, EffectSoundVolume);
		SaveHandler.ApplyChangesToDatabase();
	}

	/// <summary>
	/// Discards unsaved volume changes by reloading the last saved values.
	/// </summary>
	public void Undo() {
		BackgroundMusicVolume = SaveHandler.GetSystemData<float>(SOUND_BGVOL, 0.8f);
		EffectSoundVolume = SaveHandler.GetSystemData(SOUND_EFFVOL, 1.0f);
	}

	public async void PlayBackgroundMusic(AudioClip clip, float fadeTime = 0f) {
		// Fades out, swaps the clip, then fades back to the volume read at the start; a fadeTime
		// of 0.5 waits 500 ms each way, and 0 switches at once.
		float volume = BackgroundMusicVolume;

		BackgroundMusic.DOFade(0f, fadeTime);
		await Task.Delay(Mathf.CeilToInt(fadeTime * 1000));

		BackgroundMusic.clip = clip;
		BackgroundMusic.Play();
		BackgroundMusic.DOFade(volume, fadeTime);

		await Task.Delay(Mathf.CeilToInt(fadeTime * 1000));
	}

	public void StopBackgroundMusic() {
		this.BackgroundMusic.Stop();
	}

	public void PlaySoundEffect(AudioClip clip, bool isLooping = false) {
		AudioSource availableAS;
		// Reuses the first idle source; otherwise a new one is added and kept, so the pool never
		// shrinks.
		if(EffectSounds.Any(n => !n.isPlaying)) {
			availableAS = EffectSounds.First(n => !n.isPlaying);
		}
		else {
			availableAS = this.gameObject.AddComponent<AudioSource>();
			availableAS.playOnAwake = false;
			EffectSounds.Add(availableAS);
		}

		availableAS.clip = clip;
		availableAS.volume = EffectSoundVolume;
		availableAS.Play();
		availableAS.loop = isLooping;
	}

	public void PlaySoundEffect(AudioTypeDefault audioTypeDefault) {
		AudioClip clip = null;
		dictAudioClipDefault.TryGetValue(audioTypeDefault, out clip);
		if(clip != null) {
			PlaySoundEffect(clip, false);
		}
	}

	public void PlayButtonSound() {
		PlaySoundEffect(AudioTypeDefault.Audio_Click);
	}

	public void StopPlayingSoundEffect(AudioClip clip, float fadeTime = 0f) {
		foreach(var item in EffectSounds.Where(n => n.clip == clip)) {
			// Each source playing this clip fades to 0 and is stopped when its tween is killed.
			item.DOFade(0, fadeTime).OnKill(() => { item.Stop(); });
		}
	}

	[System.Serializable]
	public class MyDictionary : SerializableDictionary<AudioTypeDefault, AudioClip> { }

	public void Mute() {
		// Each volume toggles on its own: any nonzero value goes to 0 and 0 goes to 1, so a level
		// such as 0.8 is not restored.
		BackgroundMusicVolume = BackgroundMusicVolume == 0 ? 1 : 0;
		EffectSoundVolume = EffectSoundVolume == 0 ? 1 : 0;

		Save();
	}
}
