using UnityEngine;

/// <summary>
/// Plays its AudioSource at once.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class LiveSoundPlayer : MonoBehaviour
{
    public void Play()
    {
        audio.Play();
    }
}
