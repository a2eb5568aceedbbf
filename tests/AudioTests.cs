/*
 * Exercises the audio manager: music changes and crossfades, intros, fades, pause-menu and volume
 * multipliers, and sound-effect channels. Each test drives time with Engine.Run or Engine.Step,
 * then asserts on the music, sound and dialogue players or on channel sources. Asserted volumes
 * are the requested volume scaled by the music, SFX or pause-menu multiplier, as the worked
 * numbers below trace.
 */
using UnityEngine;
using Xunit;

public class AudioTests : SceneTest
{
    private readonly AudioManager _manager;
    /// <summary>
    /// The number is the clip length in seconds, as the intro's switch between 1.9 s and 2.1 s
    /// shows; ten seconds outlasts every test here, so these clips never end on their own.
    /// </summary>
    private readonly AudioClip _theme = Clip("Theme", 10);
    private readonly AudioClip _battle = Clip("Battle", 10);

    public AudioTests()
    {
        // xUnit builds a new class instance for each Fact, so every test starts with its own
        // manager.
        _manager = BuildAudioManager();
    }

    [Fact]
    public void ChangeMusicPlaysRestartsAndCrossFades()
    {
        // With the pause multiplier at 0.5, asking for 0.8 gives a player volume of 0.8 × 0.5 =
        // 0.4.
        _manager.pauseMenuVolumeMultiplier = 0.5f;
        _manager.ChangeMusic(_theme, 0.8f);
        AudioSource first = _manager.musicPlayer;
        Assert.Equal((true, 0.4f), (first.isPlaying, first.volume));
        Engine.Run(1);
        // Asking again for the same clip with a last argument of 3 keeps the first player playing
        // and moves the current time to three seconds.
        _manager.ChangeMusic(_theme, 0.8f, 0, 3);
        Assert.Equal((_theme, 3f, true), (_manager.currentMusic, _manager.currentMusicTime, first.isPlaying));

        // A different clip with a one-second fade moves to a second player; halfway, both volumes
        // sit strictly between silence and their targets (0.4 fading out, 0.6 × 0.5 = 0.3 fading
        // in).
        _manager.ChangeMusic(_battle, 0.6f, 1);
        AudioSource second = _manager.musicPlayer;
        Assert.NotSame(first, second);
        Engine.Run(0.5f);
        Assert.InRange(first.volume, 0.01f, 0.39f);
        Assert.InRange(second.volume, 0.01f, 0.29f);
        // At 1.1 s the fade is over, so the old player is silent and the new one holds 0.3.
        Engine.Run(0.6f);
        Assert.Equal((0f, 0.3f, _battle), (first.volume, second.volume, second.clip));

        // A fade-in interrupted after 0.5 s by an instant change to battle at 0.2 leaves the
        // second player at 0.2 × 0.5 = 0.1 two seconds later.
        _manager.ChangeMusicWithFadein(_theme, 2, 1);
        Engine.Run(0.5f);
        _manager.ChangeMusic(_battle, 0.2f);
        Engine.Run(2);
        Assert.Equal(0.1f, second.volume);

        // Cutting a crossfade short with a fade-in, then with an instant change, stops the player
        // that was fading out: second, then first.
        _manager.ChangeMusic(_theme, 0.8f, 1);
        Engine.Run(0.5f);
        _manager.ChangeMusicWithFadein(_battle, 1);
        Assert.False(second.isPlaying);
        _manager.ChangeMusic(_theme, 0.8f, 1);
        Engine.Run(0.5f);
        _manager.ChangeMusic(_battle);
        Assert.False(first.isPlaying);
    }

    [Fact]
    public void IntroThenLoopStopPauseAndFade()
    {
        AudioClip intro = Clip("Intro", 2);
        // At timeScale 0 the intro still hands over to the loop after two seconds.
        Time.timeScale = 0;
        _manager.ChangeMusicWithIntro(intro, _theme);
        Engine.Run(1.9f);
        Assert.Same(intro, _manager.currentMusic);
        Engine.Run(0.2f);
        Assert.Same(_theme, _manager.currentMusic);
        // Changing music while an intro plays cancels its switch to the loop, so battle is still
        // current 2.1 s later.
        _manager.ChangeMusicWithIntro(intro, _theme);
        _manager.ChangeMusic(_battle);
        Engine.Run(2.1f);
        Assert.Same(_battle, _manager.currentMusic);

        Time.timeScale = 1;
        _manager.PauseMusic();
        Assert.False(_manager.musicPlayer.isPlaying);
        _manager.ResumeMusic();
        Assert.True(_manager.musicPlayer.isPlaying);
        _manager.FadeVMusicVolume(0.2f, 1);
        Engine.Run(1.1f);
        Assert.Equal(0.2f, _manager.musicPlayer.volume, 4);
        // A one-second stop keeps playing at 0.5 s, then clears the current music and stops the
        // player.
        _manager.StopMusic(1);
        Engine.Run(0.5f);
        Assert.True(_manager.musicPlayer.isPlaying);
        Engine.Run(0.6f);
        Assert.Equal((null, false), (_manager.currentMusic, _manager.musicPlayer.isPlaying));
    }

