/*
 * Plays game audio through four AudioSources (a music player, a spare music player used for
 * cross-fades, a one-shot sound player and a dialogue player) and through Channel objects that
 * each own a spawned AudioSource. The music volume is always baseMusicVolume times the music
 * multiplier times the pause multiplier. Music fades tween baseMusicVolume, not the source's
 * volume, so the multipliers keep applying during a fade. Tweens started by the music-change, stop
 * and fade methods are tagged with the manager, so each music change kills them before it starts.
 * Changing either multiplier pushes the change to every channel, and each channel recomputes its
 * volume from its own base volume.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;
using DG.Tweening;
using Zenject;

public class AudioManager : MonoBehaviour
{
    [SerializeField]
    private AudioSource _musicPlayer;
    [SerializeField]
    private AudioSource _crossFadeMusicPlayer;
    [SerializeField]
    private AudioSource _soundPlayer;
    [SerializeField]
    private AudioSource _dialoguePlayer;
    /// <summary>
    /// Raised with the new multiplier after the setter has updated the music player and every
    /// channel.
    /// </summary>
    public UnityEvent<float> onMusicVolumeMultiplierChanged;
    public UnityEvent<float> onSFXVolumeMultiplierChanged;
    public float baseMusicVolume { get; set; } = 1.0f;
    private float _musicVolumeMultiplier = 1f;
    private float _SFXVolumeMultiplier = 1f;
    /// <summary>
    /// Tweened toward 0.5 by SetMusicVolumeToGamePause and back to 1 by
    /// SetMusicVolumeToGameUnpause.
    /// </summary>
    private float _pauseMenuVolumeMultiplier = 1f;
    /// <summary>
    /// DestroyChannel removes entries from this set, so code that destroys channels while iterating
    /// must iterate a copy.
    /// </summary>
    public HashSet<Channel> channels { get; } = new HashSet<Channel>();
    /// <summary>
    /// Kept so that a new intro request can stop a pending switch to the previous loop clip.
    /// </summary>
    private Coroutine _introMusicCoroutine;

    public AudioSource soundPlayer => _soundPlayer;
    
    public AudioSource dialoguePlayer => _dialoguePlayer;

    public float musicVolumeMultiplier
    {
        get => _musicVolumeMultiplier;
        set
        {
            // Every channel is refreshed, including SFX channels, which recompute with their
            // unchanged multiplier.
            _musicVolumeMultiplier = value;
            UpdateMusicVolume();
            foreach(var channel in channels)
            {
                channel.UpdateCurrentVolume();
            }
            onMusicVolumeMultiplierChanged.Invoke(_musicVolumeMultiplier);
        }           
    }
    public float SFXVolumeMultiplier
    {
        get { return _SFXVolumeMultiplier; }
        set
        {
            _SFXVolumeMultiplier = value;
            // The sound and dialogue players take the SFX multiplier directly as their source
            // volume.
            _soundPlayer.volume = _SFXVolumeMultiplier;
            _dialoguePlayer.volume = _SFXVolumeMultiplier;
            foreach (var channel in channels)
            {
                channel.UpdateCurrentVolume();
            }
            onSFXVolumeMultiplierChanged.Invoke(_SFXVolumeMultiplier);
        }
    }

    public float pauseMenuVolumeMultiplier
    {
        get { return _pauseMenuVolumeMultiplier; }
        set
        {
            _pauseMenuVolumeMultiplier = value;
            UpdateMusicVolume();
        }
    }

    public float finalMusicVolume
    {
        get
        {
            // For example, a base of 0.7 with a music multiplier of 0.5 and a pause multiplier of
            // 0.5 gives 0.175.
            return baseMusicVolume * _musicVolumeMultiplier * pauseMenuVolumeMultiplier;
        }
    }

    public AudioClip currentMusic
    {
        get { return _musicPlayer.clip; }
    }

    public float currentMusicTime
    {
        get { return _musicPlayer.time; }
    }
    public AudioSource musicPlayer
    {
        get { return _musicPlayer; }
    }

    public void ClearAllSoundsAndMusic()
    {
        // DestroyChannel removes from the set, and changing a HashSet during foreach throws, so
        // the channels are copied first.
        var channelsToDestroy = new Queue<Channel>();
        foreach (var channel in channels)
        {
            channelsToDestroy.Enqueue(channel);
        }
        while (channelsToDestroy.Count > 0)
        {
            DestroyChannel(channelsToDestroy.Dequeue());
        }
        // A time of zero stops at once and clears the clip.
        StopMusic(0);
    }

    public void ChangeMusicWithIntro(AudioClip introMusic, AudioClip loopMusic, float volume = 0.7f, float crossFadeTime = 0.0f)
    {
        // Stopping the earlier coroutine keeps its loop clip from replacing the music this call
        // starts.
        if(_introMusicCoroutine != null)
        {
            StopCoroutine(_introMusicCoroutine);
            _introMusicCoroutine = null;
        }
        _introMusicCoroutine = StartCoroutine(_ChangeMusicWithIntro(introMusic, loopMusic, volume, crossFadeTime));
    }

    private IEnumerator _ChangeMusicWithIntro(AudioClip introMusic, AudioClip loopMusic, float volume = 0.7f, float crossFadeTime = 0.0f)
    {
        ChangeMusic(introMusic, volume, crossFadeTime);
        // Waits in real time, so the loop still starts on schedule while Time.timeScale is 0.
        yield return new WaitForSecondsRealtime(introMusic.length);

        // If another change loaded a different clip during the intro, the loop clip is not started
        // over it.
        if (currentMusic != introMusic)
            yield break;

        // The loop clip starts without a cross-fade.
        ChangeMusic(loopMusic, volume);
    }

    /// <summary>
    /// Swaps current music for another.
    /// </summary>
    /// <param name="music"></param>
    /// <param name="volume"></param>
    /// <param name="crossFadeTime"></param>
    /// <param name="timestamp"></param>
    public void ChangeMusic(AudioClip music, float volume = .7f, float crossFadeTime = 0.0f, float timestamp = 0.0f)
    {
        if (music == currentMusic)
        {
            _musicPlayer.Stop();
        }
        // Kills every music tween tagged with this manager, so an earlier fade cannot keep writing
        // the volume after the change; a killed fade-out leaves nothing to stop the old clip, so
        // the cross-fade player is stopped here.
        DOTween.Kill(this);
        _crossFadeMusicPlayer.Stop();
        if (crossFadeTime > 0.0f)
        {
            // The players trade roles: the one holding the old clip becomes the cross-fade player
            // and fades out, while the idle one takes the new clip. The names are swapped so the
            // hierarchy shows which is which.
            AudioSource temp = _musicPlayer;
            _musicPlayer = _crossFadeMusicPlayer;
            _musicPlayer.name = "Background music";
            _crossFadeMusicPlayer = temp;
            _crossFadeMusicPlayer.name = "Crossfade music";
            _crossFadeMusicPlayer.DOFade(0.0f, crossFadeTime).OnComplete(() =>
            {
                // Leaves the spare silent and at normal pitch, ready for the next swap.
                _crossFadeMusicPlayer.volume = 0;
                _crossFadeMusicPlayer.pitch = 1;
            }).SetId(this);
        }
        _musicPlayer.clip = music;
        _musicPlayer.pitch = 1;
        if (crossFadeTime > 0.0f)
        {
            _musicPlayer.volume = 0;
            // Tweens baseMusicVolume up from 0 and reapplies the multipliers at each step. With
            // volume 0.7, a music multiplier of 0.5 and a pause multiplier of 1, the player ends
            // at 0.35.
            DOTween.To(() => _musicPlayer.volume, value =>
            {
                baseMusicVolume = value;
                UpdateMusicVolume();
            }, volume, crossFadeTime).SetId(this);
        }
        else
        {
            baseMusicVolume = volume;
            UpdateMusicVolume();
        }
        // Set after the clip is assigned, because the position refers to the current clip.
        _musicPlayer.time = timestamp;
        _musicPlayer.Play();
    }
    /// <summary>
    /// Works like ChangeMusic without the player swap: the new clip replaces the old one on the
    /// same player and fades in from silence over fadeTime.
    /// </summary>
    public void ChangeMusicWithFadein(AudioClip music, float fadeTime, float volume = 0.7f, float timestamp = 0.0f)
    {
        if (music == currentMusic)
        {
            _musicPlayer.Stop();
        }
        DOTween.Kill(this);
        _crossFadeMusicPlayer.Stop();
        _musicPlayer.clip = music;
        _musicPlayer.volume = 0;
        DOTween.To(() => _musicPlayer.volume, value =>
        {
            baseMusicVolume = value;
            UpdateMusicVolume();
        }, volume, fadeTime).SetId(this);
        _musicPlayer.time = timestamp;
        _musicPlayer.Play();
    }
    public void PlaySoundOneShot(AudioClip clip, float volume = 0.7f)
    {
        // The per-call volume is scaled by the SFX multiplier; one-shots on the shared source can
        // overlap.
        _soundPlayer.PlayOneShot(clip, volume * _SFXVolumeMultiplier);
    }
    #region New channel system
    
    /// <summary>
    /// Create a new audio sound/music channel. The AudioSource is within the channel's audioSource parameter.
    /// </summary>
    /// <param name="audioClip">The audio clip for the channel.</param>
    /// <param name="isSFX">True if it's a sfx channel, false if it's music.</param>
    /// <param name="autoPlay">Play the clip immediatelly.</param>
    /// <param name="destroyAfterClipLength">Destroys the channel after the clip finishes.</param>
    /// <returns></returns>
    public Channel CreateNewChannel(AudioClip audioClip, bool isSFX, bool autoPlay = true, bool destroyAfterClipLength = false)
    {
        Channel newChannel = new Channel(this, isSFX);
        channels.Add(newChannel);
        // Each channel gets its own GameObject named after the clip and created with no parent, so
        // destroying the channel touches no other source.
        newChannel.audioSource = new GameObject(audioClip.name).AddComponent<AudioSource>();
        newChannel.audioSource.clip = audioClip;
        // A base volume of 1 makes the source's volume equal to the current music or SFX
        // multiplier.
        newChannel.UpdateCurrentVolume(1);
        if (newChannel.audioSource != null & autoPlay == true)
        {
            newChannel.audioSource.Play();
        }
        if (destroyAfterClipLength)
        {
            StartCoroutine(DestroyChannelDelay(newChannel));
        } 
        return newChannel;
    }

    private IEnumerator DestroyChannelDelay(Channel channel)
    {
        // WaitForSeconds uses scaled time, so while Time.timeScale is 0 the channel is not
        // destroyed until time resumes.
        yield return new WaitForSeconds(channel.audioSource.clip.length);
        DestroyChannel(channel);
    }

    public void DestroyChannel(Channel channel)
    {
        // Also accepts channels already removed from the set; the source is handled only if it
        // still exists.
        if (channels.Contains(channel))
        {
            channels.Remove(channel);
        }
        if (channel.audioSource != null)
        {
            channel.audioSource.Stop();
            // Kills the channel's fade tweens, which carry the channel as their id, before its
            // GameObject is destroyed.
            DOTween.Kill(channel);
            Destroy(channel.audioSource.gameObject);
        }
    }

    #endregion

    /// <summary>
    /// Stops the current music.
    /// </summary>
    public void StopMusic(float time)
    {
        if (time > 0)
        {
            // The fade is tagged with the manager. A music change that starts before the fade ends
            // kills it, so its completion never stops or clears the new clip.
            _musicPlayer.DOFade(0, time).SetId(this).OnComplete(() =>
            {
                _musicPlayer.Stop();
                _musicPlayer.clip = null;
            });
        }
        else
        {
            _musicPlayer.Stop();
            _musicPlayer.clip = null;
        }
    }

    /// <summary>
    /// Fades the current music to volume in time seconds
    /// </summary>
    /// <param name="volume"></param>
    /// <param name="time"></param>
    public void FadeVMusicVolume(float volume, float time)
    {
        if (time > 0.0f)
        {
            // Tweens from the current base volume and is tagged with the manager, so a music
            // change cancels it.
            DOTween.To(() => baseMusicVolume, value =>
            {
                baseMusicVolume = value;
                UpdateMusicVolume();
            }, volume, time).SetId(this);
        }
        else
        {
            baseMusicVolume = volume;
            UpdateMusicVolume();
        }
    }

    /// <summary>
    /// Pauses the current music.
    /// </summary>
    public void PauseMusic()
    {
        _musicPlayer.Pause();
    }

    /// <summary>
    /// Resumes the current music.
    /// </summary>
    public void ResumeMusic()
    {
        _musicPlayer.UnPause();
    }

    /// <summary>
    /// Recalculates the music volume with the music multiplier and the pause menu multiplier.
    /// </summary>
    private void UpdateMusicVolume()
    {
        _musicPlayer.volume = finalMusicVolume;
    }
    
    public void SetMusicVolumeToGamePause()
    {
        // Moves the pause multiplier from its current value to 0.5 over half a second.
        // SetUpdate(true) makes the tween ignore Time.timeScale, so it still runs in a paused
        // game. It has no id, so the music-change Kill calls leave it running.
        DOTween.To(() => _pauseMenuVolumeMultiplier, value =>
        {
            pauseMenuVolumeMultiplier = value;
        }, 
            0.5f, 
            0.5f)
            .SetUpdate(true);
    }

    public void SetMusicVolumeToGameUnpause()
    {
        // Restores the pause multiplier to 1 over half a second, also independent of
        // Time.timeScale.
        DOTween.To(() => _pauseMenuVolumeMultiplier, value =>
        {
            pauseMenuVolumeMultiplier = value;
        }, 
            1f, 
            0.5f)
            .SetUpdate(true);
    }

    /// <summary>
    /// Holds the channels that PauseAllChannels paused, so that only these are resumed.
    /// </summary>
    Queue<Channel> _pausedChannels = new Queue<Channel>();

    public void PauseAllChannels()
    {
        foreach (var channel in channels)
        {
            // Only playing channels are recorded, so unpausing does not start sources that were
            // stopped or never played.
            if (channel.audioSource != null && channel.audioSource.isPlaying)
            {
                channel.audioSource.Pause();
                _pausedChannels.Enqueue(channel);
            }
        }
    }

    public void UnpauseAllChannels()
    {
        while (_pausedChannels.Count > 0)
        {
            var channel = _pausedChannels.Dequeue();
            // Unity's null check covers channels destroyed while paused, whose source is then gone.
            if (channel.audioSource != null)
                channel.audioSource.UnPause();
        }
    }
    
    /// <summary>
    /// Pairs one spawned AudioSource with a base volume. The source's actual volume is the base
    /// volume times the manager's SFX or music multiplier, chosen by isSFX at construction.
    /// </summary>
    public class Channel
    {
        public AudioSource audioSource;
        public float baseVolume { get; private set;  }
        public float volumeMultiplier { get
            {
                // For example, an SFX channel with a base of 0.8 and an SFX multiplier of 0.5
                // plays at 0.4.
                return _isSFX ? _audioManager.SFXVolumeMultiplier : _audioManager._musicVolumeMultiplier;
            }
        }
        private AudioManager _audioManager;
        private bool _isSFX;
        private Coroutine _fadeCoroutine;
        public Channel(AudioManager audioManager, bool isSFX)
        {
            this._audioManager = audioManager;
            this._isSFX = isSFX;
        }

        public void FadeVolumeAndDestroy(float volume, float time)
        {
            // The channel is destroyed once the fade's duration has passed in scaled time.
            FadeVolume(volume, time, () => Destroy());
        }

        public void FadeVolume(float volume, float time, System.Action onComplete = null)
        {
            // A fade coroutine still tracked by this channel is stopped before the new one starts.
            if (_fadeCoroutine != null)
            {
                _audioManager.StopCoroutine(_fadeCoroutine);
                _fadeCoroutine = null;
            }
            _fadeCoroutine = _audioManager.StartCoroutine(_FadeVolume(volume, time, onComplete));
        }

        private IEnumerator _FadeVolume(float volume, float time, System.Action onComplete)
        {
            if (time > 0.0f)
            {
                // The tween starts from the base volume and writes it back, so the multiplier still
                // applies throughout the fade.
                DOTween.To(() => baseVolume, value =>
                {
                    baseVolume = value;
                    UpdateCurrentVolume();
                }, volume, time).SetId(this);
            }
            else
            {
                baseVolume = volume;
                UpdateCurrentVolume();
            }
            _fadeCoroutine = null;
            if (onComplete != null)
            {
                // The tween runs on its own; this wait only holds onComplete back until the fade's
                // duration has passed in scaled time.
                yield return new WaitForSeconds(time);
                onComplete();
            }
        }

        public void UpdateCurrentVolume(float newVolume)
        {
            // Sets a new base volume and applies it at once with the current multiplier.
            baseVolume = newVolume;
            UpdateCurrentVolume();
        }

        public void UpdateCurrentVolume()
        {
            // Skipped when the source is missing or has been destroyed.
            if (audioSource != null)
            {
                audioSource.volume = baseVolume * volumeMultiplier;
            }
        }

        public void Destroy()
        {
            _audioManager.DestroyChannel(this);
        }
    }

}
