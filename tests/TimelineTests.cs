/*
 * Checks the custom timeline tracks by adding clips at set times to a TimelineAsset played by a
 * PlayableDirector, then advancing the engine with Run and Step. The tests cover dialogue that
 * holds playback for input, audio clips played at their own volume, event clips reached through
 * exposed references, and an injector that binds the camera brain. Each test gets a fresh
 * director, made in the constructor body, with the timeline assigned as its asset.
 */
using System.Collections.Generic;
using System.Linq;
using Cinemachine;
using ShinobiTimeline;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;
using Xunit;
using Zenject;

public class TimelineTests : SceneTest
{
    private readonly PlayableDirector _director;
    private readonly TimelineAsset _timeline = new TimelineAsset();

    public TimelineTests()
    {
        _director = new GameObject("Director").AddComponent<PlayableDirector>();
        _director.playableAsset = _timeline;
    }

    /// <summary>
    /// Creates the clip, places it on the track, and returns its asset typed so the caller can set
    /// its template.
    /// </summary>
    private static T AddClip<T>(TrackAsset track, double start, double duration) where T : PlayableAsset, new()
    {
        TimelineClip clip = track.CreateClip<T>();
        clip.start = start;
        clip.duration = duration;
        return (T)clip.asset;
    }

    [Fact]
    public void DialogueTrackShowsLinesAndHoldsForInput()
    {
        DialogBox box = Program.BuildDialogBox();
        // The director is set while the controller is inactive; the DialogBox is injected after it
        // wakes.
        var controller = Set(Inactive("Dialogue").AddComponent<TimelineDialogueController>(), "_playableDirector", _director);
        controller.gameObject.SetActive(true);
        var container = new DiContainer();
        container.BindInstance(box);
        container.Inject(controller);
        var track = _timeline.CreateTrack<DialogueTrack>();
        var portrait = new Sprite();
        // The first line runs from 1 s to 3 s; the lines from 4 s to 5 s and 5.5 s to 6 s do not
        // wait for input.
        AddClip<DialogueClip>(track, 1, 2).template = new DialogueBehaviour { nameKey = "Minion", textKey = "Hi", image = portrait, fontSize = 30 };
        AddClip<DialogueClip>(track, 4, 1).template = new DialogueBehaviour { textKey = "Bye", waitForInput = false };
        AddClip<DialogueClip>(track, 5.5, 0.5).template = new DialogueBehaviour { textKey = "Slow", waitForInput = false };
        _director.SetGenericBinding(track, controller);
        _director.Play();

        Engine.Run(1.1f);
        Assert.Equal(("Minion", "Hi", 30f), (box.dialogName, box.dialogTyper.textUI.text, box.fontSize));
        Assert.Same(portrait, box.GetComponentsInChildren<UnityEngine.UI.Image>()[0].sprite);
        // Playback is already held at 1.1 s: another second of engine time leaves the director
        // time unchanged.
        double held = _director.time;
        Engine.Run(1);
        Assert.Equal(held, _director.time);
        box.TriggerInput();
        box.TriggerInput();
        Engine.Step(0.02f);
        // After two inputs and one step, time reads about held + 2, compared to one decimal place.
        Assert.Equal(held + 2, _director.time, 1);

        Engine.Run(1.1f);
        // The font size stays 30 although the second line sets none, and time runs past 4.1 s with
        // no hold.
        Assert.Equal(("Bye", 30f, true), (box.dialogTyper.textUI.text, box.fontSize, box.visible));
        Assert.True(_director.time > 4.1);
        Engine.Run(1);
        // Once the second line ends, the text is cleared and the box is hidden.
        Assert.Equal(("", false), (box.dialogTyper.textUI.text, box.visible));

        int typed = 0;
        box.dialogTyper.onTextWriteComplete += _ => typed++;
        // At half speed, the third line appears and the typer reports exactly one completed write.
        _director.playableGraph.GetRootPlayable(0).SetSpeed(0.5);
        Engine.Run(1.5f);
        Assert.Equal(("Slow", 1), (box.dialogTyper.textUI.text, typed));
    }

