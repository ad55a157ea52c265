/*
 * Fades an AudioSource towards targetVolume while playing and to silence when stopped. If
 * sleepWhenInactive is set, the GameObject is deactivated once it is silent and stopped. Play
 * reactivates the object and marks the clip as not yet started; the next Update starts the source,
 * and when the source later finishes on its own, isPlaying drops to false.
 */
using UnityEngine;
using Utils;
using Time = UnityEngine.Time;

public class FadingAudioPlayer : MonoBehaviour, IFadingAudioPlayer
{
	public bool fadeAtStart;

	public float fadeDuration = 1f;

	private AudioSource _audioSource;

	private bool _isPlaying;

	private bool _hasPlayed;

	private bool _sleepWhenInactive = true;

	private float _targetVolume = 1f;

	public float fadeSpeed
	{
		get
		{
			// A non-positive duration means an instant change, marked by float.MaxValue, which
			// Update checks for.
			if (!(fadeDuration > 0f))
			{
				return float.MaxValue;
			}
			return 1f / fadeDuration;
		}
		set
		{
			fadeDuration = ((value > 0f) ? (1f / value) : 0f);
		}
	}

	public bool isPlaying => _isPlaying;

	public float volume => _audioSource.volume;

	public float targetVolume
	{
		get
		{
			return _targetVolume;
		}
		set
		{
			_targetVolume = value;
		}
	}

	public AudioClip clip
	{
		get
		{
			return _audioSource.clip;
		}
		set
		{
			_audioSource.clip = value;
		}
	}

	public float time
	{
		get
		{
			return _audioSource.time;
		}
		set
		{
			_audioSource.time = value;
		}
	}

	public float length => _audioSource.clip.length;

	public bool loop
	{
		get
		{
			return _audioSource.loop;
		}
		set
		{
			_audioSource.loop = value;
		}
	}

	public bool sleepWhenInactive
	{
		get
		{
			return _sleepWhenInactive;
		}
		set
		{
			_sleepWhenInactive = value;
			if (!value && !gameObject.activeSelf)
			{
				gameObject.SetActive(value: true);
			}
		}
	}

	public void Play()
	{
		_isPlaying = true;
		_hasPlayed = false;
		gameObject.SetActive(value: true);
	}

	public void Stop()
	{
		_isPlaying = false;
	}

	private void Awake()
	{
		_audioSource = GetComponent<AudioSource>();
		_audioSource.volume = 0f;
	}

	private void Update()
	{
		float destinationVolume = (_isPlaying ? targetVolume : 0f);
		// The volume jumps straight to its goal when fading is instant, or when fadeAtStart is off
		// and playback is still at time 0. Otherwise it moves by fadeSpeed per unscaled second: a
		// duration of 0.5 moves 2 units a second.
		float newVolume = ((fadeSpeed == float.MaxValue || (!fadeAtStart && _audioSource.time == 0f)) ? destinationVolume : Maths.MoveTowards(_audioSource.volume, destinationVolume, fadeSpeed * Time.unscaledDeltaTime));
		_audioSource.volume = newVolume;
		if (!_audioSource.isPlaying && _hasPlayed)
		{
			_isPlaying = false;
		}
		else if (!_hasPlayed && !_audioSource.isPlaying)
		{
			_audioSource.Play();
			_hasPlayed = true;
		}
		if (!_isPlaying && newVolume == 0f && sleepWhenInactive)
		{
			gameObject.SetActive(value: false);
		}
	}
}
