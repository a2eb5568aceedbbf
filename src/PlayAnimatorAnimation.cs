/*
 * Enables an Animator and plays a state, either animationName when Yarn runs the PlayAnimation
 * command or a name passed in directly.
 */
using Yarn;
using UnityEngine;
using Yarn.Unity;

public class PlayAnimatorAnimation : MonoBehaviour
{
    public string animationName;
    [SerializeField]
    private Animator _animator;

    [YarnCommand("PlayAnimation")]
    public void SetAnimationLocalName(string[] parameters)
    {
        _animator.enabled = true;
        _animator.Play(animationName);
    }

    public void SetAnimationByName(string name)
    {
        _animator.enabled = true;
        _animator.Play(name);
    }
}
