/*
 * Routes named, parameterless events between components. Callbacks are stored per event name,
 * keyed by the delegate itself, and InvokeEvent runs every callback registered under a name. Each
 * invocation iterates a copy, so callbacks may register or unregister during it, and one-off
 * callbacks are removed after all have run. InvokeEvent and UnregisterEvent ignore unknown names.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class EventMessenger : MonoBehaviour
{
    Dictionary<string, CallbackCollection> events = new Dictionary<string, CallbackCollection>();

    private class CallbackCollection
    {
        /// <summary>
        /// Because the key is the delegate, the same method on the same target can be registered
        /// only once per event; a second Add throws ArgumentException.
        /// </summary>
        public Dictionary<Action, SingleCallback> callbacks = new Dictionary<Action, SingleCallback>();

        public CallbackCollection() { }
        public CallbackCollection(CallbackCollection input)
        {
            // Shallow copy: the dictionary is new but the SingleCallback objects are shared.
            callbacks = new Dictionary<Action, SingleCallback>(input.callbacks);
        }

        public void AddCallback(SingleCallback callback)
        {
            callbacks.Add(callback.callbackFunction, callback);
        }
    }

    private class SingleCallback
    {
        public Action callbackFunction;
        public bool isOneOff;
    }

    /// <summary>
    /// Registers callbacks for a specifig eventName. The callback is an void function that takes no paramenters. Example:
    /// Unity.RegisterEvent("EnemyDied", MyFunctionCallback);
    /// void MyFunctionCallback() 
    /// If the event is called, the function callback will be invoked.
    /// </summary>
    /// <param name="eventName"></param>
    /// <param name="callback"></param>
    public void RegisterEvent(string eventName, Action callback, bool oneOff = false)
    {
        // A name's collection is created on its first registration.
        if(!events.ContainsKey(eventName))
        {
            CallbackCollection newCollection = new CallbackCollection();
            events.Add(eventName, newCollection);
        }
        SingleCallback newCallback = new SingleCallback() { callbackFunction = callback, isOneOff = oneOff };
        events[eventName].AddCallback(newCallback);
    }

    public void UnregisterEvent(string eventName, Action eventCallback)
    {
        if(events.ContainsKey(eventName))
        {
            var collection = events[eventName];
            if(collection.callbacks.ContainsKey(eventCallback))
            {
                collection.callbacks.Remove(eventCallback);
            }
        }
    }

    public void InvokeEvent(string eventName)
    {
        if(events.ContainsKey(eventName))
        {
            List<Action> oneOffEvents = new List<Action>();
            var collection = new CallbackCollection(events[eventName]);
            // Callbacks run in dictionary enumeration order, which is not guaranteed to be
            // registration order.
            foreach(var singleCallback in collection.callbacks)
            {                
                singleCallback.Value.callbackFunction.Invoke();
                if(singleCallback.Value.isOneOff)
                {
                    oneOffEvents.Add(singleCallback.Value.callbackFunction);
                }
            }
            foreach(var callbackFunction in oneOffEvents)
            {
                events[eventName].callbacks.Remove(callbackFunction);
            }
        }
    }

}
