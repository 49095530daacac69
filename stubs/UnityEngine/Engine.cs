// Stand-in for the Unity engine's frame loop, clock and saved settings: no physics, rendering or input.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// The host lets time pass with Tick and empties the scene with Reset.
    /// </summary>
    public static class Engine
    {
        // A wait is due within this much of its time, so float frame steps don't miss it by a frame.
        const double Slack = 1e-4;

        internal static double time;
        internal static List<GameObject> objects = new List<GameObject>();
        static List<(double at, IEnumerator routine)> routines = new List<(double, IEnumerator)>();
        static List<(double at, Action action)> later = new List<(double, Action)>();

        public static void Tick(float deltaTime)
        {
            time += deltaTime;
            Time.deltaTime = deltaTime;
            foreach (MonoBehaviour behaviour in Running().Where(b => !b.started))
            {
                behaviour.started = true;
                Call(behaviour, "Start");
            }
            foreach (MonoBehaviour behaviour in Running())
            {
                Call(behaviour, "FixedUpdate");
            }
            foreach (MonoBehaviour behaviour in Running())
            {
                Call(behaviour, "Update");
            }
            foreach (var due in routines.Where(r => r.at <= time + Slack).ToList())
            {
                routines.Remove(due);
                Run(due.routine);
            }
            foreach (var due in later.Where(l => l.at <= time + Slack).ToList())
            {
                later.Remove(due);
                due.action();
            }
        }

        public static void Reset()
        {
            objects.Clear();
            routines.Clear();
            later.Clear();
            PlayerPrefs.ints.Clear();
            time = 0;
            Time.deltaTime = 0f;
        }

        static List<MonoBehaviour> Running() => objects.Where(o => o && o.activeSelf).SelectMany(o => o.components.OfType<MonoBehaviour>()).Where(b => b.enabled).ToList();

        /// <summary>
        /// Goes on with a coroutine to its next yield.
        /// </summary>
        internal static void Run(IEnumerator routine)
        {
            if (routine.MoveNext())
            {
                routines.Add((time + ((routine.Current as WaitForSeconds)?.seconds ?? 0f), routine));
            }
        }

        internal static void Later(float delay, Action action) => later.Add((time + delay, action));

        internal static void Call(object target, string methodName, params object[] args) =>
            target.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(target, args);
    }

    public static class Time
    {
        public static float deltaTime;
        public static float time => (float)Engine.time;
    }

    /// <summary>
    /// Kept in memory.
    /// </summary>
    public static class PlayerPrefs
    {
        internal static Dictionary<string, int> ints = new Dictionary<string, int>();

        public static int GetInt(string key, int defaultValue = 0) => ints.GetValueOrDefault(key, defaultValue);

        public static void SetInt(string key, int value) => ints[key] = value;
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class PropertyAttribute : Attribute
    {
    }
}
