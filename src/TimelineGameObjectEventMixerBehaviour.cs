/*
 * Mixer for event tracks: each frame it passes every clip input's weight and playable, along with
 * the director playing the timeline, to that clip's behaviour, which decides entry and exit
 * itself.
 */
using UnityEngine.Playables;

public class TimelineGameObjectEventMixerBehaviour : PlayableBehaviour
{
    public override void ProcessFrame(Playable playable, FrameData info, object playerData)
    {
        int inputCount = playable.GetInputCount();
        
        // The graph's resolver is the director playing this timeline.
        PlayableDirector director = playable.GetGraph().GetResolver() as PlayableDirector;
        
        for (int i = 0; i < inputCount; i++)
        {
            float inputWeight = playable.GetInputWeight(i);
            ScriptPlayable<TimelineGameObjectEventBehaviour> inputPlayable = (ScriptPlayable<TimelineGameObjectEventBehaviour>)playable.GetInput(i);
            TimelineGameObjectEventBehaviour input = inputPlayable.GetBehaviour();
            
            // Every input is processed, including those with zero weight, so each behaviour can
            // detect its own exit when its weight drops to 0.
            input.Process(inputWeight, inputPlayable, director);
        }
    } // ProcessFrame()
} // TimelineGameObjectEventMixerBehaviour
