/*
 * Raises onWaitComplete after a delay, taken either from the serialized data or from a passed
 * Data. Each call starts its own coroutine, so overlapping waits each fire.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

public class WaitForSecondsCommand : MonoBehaviour
{
    [Serializable]
    public class Data
    {
        public float timeToWait;
    }
        
    [SerializeField]
    private Data _data;
    public bool waitForRealTime;
    public UnityEvent onWaitComplete;

    public void WaitUsingInternalData()
    {
        Wait(_data);
    }
    
    public void Wait(Data data)
    {
        StartCoroutine(_Wait(data));
    }

    private IEnumerator _Wait(Data data)
    {
        // Real time ignores Time.timeScale, so the wait still ends while the game is paused.
        if(waitForRealTime)
            yield return new WaitForSecondsRealtime(data.timeToWait);
        else
            yield return new WaitForSeconds(data.timeToWait);
        
        onWaitComplete.Invoke();
    }
}
