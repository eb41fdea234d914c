// Stand-in for BepInEx's ThreadingHelper: actions queued from any thread run in EngineLoop's next
// frame, on the main thread.
using System;
using System.Collections.Concurrent;

namespace BepInEx;

public sealed class ThreadingHelper
{
    private readonly ConcurrentQueue<Action> _queue = new();

    public static ThreadingHelper Instance { get; } = new();

    public void StartSyncInvoke(Action action)
    {
        _queue.Enqueue(action);
    }

    internal void RunQueued()
    {
        while (_queue.TryDequeue(out Action action))
        {
            action();
        }
    }
}
