/*
 * Plays every game sound through the one AudioSource on this object. Effects go out as one-shots
 * at full volume. The source's own clip is treated as music that can be stopped and later resumed
 * at the saved position.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    public AudioClip BorderBang;
    public AudioClip CrashBang;
    public AudioClip Coin;
    public AudioClip Cup;
    public AudioClip LooseSound;
    public AudioClip Steer;
    public AudioClip Count;
    public AudioClip BuySound;

    private AudioSource _audioSource;
    private float _time;

    private void Awake()
    {
        _time = 0;
        _audioSource = GetComponent<AudioSource>();
    }

    public void PlayBorderBang()
    {
        _audioSource.PlayOneShot(BorderBang, 1);
    }

    public void PlayCrashBang()
    {
        _audioSource.PlayOneShot(CrashBang, 1);
    }

    public void PlayCoin()
    {
        _audioSource.PlayOneShot(Coin, 1);
    }
	
    public void PlayCup()
	{
		_audioSource.PlayOneShot(Cup, 1);
	}

    public void PlaySteer()
    {
        _audioSource.PlayOneShot(Steer, 1);
    }

    public void PlayCount()
    {
        _audioSource.PlayOneShot(Count, 1);
    }

    public void PlayLoose()
    {
        // Stopping first halts the music, and the delayed Play below restarts it after the lose
        // sound.
        _audioSource.Stop();

        _audioSource.PlayOneShot(LooseSound);
        // The delay equals the lose clip's length, so the music starts again just as the lose
        // sound ends; _time is not recorded on this path.
        _audioSource.PlayDelayed(LooseSound.length);
    }

    public void PlayBuySound()
    {
        _audioSource.PlayOneShot(BuySound, 1);
    }

    public void StopMusic()
    {
        _time = _audioSource.time;
        _audioSource.Stop();
    }

    public void PlayMusic()
    {
        if (!_audioSource.isPlaying)
        {
            _audioSource.Play();
            // Time is set after Play so playback resumes where StopMusic left it; if music is
            // already playing, the call does nothing.
            _audioSource.time = _time;
        }
    }
}
