// Test helper: builds scenes as Unity's scene loading does (objects inactive while their fields are
// set, then woken) on a fresh engine stand-in for every test.
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class SceneTest
{
    protected SceneTest()
    {
        Engine.Reset();
    }

    /// <summary>
    /// An object not yet woken, optionally under a parent and with a RectTransform.
    /// </summary>
    protected static GameObject Inactive(string name = "GameObject", Transform parent = null, bool rect = false)
    {
        var gameObject = new GameObject(name);
        gameObject.SetActive(false);
        if (rect)
            gameObject.AddComponent<RectTransform>();
        gameObject.transform.SetParent(parent, false);
        return gameObject;
    }

    /// <summary>
    /// An AudioManager with its four players, as a scene sets them.
    /// </summary>
    protected static AudioManager BuildAudioManager()
    {
        var root = Inactive("AudioManager");
        var manager = root.AddComponent<AudioManager>();
        foreach (var player in new[] { "_musicPlayer", "_crossFadeMusicPlayer", "_soundPlayer", "_dialoguePlayer" })
            Set(manager, player, Inactive(player, root.transform).AddComponent<AudioSource>());
        root.SetActive(true);
        return manager;
    }

    protected static AudioClip Clip(string name, float seconds)
    {
        return AudioClip.Create(name, (int)(seconds * 1000), 1, 1000, false);
    }

    /// <summary>
    /// Unity's == on vectors: equal within a small distance.
    /// </summary>
    protected static void Near(Vector3 expected, Vector3 actual)
    {
        Assert.True(expected == actual, $"expected {expected}, got {actual}");
    }

    protected static T Set<T>(T target, string field, object value)
    {
        Engine.SetField(target, field, value);
        return target;
    }
}
