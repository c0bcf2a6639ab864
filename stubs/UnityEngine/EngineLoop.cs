// Plain stand-in for the Unity engine: the frame loop and coroutines. EngineLoop is host-facing and
// not Unity API; the host builds a scene and steps it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Steps frames of a fixed 1/60 s in Unity's order: Start, FixedUpdate, the physics step and its
    /// messages, coroutines waiting on WaitForFixedUpdate, Update, the other coroutines, then
    /// animator and audio time.
    /// </summary>
    public static class EngineLoop
    {
        private const float FrameTime = 1f / 60;

        internal static readonly List<GameObject> objects = new();
        private static readonly List<Coroutine> coroutines = new();
        private static readonly Dictionary<(Type, string), MethodInfo> messages = new();
        private static long frame;

        internal static double time => frame / 60.0;

        /// <summary>
        /// Clears the scene and the engine's state for a fresh one.
        /// </summary>
        public static void Reset()
        {
            objects.Clear();
            coroutines.Clear();
            Physics.contacts.Clear();
            Input.Reset();
            frame = 0;
        }

        public static void Run(float seconds)
        {
            for (var i = 0; i < Math.Round(seconds / FrameTime); i++) Step();
        }

        public static void Step()
        {
            Time.deltaTime = FrameTime;
            foreach (var behaviour in Behaviours().Where(b => !b.started))
            {
                behaviour.started = true;
                Send(behaviour, "Start");
            }
            foreach (var behaviour in Behaviours()) Send(behaviour, "FixedUpdate");
            Physics.Step(FrameTime);
            Resume(true);
            foreach (var behaviour in Behaviours()) Send(behaviour, "Update");
            Resume(false);
            frame++;
            foreach (var animator in Object.FindObjectsOfType<Animator>().Where(a => a.enabled)) animator.Advance(FrameTime);
            foreach (var audioSource in Object.FindObjectsOfType<AudioSource>()) audioSource.Advance(FrameTime);
            Input.EndFrame();
        }

        /// <summary>
        /// Enabled behaviours of active objects, as the frame starts each phase.
        /// </summary>
        private static List<MonoBehaviour> Behaviours() =>
            Object.FindObjectsOfType<MonoBehaviour>().Where(b => b.enabled).ToList();

        internal static void Awake(MonoBehaviour behaviour)
        {
            behaviour.awoken = true;
            Send(behaviour, "Awake");
        }

        /// <summary>
        /// Behaviours of newly active objects wake; coroutines of inactive ones stop.
        /// </summary>
        internal static void OnActiveChanged()
        {
            foreach (var coroutine in coroutines.Where(c => !c.owner.gameObject.activeInHierarchy)) coroutine.done = true;
            foreach (var behaviour in Object.FindObjectsOfType<MonoBehaviour>().Where(b => !b.awoken)) Awake(behaviour);
        }

        /// <summary>
        /// Calls the script's own message handler, private or inherited, if it has one.
        /// </summary>
        internal static void Send(Component target, string message, object argument = null)
        {
            var type = target.GetType();
            if (!messages.TryGetValue((type, message), out var method))
            {
                for (var t = type; t != null && method == null; t = t.BaseType)
                    method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public |
                        BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
                messages[(type, message)] = method;
            }
            if (method == null) return;
            var arguments = method.GetParameters().Length == 0 ? null : new[] { argument };
            method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, arguments, null);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var coroutine = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(coroutine);
            Advance(coroutine);
            return coroutine;
        }

        internal static void StopCoroutine(Coroutine coroutine)
        {
            for (; coroutine != null; coroutine = coroutine.inner) coroutine.done = true;
        }

        /// <summary>
        /// Runs the coroutine to its next wait. A nested IEnumerator runs as part of it; a finished
        /// coroutine hands on at once to those that wait on it.
        /// </summary>
        private static void Advance(Coroutine coroutine)
        {
            coroutine.frame = frame;
            while (!coroutine.done)
            {
                if (!coroutine.routine.MoveNext())
                {
                    coroutine.done = true;
                    foreach (var waiting in coroutines.Where(c => c.wait == coroutine && !c.done).ToList()) Advance(waiting);
                    return;
                }
                coroutine.wait = coroutine.routine.Current;
                if (coroutine.wait is IEnumerator nested) coroutine.wait = coroutine.inner = StartCoroutine(coroutine.owner, nested);
                if (coroutine.wait is WaitForSeconds seconds) coroutine.resumeAt = time + seconds.seconds - 1e-9;
                if (coroutine.wait is not Coroutine { done: true }) return;
            }
        }

        private static void Resume(bool fixedPhase)
        {
            foreach (var coroutine in coroutines.ToList())
            {
                if (coroutine.done || coroutine.frame == frame) continue;
                var ready = coroutine.wait switch
                {
                    WaitForFixedUpdate => fixedPhase,
                    _ when fixedPhase => false,
                    WaitForSeconds => time >= coroutine.resumeAt,
                    WaitUntil until => until.predicate(),
                    Coroutine => false,
                    _ => true
                };
                if (ready) Advance(coroutine);
            }
            coroutines.RemoveAll(c => c.done);
        }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal object wait;
        internal Coroutine inner;
        internal double resumeAt;
        internal long frame;
        internal bool done;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public sealed class WaitUntil
    {
        internal readonly Func<bool> predicate;

        public WaitUntil(Func<bool> predicate) => this.predicate = predicate;
    }
}
