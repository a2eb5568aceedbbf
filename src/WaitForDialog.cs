/*
 * Keeps a coroutine suspended while the given function returns true, calling it each time Unity
 * checks keepWaiting.
 */
using UnityEngine;
using System;

public class WaitForDialog : CustomYieldInstruction
{
    private Func<bool> _waitFunction;

    public override bool keepWaiting
    {
        get
        {
            return _waitFunction();
        }
    }

    public WaitForDialog(Func<bool> waitFunction)
    {
        this._waitFunction = waitFunction;
    }
}
