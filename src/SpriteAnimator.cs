using System.Collections;
using UnityEngine;

public class SpriteAnimator : MonoBehaviour
{
    public float framesPerSecond = 10;
    public Sprite[] sprites;
    public SpriteRenderer spriteRenderer;

    public bool playOnStart;
    public int firstFrameIndex;

    private void OnEnable()
    {
        if (playOnStart)
        {
            PlayAnimation();
        }
    }

    /// <summary>
    /// Each call starts another coroutine; earlier ones keep running and alternate frames.
    /// </summary>
    private void PlayAnimation()
    {
        StartCoroutine(_PlayAnimation());
    }

    private int _currentFrameIndex;
    private IEnumerator _PlayAnimation()
    {
        // One cached wait is reused every frame; at 10 fps it waits 0.1 seconds.
        WaitForSeconds timeToWait = new WaitForSeconds(1 / framesPerSecond);

        //at the start we jump at the firstFrameIndex.
        _currentFrameIndex = firstFrameIndex;
        while (true)
        {
            for (int i = _currentFrameIndex; i < sprites.Length; i++)
            {
                spriteRenderer.sprite = sprites[i];
                yield return timeToWait;
            }
            // After the first pass, looping always restarts at frame 0, not at firstFrameIndex.
            _currentFrameIndex = 0;
            // With no sprites the loop waits a frame's time, so it cannot spin without yielding.
            if (sprites.Length == 0)
                yield return timeToWait;
        }
    }
}
