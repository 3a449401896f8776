// Stand-in for the Unity engine's object model and frame loop (Unity is not rebuilt): game objects
// with MonoBehaviours whose Awake, Start, Update and OnDestroy are found by reflection, coroutines,
// frames of 1/60 s of game time, and Debug's log.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    public class Object
    {
        public string name { get; set; }
    }

    public class Component : Object
    {
    }

    public class Behaviour : Component
    {
    }

    public class GameObject : Object
    {
        public GameObject(string name)
        {
            this.name = name;
        }

        /// <summary>Adds the behaviour to the scene and calls its Awake at once, as Unity does.</summary>
        public T AddComponent<T>() where T : MonoBehaviour, new()
        {
            T behaviour = new T();
            behaviour.name = name;
            Engine.Add(behaviour);
            return behaviour;
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Engine.StartCoroutine(this, routine);
        }

        public void StopAllCoroutines()
        {
            Engine.StopCoroutines(this);
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal object waitingFor;
        internal double resumeAt;
        internal bool done;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    /// <summary>
    /// The frame loop. Each frame runs Start for behaviours that have not started, then every Update,
    /// then resumes the coroutines whose wait is over. An exception in any of them is logged and
    /// recorded in Errors, and the loop goes on.
    /// </summary>
    public static class Engine
    {
        public const float FrameTime = 1f / 60f;

        public static readonly List<Exception> Errors = new List<Exception>();

        private static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>Unloads the scene: every behaviour gets OnDestroy, and time starts again.</summary>
        public static void Reset()
        {
            foreach (MonoBehaviour behaviour in behaviours.ToArray())
            {
                Call(behaviour, "OnDestroy");
            }
            behaviours.Clear();
            coroutines.Clear();
            Errors.Clear();
            Time.Reset();
            Input.Reset();
        }

        public static void Step(int frames = 1)
        {
            for (int i = 0; i < frames; i++)
            {
                Time.Advance();
                Input.NextFrame();
                foreach (MonoBehaviour behaviour in behaviours.ToArray())
                {
                    if (!behaviour.started)
                    {
                        behaviour.started = true;
                        Call(behaviour, "Start");
                    }
                }
                foreach (MonoBehaviour behaviour in behaviours.ToArray())
                {
                    if (behaviour.started)
                    {
                        Call(behaviour, "Update");
                    }
                }
                foreach (Coroutine coroutine in coroutines.ToArray())
                {
                    if (!coroutine.done && IsReady(coroutine))
                    {
                        Resume(coroutine);
                    }
                }
                coroutines.RemoveAll(c => c.done);
            }
        }

        /// <summary>Runs the frames in real time, 60 a second, while keepRunning says so.</summary>
        public static void Run(Func<bool> keepRunning)
        {
            Stopwatch clock = Stopwatch.StartNew();
            long frame = 0;
            while (keepRunning())
            {
                Step();
                frame++;
                double ahead = frame * (double)FrameTime - clock.Elapsed.TotalSeconds;
                if (ahead > 0)
                {
                    Thread.Sleep(TimeSpan.FromSeconds(ahead));
                }
            }
        }

        internal static void Add(MonoBehaviour behaviour)
        {
            behaviours.Add(behaviour);
            Call(behaviour, "Awake");
        }

        /// <summary>Runs the routine up to its first yield now, as Unity does, and the rest in later frames.</summary>
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine coroutine = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(coroutine);
            Resume(coroutine);
            return coroutine;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine coroutine in coroutines)
            {
                if (coroutine.owner == owner)
                {
                    coroutine.done = true;
                }
            }
        }

        internal static void Report(Exception exception)
        {
            Errors.Add(exception);
            Debug.LogError(exception);
        }

        private static bool IsReady(Coroutine coroutine)
        {
            switch (coroutine.waitingFor)
            {
                case WaitForSeconds _:
                    return Time.now >= coroutine.resumeAt - 1e-6;
                case WWW www:
                    return www.isDone;
                case Coroutine other:
                    return other.done;
                default:
                    return true;
            }
        }

        private static void Resume(Coroutine coroutine)
        {
            try
            {
                if (!coroutine.routine.MoveNext())
                {
                    coroutine.done = true;
                    return;
                }
                coroutine.waitingFor = coroutine.routine.Current;
                if (coroutine.waitingFor is WaitForSeconds wait)
                {
                    coroutine.resumeAt = Time.now + wait.seconds;
                }
            }
            catch (Exception exception)
            {
                coroutine.done = true;
                Report(exception);
            }
        }

        private static void Call(MonoBehaviour behaviour, string methodName)
        {
            MethodInfo method = Find(behaviour.GetType(), methodName);
            if (method == null)
            {
                return;
            }
            try
            {
                method.Invoke(behaviour, null);
            }
            catch (TargetInvocationException exception)
            {
                Report(exception.InnerException);
            }
        }

        private static MethodInfo Find(Type type, string methodName)
        {
            if (methods.TryGetValue((type, methodName), out MethodInfo found))
            {
                return found;
            }
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                found = t.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (found != null)
                {
                    break;
                }
            }
            methods[(type, methodName)] = found;
            return found;
        }
    }

    public class Time
    {
        internal static double now;
        private static readonly Stopwatch realTime = Stopwatch.StartNew();

        public static float deltaTime
        {
            get { return Engine.FrameTime; }
        }

        public static float smoothDeltaTime
        {
            get { return Engine.FrameTime; }
        }

        /// <summary>Game time: frames times 1/60 s.</summary>
        public static float time
        {
            get { return (float)now; }
        }

        public static float realtimeSinceStartup
        {
            get { return (float)realTime.Elapsed.TotalSeconds; }
        }

        internal static void Advance()
        {
            now += Engine.FrameTime;
        }

        internal static void Reset()
        {
            now = 0;
        }
    }

    public class Debug
    {
        /// <summary>Where the log goes: standard output, or the log file that the start names while it draws.</summary>
        public static TextWriter output = Console.Out;

        public static void Log(object message)
        {
            output.WriteLine(message);
        }

        public static void LogError(object message)
        {
            output.WriteLine(message);
        }

        // Lines drawn with DrawLine show only in the editor's Scene view, so a player draws nothing.
        public static void DrawLine(Vector3 start, Vector3 end, Color color)
        {
        }

        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration)
        {
        }
    }
}
