using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs actions queued from any thread (ad SDK callbacks) on the main thread, in its Update.
/// </summary>
public class UnityThread : MonoBehaviour
{
    private static List<Action> actionQueue = new List<Action>();

    public static void executeInUpdate(Action action)
    {
        lock (actionQueue)
        {
            actionQueue.Add(action);
        }
    }

    void Update()
    {
        List<Action> actions;
        lock (actionQueue)
        {
            actions = new List<Action>(actionQueue);
            actionQueue.Clear();
        }
        foreach (Action action in actions)
        {
            action();
        }
    }
}
