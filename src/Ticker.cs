/*
 * Counts calls to Tick and fires onTick on each one. A step's event fires when the count equals
 * that step's ticksRequired, and onTickTargetReached fires when the count equals
 * ticksUntilTrigger. Steps are indexed by their required count in Awake, so Tick depends on Awake
 * having run.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class Ticker : MonoBehaviour
{
    public int ticks 
    { 
        get; private set; 
    }
    
    public int ticksUntilTrigger;

    [System.Serializable]
    public class TickStep
    {
        public int ticksRequired;
        public UnityEvent onStepReached;
    }

    private Dictionary<int, TickStep> _stepsDictionary = new Dictionary<int, TickStep>();
    public bool resetTicksOnTargetReached = true;
    public TickStep[] tickSteps;
    public UnityEvent onTick;
    public UnityEvent onTickTargetReached;
    
    private void Awake()
    {
        foreach (var tickStep in tickSteps)
        {
            // Dictionary.Add throws if two steps share the same ticksRequired.
            _stepsDictionary.Add(tickStep.ticksRequired, tickStep);
        }

    }
    public void Tick()
    {
        ticks++;
        onTick.Invoke();

        if (_stepsDictionary.ContainsKey(ticks))
        {
            _stepsDictionary[ticks].onStepReached.Invoke();
        }
        // This is an equality test: without the reset, counting goes on past the target, so the
        // target fires only once. A target of 0 or less is never met, because ticks is at least 1
        // here.
        if(ticks == ticksUntilTrigger)
        {
            onTickTargetReached.Invoke();
            if (resetTicksOnTargetReached)
                ResetTicks();
        }
    }

    public void ResetTicks()
    {
        ticks = 0;
    }

    /// <summary>
    /// Changing the target does not reset ticks, so a target at or below the current count is not
    /// met until ResetTicks runs.
    /// </summary>
    public void SetTicksUntilTrigger(int newTicksUntilTrigger)
    {
        ticksUntilTrigger = newTicksUntilTrigger;
    }
}
