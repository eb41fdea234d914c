// Stand-in for the Unity engine's frame loop, which the host drives: the engine itself isn't here.
using System.Collections;
using System.Collections.Generic;
using BepInEx;

namespace UnityEngine;

public static class EngineLoop
{
    private static List<(MonoBehaviour Owner, IEnumerator Routine, float ResumeAt)> _coroutines = new();

    /// <summary>
    /// Runs one frame: clears the last frame's draws, advances Time, runs Update then LateUpdate on
    /// each live component of an active GameObject, resumes the coroutines that are due, and runs
    /// the actions queued through ThreadingHelper.
    /// </summary>
    public static void RunFrame(float deltaTime)
    {
        Graphics.Draws.Clear();
        Time.time += deltaTime;
        Input.BeginFrame();
        foreach (string phase in new[] { "Update", "LateUpdate" })
        {
            foreach (GameObject gameObject in GameObject.Live.ToArray())
            {
                foreach (Component component in gameObject.Components.ToArray())
                {
                    if (gameObject.activeSelf && component)
                    {
                        component.RunLifecycleMethod(phase);
                    }
                }
            }
        }

        List<(MonoBehaviour Owner, IEnumerator Routine, float ResumeAt)> waiting = _coroutines;
        _coroutines = new();
        foreach ((MonoBehaviour owner, IEnumerator routine, float resumeAt) in waiting)
        {
            // A coroutine ends with its owner, as in Unity.
            if (!owner)
            {
                continue;
            }
            if (Time.time >= resumeAt)
            {
                StepCoroutine(owner, routine);
            }
            else
            {
                _coroutines.Add((owner, routine, resumeAt));
            }
        }

        ThreadingHelper.Instance.RunQueued();
    }

    /// <summary>
    /// Runs the routine to its next yield. A WaitForSeconds counts from this moment, so one object
    /// yielded again waits its full time again.
    /// </summary>
    internal static void StepCoroutine(MonoBehaviour owner, IEnumerator routine)
    {
        if (routine.MoveNext())
        {
            float wait = routine.Current is WaitForSeconds waitForSeconds ? waitForSeconds.Seconds : 0f;
            _coroutines.Add((owner, routine, Time.time + wait));
        }
    }
}
