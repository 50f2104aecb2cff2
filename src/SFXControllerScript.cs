/*
 * The first instance to wake becomes the sound player and keeps its object's AudioSource, while
 * any later one destroys its own object; PlaySound plays a clip once at the given volume.
 */
using UnityEngine;

/// <summary>
/// Plays the game's sound effects on its AudioSource.
/// </summary>
public class SFXControllerScript : MonoBehaviour
{
    public static SFXControllerScript instance { get; private set; }

    private AudioSource source;

    void Awake()
    {
        if (instance != null)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;
        source = GetComponent<AudioSource>();
    }

    public void PlaySound(AudioClip clip, float volume)
    {
        source.PlayOneShot(clip, volume);
    }
}
