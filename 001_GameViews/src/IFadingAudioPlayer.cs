/*
 * Plays an AudioClip with loop and seek controls; volume is read-only, while targetVolume can be
 * set.
 */
using UnityEngine;

public interface IFadingAudioPlayer
{
	bool isPlaying { get; }
	float volume { get; }
	float targetVolume { get; set; }
	AudioClip clip { get; set; }
	float time { get; set; }
	float length { get; }
	bool loop { get; set; }
	bool sleepWhenInactive { get; set; }
	void Play();
	void Stop();
}
