/*
 * Clips play one-shot on three sources, menu, effects and voices, each scaled by its own volume
 * field, and each frame the music source of GameManager takes bgmVol. Instance finds the component
 * in the scene on first use and keeps it.
 */
using System;
using UnityEngine;

// The game's sounds: menu sounds, effects and voices, each at its own volume (saved by ProfileManager), and the
// music volume, which GameManager's music source follows.
[Serializable]
public class AudioManager : MonoBehaviour
{
	[NonSerialized]
	private static AudioManager instance;

	public float fxVol = 0.3f;
	public float menuVol = 0.3f;
	public float voiceVol = 0.3f;
	public float bgmVol = 0.3f;

	public AudioSource menuSource;
	public AudioSource fxSource;
	public AudioSource voiceSource;

	// menu sounds
	public AudioClip errorClip;
	public AudioClip upgradeClip;
	public AudioClip upgradeMaxClip;
	public AudioClip menuPush;
	public AudioClip menuPull;
	public AudioClip liftUp;
	public AudioClip liftDown;
	public AudioClip depart;
	public AudioClip depart2;
	public AudioClip rankUp;
	// voices and effects
	public AudioClip[] catAngry = new AudioClip[1];
	public AudioClip[] explosions = new AudioClip[0];

	public static AudioManager Instance()
	{
		if (instance == null)
			instance = FindObjectOfType(typeof(AudioManager)) as AudioManager;
		return instance;
	}

	public virtual void Awake()
	{
		// Any source not set in the inspector is added to this GameObject, so the play methods can
		// use all three sources without a check.
		if (menuSource == null)
			menuSource = gameObject.AddComponent<AudioSource>();
		if (fxSource == null)
			fxSource = gameObject.AddComponent<AudioSource>();
		if (voiceSource == null)
			voiceSource = gameObject.AddComponent<AudioSource>();
	}

	public virtual void Update()
	{
		GameManager gm = GameManager.Instance();
		// Both the manager and its music source are checked every frame, so scenes without music
		// are skipped.
		if (gm != null && gm.bgm != null)
			gm.bgm.volume = bgmVol;
	}

	public virtual void PlaySound(AudioClip _clip)
	{
		Play(menuSource, _clip, menuVol);
	}

	public virtual void PlaySFX(AudioClip _clip)
	{
		Play(fxSource, _clip, fxVol);
	}

	public virtual void PlayVoice(AudioClip _clip)
	{
		Play(voiceSource, _clip, voiceVol);
	}

	public virtual void PlayExplosion()
	{
		// An empty array plays nothing; the int Random.Range excludes its upper bound, so a list
		// of 3 gives an index of 0, 1 or 2.
		if (explosions.Length > 0)
			PlaySFX(explosions[UnityEngine.Random.Range(0, explosions.Length)]);
	}

	void Play(AudioSource _source, AudioClip _clip, float _volume)
	{
		// A missing clip or a volume of 0 or less plays nothing, so a volume of 0 mutes that
		// channel.
		if (_clip != null && _volume > 0)
			_source.PlayOneShot(_clip, _volume);
	}
}
