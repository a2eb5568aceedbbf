/*
 * Concrete serializable subclasses of the generic UnityEvent, one per argument type, so fields of
 * these types can be serialized and wired in the Inspector.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Playables;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


[Serializable]
public class UnityEventInt : UnityEvent<int>
{
}

[Serializable]
public class UnityEventFloat : UnityEvent<float>
{
}

[Serializable]
public class UnityEventString: UnityEvent<string>
{
}

[Serializable]
public class UnityEventBool : UnityEvent<bool>
{
}

[Serializable]
public class UnityEventVector2 : UnityEvent<Vector2>
{
}

[Serializable]
public class UnityEventVector3 : UnityEvent<Vector3>
{
}

[Serializable]
public class UnityEventEntity : UnityEvent<Entity>
{
}

/// <summary>
/// Two-argument variant that passes a pair of Entity values.
/// </summary>
[Serializable]
public class UnityEventEntity2 : UnityEvent<Entity, Entity>
{
}

[Serializable]
public class UnityEventPlayableDirector : UnityEvent<PlayableDirector>
{
}

[Serializable]
public class UnityEventSpriteRenderer : UnityEvent<SpriteRenderer>
{
}
