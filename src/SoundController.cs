/*
 * Single shared sound player: Awake stores the instance, so other scripts can use it from Start
 * on, and starts the theme.
 */
using UnityEngine;

public class SoundController : MonoBehaviour
{
    public static SoundController instance;

    
    public AudioSource footmanDeath;
    public AudioSource pickUp;
    public AudioSource playerDeath;
    public AudioSource playerShoot;
    public AudioSource playerPain;
    public AudioSource dashSound;
    public AudioSource themeSong;
    public AudioSource newWave;

    private void Awake()
    {
        instance = this;
        PlaySound(themeSong);
    }


    /// <summary>
    /// Play restarts a source that is already playing.
    /// </summary>
    public void PlaySound(AudioSource soundToPlay)
    {
        soundToPlay.Play();
    }
}
