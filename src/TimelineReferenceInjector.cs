/*
 * At Start, binds the main camera's CinemachineBrain to the director's output at
 * _cameraBindingIndex, counting outputs in their enumeration order.
 */
using Cinemachine;
using UnityEngine;
using UnityEngine.Playables;

public class TimelineReferenceInjector : MonoBehaviour
{
    [SerializeField] private int _cameraBindingIndex = 0;
    [SerializeField] private PlayableDirector _director;

    void Start()
    {
        var currentIndex = 0;
        foreach (var playableBinding in _director.playableAsset.outputs)
        {
            // An index at or beyond the number of outputs binds nothing.
            if (currentIndex == _cameraBindingIndex)
            {
                _director.SetGenericBinding(playableBinding.sourceObject, Camera.main.GetComponent<CinemachineBrain>());
                break;
            }

            currentIndex++;
        }
    }
}
