/*
 * Holds an onEndEvent for Inspector wiring and caches the PlayableDirector on this object in
 * Awake.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Playables;

public class TimelineEventsManager : MonoBehaviour
{
  public UnityEvent onEndEvent; 

  private PlayableDirector _timeline;

  void Awake()
  {
    _timeline = GetComponent<PlayableDirector>();
  }

  void Start()
  {
  }
}
