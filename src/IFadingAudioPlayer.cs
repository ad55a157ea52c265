using UnityEngine;

/// <summary>
/// An audio player that fades its volume in and out.
/// </summary>
public interface IFadingAudioPlayer
{
    float fadeSpeed { get; set; }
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
