/*
 * Wraps the attached AudioSource; the last instance to wake becomes the static instance, and Mute
 * remembers whether music was playing, so unmuting resumes only in that case.
 */
using UnityEngine;

public class MusicPlayer : MonoBehaviour
{
	public static MusicPlayer instance;
	bool wasPlayingBeforeMute = false;

	AudioSource _audio;
	public AudioSource audio
	{
		get
		{
			if (!_audio)
			{
				_audio = GetComponent<AudioSource>();
			}
			return _audio;
		}
	}

	public bool isPlaying 
	{ 
		get
		{
			if (!audio)
				return false;
			return audio.isPlaying;
		}
	}

	void Awake()
	{
		instance = this;
	}

	public void Mute(bool muted)
	{
		if (muted)
		{
			wasPlayingBeforeMute = isPlaying;
			Pause();
		}
		else if(wasPlayingBeforeMute)
		{
			Play();
		}
	}

	public void Play()
	{
		if (!isPlaying)
		{
			audio.Play();
		}
	}

	public void PlayFromStart()
	{
		audio.Stop();
		audio.Play();
	}

	public void Pause()
	{
		audio.Pause();
	}
}
