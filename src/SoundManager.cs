/*
 * Keeps one persistent audio manager that owns the game's music and sound-effect sources. Awake
 * loads the on/off settings from PlayerPrefs and mutes the two main sources to match. The toggle
 * methods flip a mute, save the new value and refresh the map or game-board icon. Music changes go
 * through the SwitchMusic coroutine, which fades musicSource out and back up to the volume
 * captured in Awake. The Play...Music methods stop a running fade and restore that volume first,
 * so only one fade touches the volume at a time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

public class SoundManager : MonoBehaviour
{
	public static SoundManager ins;
	/// <summary>
	/// Music setting as stored in PlayerPrefs under "Music": 1 means on and 0 means muted.
	/// </summary>
	private int music;
	/// <summary>
	/// Sound-effect setting stored under "SoundEffect", with the same 0/1 meaning.
	/// </summary>
	private int soundEffect;

	public AudioSource musicSource;
	public AudioSource soundEffectSource;

	[Header("Audio Source")]
	public AudioSource uiOpenAudio;
	public AudioSource uiCloseAudio;
    public AudioSource vaseAudio;
    public AudioSource jarAudio;

	[Header("Group Mixer")]
	public AudioMixerGroup zuperMixer;
	public AudioMixerGroup zoony_zuperMixer;
	public AudioMixerGroup soundEffectsMixer;

	[Header("Music")]
	public AudioClip mapMusic;
	public AudioClip gameboardMusic;
	public AudioClip newZuperMusic;

	[Header("Other")]
	public AudioClip vaseEffect;
    public AudioClip chainEffect;
    public AudioClip jarEffect;

	[Header("UI")]
	public AudioClip winMusic;
	public AudioClip loseMusic;
	public AudioClip popUpUISound;
	public AudioClip clickOff;
	public AudioClip clickOn;

	[Header("Zoony")]
	public AudioClip selectZoonySound;
	public AudioClip zoonyCanNotMoveSound;
	public AudioClip zoonySpawnSound;
	public AudioClip shortMatch;
	public AudioClip longMatch;
	public AudioClip rightFootMove;
	public AudioClip leftFootMove;
	public AudioClip cheeringSound;

	[Header("Zuper")]
	public AudioClip zuperSlideIn;
	public AudioClip zuperSlideOut;
	public AudioClip zuperZoonyStaffRaise;
	public AudioClip zuperMoveSound;

	public AudioClip whiteZuper;
	public AudioClip greenZuper;
	public AudioClip blueZuper;
	public AudioClip brownZuper;
	public AudioClip purpleZuper;

	Coroutine musicCoroutine;

	private bool isNewZuperMusicPlayed = false;

	/// <summary>
	/// Music volume read in Awake; every fade climbs back to it, and an interrupted fade is reset
	/// to it.
	/// </summary>
	private float currentVolume;

	[Range(0, 1)]
	public float timeToSwichMusic;
	/// <summary>
	/// True while SwitchMusic runs, so a new music request can stop that fade and put the volume
	/// back first.
	/// </summary>
	private bool isSwitchMusicWorking = false;
	
	/// <summary>
	/// True when music is muted, not when it is on, because music holds 0 for muted; GetSound works
	/// the same way.
	/// </summary>
	public bool GetMusic
    {
		get { return music == 0; }
    }
	public bool GetSound
    {
		get { return soundEffect == 0; }
    }

	void Awake()
	{
		// The first instance survives scene loads, and any later copy destroys its own GameObject.
		if (ins == null)
		{
			DontDestroyOnLoad(this.gameObject);
			ins = this;
		}
		else if (ins != this)
		{
			Destroy(this.gameObject);
		}

		// A missing key defaults to on and is written back, so later reads find a stored value.
		if (!PlayerPrefs.HasKey("Music"))
		{
			music = 1;

			PlayerPrefs.SetInt("Music", music);
		}
		else
		{
			music = PlayerPrefs.GetInt("Music");
		}
		if (!PlayerPrefs.HasKey("SoundEffect"))
		{
			soundEffect = 1;

			PlayerPrefs.SetInt("SoundEffect", soundEffect);
		}
		else
		{
			soundEffect = PlayerPrefs.GetInt("SoundEffect");
		}

		musicSource.mute = music == 0;
		soundEffectSource.mute = soundEffect == 0;

		// Read after the mute flags are set; this is the level that fades return to.
		currentVolume = musicSource.volume;
	}

	void Start()
	{
		// Runs in Start, after Awake, so the icons show the mute state that was loaded from
		// PlayerPrefs.
		UIMapController.ins.MusicIcon(musicSource.mute);
		UIMapController.ins.SoundIcon(soundEffectSource.mute);
	}

	#region Mute And Unmute Specific Music
	/// <summary>
	/// Map-screen toggle: flips the mute, plays the open click when muting or the close click when
	/// unmuting, saves 0 or 1, and updates UIMapController's icon. The _GameBoard versions do the
	/// same but update UI_Manager_script instead.
	/// </summary>
	public void SetMuteForMusicSource_Map()
	{
		musicSource.mute = !musicSource.mute;

		if (musicSource.mute)
		{
			music = 0;

			PlayOpenUI();

			PlayerPrefs.SetInt("Music", music);
		}
		else
		{
			music = 1;

			PlayCloseUI();

			PlayerPrefs.SetInt("Music", music);
		}

		UIMapController.ins.MusicIcon(musicSource.mute);
	}

	public void SetMuteForSoundEffectSource_Map()
	{
		soundEffectSource.mute = !soundEffectSource.mute;

		if (soundEffectSource.mute)
		{
			soundEffect = 0;

			PlayOpenUI();

			PlayerPrefs.SetInt("SoundEffect", soundEffect);
		}
		else
		{
			soundEffect = 1;

			PlayCloseUI();

			PlayerPrefs.SetInt("SoundEffect", soundEffect);
		}

		UIMapController.ins.SoundIcon(soundEffectSource.mute);
	}

	public void SetMuteForMusicSource_GameBoard()
	{
		musicSource.mute = !musicSource.mute;

		if (musicSource.mute)
		{
			music = 0;

			PlayOpenUI();

			PlayerPrefs.SetInt("Music", music);
		}
		else
		{
			music = 1;

			PlayCloseUI();

			PlayerPrefs.SetInt("Music", music);
		}

		UI_Manager_script.ins.MusicIcon(musicSource.mute);
	}

	public void SetMuteForSoundEffectSource_GameBoard()
	{
		soundEffectSource.mute = !soundEffectSource.mute;

		if (soundEffectSource.mute)
		{
			soundEffect = 0;

			PlayOpenUI();

			PlayerPrefs.SetInt("SoundEffect", soundEffect);
		}
		else
		{
			PlayCloseUI();

			soundEffect = 1;

			PlayerPrefs.SetInt("SoundEffect", soundEffect);
		}

		UI_Manager_script.ins.SoundIcon(soundEffectSource.mute);
	}

	#endregion

	#region Switch Music
	/// <summary>
	/// Any fade in progress is stopped and the volume reset before the new fade starts, so two
	/// coroutines never change musicSource.volume at once.
	/// </summary>
	public void PlayMapMusic()
	{

		if (isSwitchMusicWorking)
		{
			StopCoroutine(musicCoroutine);
			musicSource.volume = currentVolume;
		}

		musicCoroutine = StartCoroutine(SwitchMusic(mapMusic));
	}

	public void PlayGameBoardMusic()
	{
		if (isSwitchMusicWorking)
		{
			StopCoroutine(musicCoroutine);
			musicSource.volume = currentVolume;
		}

		musicCoroutine = StartCoroutine(SwitchMusic(gameboardMusic));
	}

	/// <summary>
	/// Switches without a fade: the clip starts at once, at whatever volume the source has.
	/// </summary>
	public void PlayNewZuperMusic()
	{
		if (isSwitchMusicWorking)
		{
			StopCoroutine(musicCoroutine);
			musicSource.volume = currentVolume;
		}

		musicSource.clip = newZuperMusic;
		musicSource.Play();
	}

	/// <summary>
	/// Waits for the length of the clip now on musicSource, then fades to map music.
	/// </summary>
	IEnumerator ChangeFromNewZuperToMapMusic()
	{
		yield return new WaitForSeconds(musicSource.clip.length);

		PlayMapMusic();
	}

	public void ChangeFromNewZuperToMapMusicTest()
	{
		PlayMapMusic();
	}
	#endregion

	#region Sounds Other
	public void PlayVaseSound()
	{
		// Plays on vaseAudio rather than soundEffectSource, so soundEffectSource.mute does not
		// silence it; the jar sound works the same way.
		vaseAudio.PlayOneShot(vaseEffect);
	}
	public void PlayChainSound()
	{
		soundEffectSource.PlayOneShot(chainEffect);
	}
	public void PlayJarSound()
	{
		jarAudio.PlayOneShot(jarEffect);
	}
	#endregion

	#region Win Lose Music
	/// <summary>
	/// Coroutine that callers must start with StartCoroutine. It plays the win clip and stops
	/// musicSource after the clip's length; it does not restart background music.
	/// </summary>
	public IEnumerator PlayWinMusic()
	{
		musicSource.clip = winMusic;
		musicSource.Play();

		yield return new WaitForSeconds(musicSource.clip.length);

		musicSource.Stop();
	}

	public IEnumerator PlayLoseMusic()
	{
		musicSource.clip = loseMusic;
		musicSource.Play();

		yield return new WaitForSeconds(musicSource.clip.length);

		musicSource.Stop();
	}
	#endregion
	#region Zoony Match Sound
	public void PlayShortMatchZoony()
	{
		soundEffectSource.PlayOneShot(shortMatch);
	}

	public void PlayLongMatchZoony()
	{
		soundEffectSource.PlayOneShot(longMatch);
	}

	public void PlayPopUpUI()
	{
		soundEffectSource.PlayOneShot(popUpUISound);
	}

	/// <summary>
	/// The clicks play on uiOpenAudio and uiCloseAudio, not on soundEffectSource, so toggling
	/// soundEffectSource.mute does not silence them.
	/// </summary>
	public void PlayOpenUI()
	{
		uiOpenAudio.PlayOneShot(clickOn);
	}

	public void PlayCloseUI()
	{
		uiCloseAudio.PlayOneShot(clickOff);
	}
	#endregion
	#region Zuper Zoony Staff Raise Sound
	public void TurnOnZuperZoonyStaffRaiseSound()
	{
		// Plays only when a current zuper exists and sound effects are on (GetSound is true when
		// they are muted). That zuper must carry a ZuperAudioSourceManager.
		if (LevelController.ins.CurrentZuperZoonyPro != null && !ins.GetSound)
		{
			LevelController.ins.CurrentZuperZoonyPro.GetComponent<ZuperAudioSourceManager>().zuperZoonyAudio.Play();
		}
	}

	public void TurnOffZuperZoonyStaffRaiseSound()
	{
		// Stops the sound whatever the sound setting is, so a sound that started before muting can
		// still be cut off.
		if (LevelController.ins.CurrentZuperZoonyPro != null)
		{
			LevelController.ins.CurrentZuperZoonyPro.GetComponent<ZuperAudioSourceManager>().zuperZoonyAudio.Stop();
		}
	}
	#endregion

	/// <summary>
	/// Steps the volume down by timeToSwichMusic each frame (WaitForSeconds(0) yields about one
	/// frame), swaps in the clip at volume 0, waits 0.5 s, then steps back up to currentVolume.
	/// Example: a step of 0.25 from volume 1 takes four frames down and four up. The assignments
	/// after each loop snap the volume to 0 or currentVolume in case a step overshoots.
	/// </summary>
	public IEnumerator SwitchMusic(AudioClip music)
	{
		isSwitchMusicWorking = true;
		var volume = musicSource.volume;

		while (musicSource.volume > 0)
		{
			musicSource.volume -= timeToSwichMusic;
			yield return new WaitForSeconds(0.0f);
		}

		musicSource.volume = 0;
		musicSource.clip = music;
		musicSource.Play();

		yield return new WaitForSeconds(0.5f);

		while (musicSource.volume < currentVolume)
		{
			musicSource.volume += timeToSwichMusic;
			yield return new WaitForSeconds(0.0f);
		}

		musicSource.volume = currentVolume;
		isSwitchMusicWorking = false;
	}

	/// <summary>
	/// Routes soundEffectSource through soundEffectsMixer; this method does not apply the other
	/// mixer groups.
	/// </summary>
	public void SetSoundEffectMixer()
    {
		soundEffectSource.outputAudioMixerGroup = soundEffectsMixer;
    }

}
