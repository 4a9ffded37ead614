// Stand-in for Unity's player loop (not a Unity API): the frame loop a host or test drives, plus UnityEngine.Time.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Engine
    {
        public const float FixedStep = 1f / 60f;
        public static readonly List<Exception> Errors = new List<Exception>();

        internal sealed class Invocation { public MonoBehaviour owner; public string method; public float due, repeat; }
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(Object obj, float due)> destroyQueue = new List<(Object, float)>();

        // One frame: time, input, Start, FixedUpdate, Update, coroutines and invokes, LateUpdate, end of frame, destroys.
        public static void Step()
        {
            // Each frame advances a fixed 1/60 s instead of the real elapsed time as in Unity.
            // With timeScale 1 and the default fixedDeltaTime, the loop below runs FixedUpdate
            // once per frame; at timeScale 0.5 it runs every other frame.
            Time.Advance(FixedStep);
            Input.NextFrame();
            ForEachLive(b => { if (!b.started) { b.started = true; Messages.Call(b, "Start"); } });
            while (Time.fixedTime + Time.fixedDeltaTime <= Time.time + 1e-5f)
            {
                Time.fixedTime += Time.fixedDeltaTime;
                ForEachLive(b => { if (b.started) Messages.Call(b, "FixedUpdate"); });
                Resume(c => c.waitFor is WaitForFixedUpdate);
            }
            ForEachLive(b => { if (b.started) Messages.Call(b, "Update"); });
            RunInvokes();
            Resume(c => c.frame == Time.frameCount ? false
                : c.waitFor == null ? true
                : c.waitFor is WaitForSeconds ? Time.time + 1e-4f >= c.waitUntil
                : c.waitFor is Coroutine w ? w.done
                : c.waitFor is WaitForEndOfFrame || c.waitFor is WaitForFixedUpdate ? false
                : IsDone(c.waitFor));
            Animation.Tick(Time.deltaTime);
            AudioSource.Tick(Time.unscaledDeltaTime);
            ForEachLive(b => { if (b.started) Messages.Call(b, "LateUpdate"); });
            Resume(c => c.waitFor is WaitForEndOfFrame);
            FlushDestroys();
            Application.FinishPendingLoad();
        }

        public static void Step(int frames) { for (int i = 0; i < frames; i++) Step(); }
        public static void Run(float seconds) { Step(Math.Max(1, (int)Math.Ceiling(seconds / FixedStep - 1e-4))); }

        // Unity's application events, sent to every active script.
        public static void ApplicationPause(bool paused) { SendToAll("OnApplicationPause", paused); }
        public static void ApplicationFocus(bool focused) { SendToAll("OnApplicationFocus", focused); }
        internal static void SendToAll(string message, object arg) { ForEachLive(b => Messages.Call(b, message, arg)); }

        // Destroys every object (kept on load or not, assets too) and clears time, input and engine state.
        public static void Reset()
        {
            foreach (GameObject go in GameObject.All()) if (go.transform.parent == null) Guard(go.DestroyNow);
            foreach (GameObject go in GameObject.All()) Guard(go.DestroyNow);
            coroutines.Clear(); invokes.Clear(); destroyQueue.Clear(); Errors.Clear();
            Time.Reset(); Input.Reset(); Application.Reset(); Resources.Reset(); Physics.Reset(); Screen.Reset();
        }

        // Unity logs an exception thrown by a script and goes on; it is also kept in Errors for tests.
        internal static void Report(Exception e)
        {
            Errors.Add(e);
            Debug.LogException(e);
        }
        static void Guard(Action a) { try { a(); } catch (Exception e) { Report(e); } }

        static void ForEachLive(Action<Behaviour> message)
        {
            foreach (GameObject go in GameObject.All())
            {
                if (!go.activeInHierarchy) continue;
                foreach (Component c in go.components.ToArray())
                    if (c is Behaviour b && b.live && !b.destroyed) message(b);
            }
        }

        internal static void ScheduleDestroy(Object obj, float t)
        {
            destroyQueue.Add((obj, t > 0 ? Time.time + t : -1f));
        }
        static void FlushDestroys()
        {
            foreach (var d in destroyQueue.ToArray())
                if (d.due <= Time.time) { destroyQueue.Remove(d); if (d.obj) Guard(d.obj.DestroyNow); }
        }
        internal static void DestroyScene()
        {
            foreach (GameObject go in GameObject.All())
                if (go.inScene && go.transform.parent == null && !go.keepOnLoad) Guard(go.DestroyNow);
        }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            var c = new Coroutine { owner = owner, root = routine, methodName = methodName };
            c.stack.Push(routine);
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                c.done = true;
                return c;
            }
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> match)
        {
            foreach (Coroutine c in coroutines.ToArray())
                if (c.owner == (object)owner && match(c)) { c.done = true; coroutines.Remove(c); }
        }

        static void Resume(Func<Coroutine, bool> ready)
        {
            foreach (Coroutine c in coroutines.ToArray())
                if (!c.done && c.owner && ready(c)) Advance(c);
                else if (!c.owner) { c.done = true; coroutines.Remove(c); }
        }

        // Runs the coroutine to its next wait; a yielded IEnumerator runs nested in place.
        static void Advance(Coroutine c)
        {
            while (c.stack.Count > 0)
            {
                IEnumerator e = c.stack.Peek();
                bool more;
                try { more = e.MoveNext(); }
                catch (Exception ex) { Report(ex); more = false; c.stack.Clear(); break; }
                if (c.done) return;
                if (!more) { c.stack.Pop(); continue; }
                object y = e.Current;
                if (y is IEnumerator nested) { c.stack.Push(nested); continue; }
                c.waitFor = y;
                c.frame = Time.frameCount;
                if (y is WaitForSeconds w) c.waitUntil = Time.time + w.seconds;
                return;
            }
            c.done = true;
            coroutines.Remove(c);
        }

        static bool IsDone(object y)
        {
            if (y is AsyncOperation op) return op.isDone;
            var p = y.GetType().GetProperty("isDone");
            return p == null || (bool)p.GetValue(y);
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float repeat)
        {
            invokes.Add(new Invocation { owner = owner, method = method, due = Time.time + time, repeat = repeat });
        }
        static void RunInvokes()
        {
            foreach (Invocation i in invokes.ToArray())
            {
                if (!invokes.Contains(i) || i.due > Time.time + 1e-4f) continue;
                if (!i.owner) { invokes.Remove(i); continue; }
                if (i.repeat > 0) i.due += i.repeat; else invokes.Remove(i);
                if (!Messages.Call(i.owner, i.method)) Debug.LogError("Trying to Invoke method: " + i.method + " couldn't be called.");
            }
        }
    }

    public static class Time
    {
        static float levelStart;
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = Engine.FixedStep;
        public static float fixedTime { get; internal set; }
        public static int frameCount { get; private set; }
        /// <summary>
        /// Simulated here as the sum of the fixed frame steps, while Unity's reads the real clock,
        /// so this value does not grow between frames.
        /// </summary>
        public static float realtimeSinceStartup { get { return unscaledTime; } }
        public static float timeSinceLevelLoad { get { return time - levelStart; } }

        /// <summary>
        /// deltaTime is the same every frame here, FixedStep times timeScale (for example 1/120 s
        /// at timeScale 0.5), while Unity's follows the measured frame time.
        /// </summary>
        internal static void Advance(float step)
        {
            unscaledDeltaTime = step;
            unscaledTime += step;
            deltaTime = step * timeScale;
            time += deltaTime;
            frameCount++;
        }
        internal static void LevelLoaded() { levelStart = time; }
        internal static void Reset()
        {
            time = deltaTime = unscaledTime = unscaledDeltaTime = fixedTime = levelStart = 0f;
            timeScale = 1f; fixedDeltaTime = Engine.FixedStep; frameCount = 0;
        }
    }
}