    [Fact]
    public void AudioTrackPlaysClipsAtTheirVolume()
    {
        var source = new GameObject("Speaker").AddComponent<AudioSource>();
        var track = _timeline.CreateTrack<PlayAudioTrack>();
        AddClip<PlayAudioClip>(track, 0.5, 1).template = new PlayAudioBehaviour { clip = Clip("Step", 5), volume = 0.8f };
        // The clip from 2 s to 3 s has no audio clip set.
        AddClip<PlayAudioClip>(track, 2, 1).template = new PlayAudioBehaviour { volume = 1 };
        AddClip<PlayAudioClip>(track, 3, 1).template = new PlayAudioBehaviour { clip = Clip("Door", 5), volume = 0.5f };
        _director.SetGenericBinding(track, source);
        _director.Play();

        Engine.Run(0.6f);
        Assert.Equal(("Step", true, 0.8f), (source.clip.name, source.isPlaying, source.volume));
        Engine.Run(1);
        // At 1.6 s the first clip has ended, and the source has stopped although the sound lasts
        // five seconds.
        Assert.False(source.isPlaying);
        source.Play();
        // The source, started by hand, is stopped again at 2.2 s inside the clip that has no audio
        // clip.
        Engine.Run(0.6f);
        Assert.False(source.isPlaying);
        Engine.Run(1);
        Assert.Equal(("Door", true, 0.5f), (source.clip.name, source.isPlaying, source.volume));
    }

    [Fact]
    public void EventTrackEntersOnceHoldsAndExits()
    {
        var door = new GameObject("Door").AddComponent<TimelineGameObjectEvent>();
        door.stopTimelineOnEnter = true;
        var light = new GameObject("Light").AddComponent<TimelineGameObjectEvent>();
        var seen = new List<string>();
        foreach (var target in new[] { door, light })
        {
            target.onClipEnter.AddListener(weight => seen.Add(target.name + " enter " + weight));
            target.onClipExit.AddListener(() => seen.Add(target.name + " exit"));
            // Each reference is registered under its object's name, which the clips' exposedName
            // matches.
            _director.SetReferenceValue(target.name, target);
        }
        var track = _timeline.CreateTrack<TimelineGameObjectEventTrack>();
        AddClip<TimelineGameObjectEventClip>(track, 1, 2).targetObject.exposedName = "Door";
        AddClip<TimelineGameObjectEventClip>(track, 4, 1).targetObject.exposedName = "Light";
        _director.Play();

        Engine.Run(1.1f);
        double held = _director.time;
        Engine.Run(0.5f);
        Assert.Equal(held, _director.time);
        // Door stops the timeline on enter, and its enter is recorded once with weight 1 while
        // time is held.
        Assert.Equal(new[] { "Door enter 1" }, seen);
        door.ResumeTimeline();
        Engine.Step(0.02f);
        // One step after ResumeTimeline, time is past 3 s, the end of the Door clip.
        Assert.True(_director.time > 3);
        Engine.Run(1.5f);
        Assert.Equal(new[] { "Door enter 1", "Door exit", "Light enter 1" }, seen);
        Engine.Run(1);
        Assert.Equal("Light exit", seen.Last());
    }

    [Fact]
    public void ReferenceInjectorBindsTheCameraBrain()
    {
        var camera = new GameObject("Camera");
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        var brain = camera.AddComponent<CinemachineBrain>();
        var tracks = new TrackAsset[] { _timeline.CreateTrack<PlayAudioTrack>(), _timeline.CreateTrack<DialogueTrack>() };
        // Two injectors target binding indices 1 and 2.
        foreach (int index in new[] { 1, 2 })
        {
            var injector = Inactive("Injector").AddComponent<TimelineReferenceInjector>();
            Set(Set(injector, "_director", _director), "_cameraBindingIndex", index);
            injector.gameObject.SetActive(true);
        }
        Engine.Step(0.02f);
        // Track 1 is bound to the brain and track 0 stays unbound, so index 2, past both tracks,
        // binds nothing.
        Assert.Equal(new Object[] { null, brain }, tracks.Select(_director.GetGenericBinding));
    }
}
