// Stand-in for the Unity engine: the main-thread frame loop, simulated time and coroutines.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;

namespace UnityEngine
{
    public static class FrameLoop
    {
        private static readonly ConcurrentQueue<Action> posted = new ConcurrentQueue<Action>();
        private static readonly List<Action> frameCallbacks = new List<Action>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Coroutine> endOfFrame = new List<Coroutine>();
        internal static readonly List<(Object target, float at)> destroyQueue = new List<(Object, float)>();

        private static int outside;

        public static void Post(Action action)
        {
            posted.Enqueue(action);
        }

        // Work running off the loop (an HTTP request) that will post back; while some is in flight
        // and nothing is posted, RunUntil waits instead of ticking, so no game time passes.
        public static bool Waiting => Volatile.Read(ref outside) > 0 && posted.IsEmpty;

        // Work is in flight or posted.
        public static bool Busy => Volatile.Read(ref outside) > 0 || !posted.IsEmpty;

        public static void BeginOutside()
        {
            Interlocked.Increment(ref outside);
        }

        public static void EndOutside()
        {
            Interlocked.Decrement(ref outside);
        }

        public static IDisposable OnFrame(Action action)
        {
            lock (frameCallbacks)
            {
                frameCallbacks.Add(action);
            }
            return new Removal(() => { lock (frameCallbacks) frameCallbacks.Remove(action); });
        }

        public static void Tick()
        {
            // As on Unity's main thread, work posted to its synchronization context runs on a later frame.
            if (!(SynchronizationContext.Current is MainThreadContext))
                SynchronizationContext.SetSynchronizationContext(new MainThreadContext());
            Time.frames++;
            for (var count = posted.Count; count > 0 && posted.TryDequeue(out var action); count--)
            {
                Run(action);
            }
            foreach (var behaviour in behaviours.ToArray())
            {
                if (!behaviour.started && behaviour.isActiveAndEnabled && behaviour.awoken)
                {
                    behaviour.started = true;
                    behaviour.Send("Start");
                }
            }
            foreach (var behaviour in behaviours.ToArray())
            {
                if (behaviour.started && behaviour.isActiveAndEnabled)
                {
                    // FixedUpdate runs exactly once per Tick, just before Update; Unity runs it on
                    // its own fixed timestep, so zero or several times in a frame.
                    behaviour.Send("FixedUpdate");
                    behaviour.Send("Update");
                }
            }
            Action[] callbacks;
            lock (frameCallbacks)
            {
                callbacks = frameCallbacks.ToArray();
            }
            foreach (var callback in callbacks)
            {
                Run(callback);
            }
            foreach (var coroutine in coroutines.ToArray())
            {
                if (coroutine.lastStep < Time.frames && coroutine.Ready())
                {
                    coroutine.Step();
                }
            }
            foreach (var behaviour in behaviours.ToArray())
            {
                if (behaviour.started && behaviour.isActiveAndEnabled)
                {
                    behaviour.Send("LateUpdate");
                }
            }
            var waiting = endOfFrame.ToArray();
            endOfFrame.Clear();
            foreach (var coroutine in waiting)
            {
                coroutine.Step();
            }
            foreach (var entry in destroyQueue.ToArray())
            {
                if (entry.at <= Time.time)
                {
                    destroyQueue.Remove(entry);
                    entry.target.DestroyNow();
                }
            }
        }

        public static void RunUntil(Func<bool> done, int maxFrames = 100000)
        {
            for (var frame = 0; !done(); frame++)
            {
                if (frame >= maxFrames)
                {
                    throw new TimeoutException("FrameLoop.RunUntil: not done after " + maxFrames + " frames");
                }
                if (Waiting)
                {
                    Thread.Sleep(1);
                    frame--;
                    continue;
                }
                Tick();
            }
        }

        internal static void Run(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        private sealed class MainThreadContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback callback, object state) => FrameLoop.Post(() => callback(state));
        }

        private class Removal : IDisposable
        {
            private Action remove;

            public Removal(Action remove)
            {
                this.remove = remove;
            }

            public void Dispose()
            {
                remove?.Invoke();
                remove = null;
            }
        }
    }

    public static class Time
    {
        internal static long frames;

        public static int frameCount => (int) frames;
        /// <summary>
        /// Time follows the frame counter at a fixed 60 frames per second, not the clock: after 120
        /// ticks time is 2.0 however long they took, so WaitForSeconds and delayed Destroy count
        /// ticks; Unity measures real elapsed time.
        /// </summary>
        public static float time => (float) (frames / 60.0);
        /// <summary>
        /// Always 1/60 here; Unity's deltaTime is the measured length of the last frame.
        /// </summary>
        public static float deltaTime => 1f / 60;
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current => null;

        public bool MoveNext()
        {
            return keepWaiting;
        }

        public void Reset()
        {
        }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        private readonly Func<bool> predicate;

        public WaitUntil(Func<bool> predicate)
        {
            this.predicate = predicate;
        }

        public override bool keepWaiting => !predicate();
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        private readonly Func<bool> predicate;

        public WaitWhile(Func<bool> predicate)
        {
            this.predicate = predicate;
        }

        public override bool keepWaiting => predicate();
    }

    // A running coroutine: a stack of nested enumerators and what the top one waits on.
    public sealed class Coroutine : YieldInstruction
    {
        private readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        internal long lastStep;
        private object waitingOn;
        private float resumeAt;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
            stack.Push(routine);
            FrameLoop.coroutines.Add(this);
            Step();
        }

        internal bool Ready()
        {
            switch (waitingOn)
            {
                case WaitForSeconds _: return Time.time >= resumeAt;
                case AsyncOperation operation: return operation.isDone;
                case Coroutine other: return other.done;
                case WaitForEndOfFrame _: return false;
                default: return true;
            }
        }

        internal void Step()
        {
            lastStep = Time.frames;
            waitingOn = null;
            while (!done)
            {
                bool more;
                try
                {
                    more = stack.Peek().MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Stop();
                    return;
                }
                if (!more)
                {
                    stack.Pop();
                    if (stack.Count == 0)
                    {
                        Stop();
                    }
                    continue;
                }
                var current = stack.Peek().Current;
                if (current is IEnumerator nested)
                {
                    stack.Push(nested);
                    continue;
                }
                waitingOn = current;
                if (current is WaitForSeconds wait)
                {
                    resumeAt = Time.time + wait.seconds;
                }
                else if (current is WaitForEndOfFrame)
                {
                    FrameLoop.endOfFrame.Add(this);
                }
                return;
            }
        }

        internal void Stop()
        {
            done = true;
            FrameLoop.coroutines.Remove(this);
            FrameLoop.endOfFrame.Remove(this);
        }
    }
}
