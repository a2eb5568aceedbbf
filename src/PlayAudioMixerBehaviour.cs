/*
 * Plays audio on the AudioSource bound to the track. Each frame, the highest-weighted clip sets
 * the source's volume. When a clip is entered, or when another clip takes the lead, that clip's
 * AudioClip is started. _isPlaying and _playingBehaviour remember the last clip started, so Play
 * is not called again every frame. When all weights fall to 0, the source stops.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Playables;

public class PlayAudioMixerBehaviour : PlayableBehaviour
{
    private bool _isPlaying;
    private PlayAudioBehaviour _playingBehaviour;
    AudioSource trackBinding;

    public override void ProcessFrame(Playable playable, FrameData info, object playerData)
    {
        trackBinding = playerData as AudioSource;

        if (!trackBinding)
            return;

        int inputCount = playable.GetInputCount();

        float weightActive = 0;
        PlayAudioBehaviour behaviourActive = null;
        for (int i = 0; i < inputCount; i++)
        {
            float inputWeight = playable.GetInputWeight(i);
            ScriptPlayable<PlayAudioBehaviour> inputPlayable = (ScriptPlayable<PlayAudioBehaviour>)playable.GetInput(i);
            PlayAudioBehaviour input = inputPlayable.GetBehaviour();

            // Only a weight above the running maximum wins, starting from 0, so on a frame where
            // every weight is 0, behaviourActive stays null and weightActive stays 0.
            if (inputWeight > weightActive)
            {
                weightActive = inputWeight;
                behaviourActive = input;
            }
        }

        if(weightActive > 0)
        {
            // Volume follows the blend weight; for example, a volume of 0.8 at weight 0.5 gives
            // 0.4, so the edges of a blend fade.
            trackBinding.volume = behaviourActive.volume * weightActive;
            // The clip starts once per entry, and again when a different clip takes over.
            if (!_isPlaying || _playingBehaviour != behaviourActive)
            {
                _playingBehaviour = behaviourActive;
                // A clip with no AudioClip stops the source rather than replaying whatever sound
                // it already held.
                if (behaviourActive.clip)
                {
                    trackBinding.clip = behaviourActive.clip;
                    trackBinding.Play();
                }
                else
                {
                    trackBinding.Stop();
                }

                _isPlaying = true;
            }
        }
        
        // Leaving all clips stops the source once and lets the next entry start playback again.
        if (weightActive == 0 && _isPlaying)
        {
            trackBinding.Stop();
            _isPlaying = false;
        }
    }
}