    [Fact]
    public void VolumeSettingsReachEveryPlayerAndChannel()
    {
        _manager.ChangeMusic(_theme, 0.8f);
        // The boolean picks the multiplier a channel follows: true ones take the SFX multiplier
        // (0.25), false ones the music multiplier (0.5).
        var sfx = _manager.CreateNewChannel(_battle, true);
        var music = _manager.CreateNewChannel(_battle, false);
        float heard = 0;
        // Weighting the two listeners differently lets one sum prove each fired once: 0.5 + 10 ×
        // 0.25 = 3.
        _manager.onMusicVolumeMultiplierChanged.AddListener(v => heard += v);
        _manager.onSFXVolumeMultiplierChanged.AddListener(v => heard += 10 * v);

        _manager.musicVolumeMultiplier = 0.5f;
        _manager.SFXVolumeMultiplier = 0.25f;
        Assert.Equal((0.4f, 0.5f, 0.25f, 3f), (_manager.musicPlayer.volume, music.audioSource.volume, sfx.audioSource.volume, heard));
        Assert.Equal((0.25f, 0.25f), (_manager.soundPlayer.volume, _manager.dialoguePlayer.volume));

        Time.timeScale = 0;
        // Even at timeScale 0 the pause multiplier reaches 0.5 within 0.6 s, giving 0.8 × 0.5 ×
        // 0.5 = 0.2.
        _manager.SetMusicVolumeToGamePause();
        Engine.Run(0.6f);
        Assert.Equal((0.5f, 0.2f), (_manager.pauseMenuVolumeMultiplier, _manager.musicPlayer.volume));
        _manager.SetMusicVolumeToGameUnpause();
        Engine.Run(0.6f);
        Assert.Equal(1, _manager.pauseMenuVolumeMultiplier);

        Time.timeScale = 1;
        _manager.FadeVMusicVolume(0, 1);
        sfx.FadeVolume(0, 1);
        // One 0.02 s step into one-second fades leaves both volumes just under their starts of 0.4
        // and 0.25.
        Engine.Step(0.02f);
        Assert.InRange(_manager.musicPlayer.volume, 0.35f, 0.4f);
        Assert.InRange(sfx.audioSource.volume, 0.2f, 0.25f);
    }

    [Fact]
    public void SoundEffectsAndChannels()
    {
        _manager.ChangeMusic(_theme);
        _manager.PlaySoundOneShot(_battle);
        Assert.Equal((_battle, 0.7f), _manager.soundPlayer.oneShots[0]);

        // After its one-second clip plus a margin, this channel's source is destroyed and the
        // channel leaves the list.
        var shot = _manager.CreateNewChannel(Clip("Shot", 1), true, true, true);
        Assert.Equal(("Shot", true, 1f), (shot.audioSource.name, shot.audioSource.isPlaying, shot.audioSource.volume));
        var playing = _manager.CreateNewChannel(_theme, false);
        var stopped = _manager.CreateNewChannel(_theme, false, false);
        Engine.Run(1.1f);
        Assert.True(shot.audioSource == null);
        Assert.DoesNotContain(shot, _manager.channels);

        // A channel destroyed while everything is paused must not disturb unpausing, which
        // restarts the playing channel but not the one created stopped.
        var lost = _manager.CreateNewChannel(_battle, true);
        _manager.PauseAllChannels();
        _manager.DestroyChannel(lost);
        Engine.Step(0.02f);
        Assert.False(playing.audioSource.isPlaying);
        _manager.UnpauseAllChannels();
        Assert.Equal((true, false), (playing.audioSource.isPlaying, stopped.audioSource.isPlaying));

        playing.FadeVolume(0.2f, 1);
        // The 0.5 s destroy-fade removes its source by 0.6 s; the one-second fade settles at 0.2
        // by 1.1 s.
        stopped.FadeVolumeAndDestroy(0, 0.5f);
        Engine.Run(0.6f);
        Assert.True(stopped.audioSource == null);
        Engine.Run(0.5f);
        Assert.Equal(0.2f, playing.audioSource.volume, 4);

        _manager.DestroyChannel(playing);
        Engine.Step(0.02f);
        // Destroying an already destroyed channel again must not throw.
        _manager.DestroyChannel(playing);
        _manager.ClearAllSoundsAndMusic();
        Assert.Empty(_manager.channels);
        Assert.Equal((null, false), (_manager.currentMusic, _manager.musicPlayer.isPlaying));
    }
}
