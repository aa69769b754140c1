// Stand-in for Unity: vectors, maths, random numbers, time, input, logging and quitting, written from the game's calls.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public float sqrMagnitude => x * x + y * y;

        public static Vector2 ClampMagnitude(Vector2 vector, float maxLength)
        {
            var length = (float)Math.Sqrt(vector.sqrMagnitude);
            return length > maxLength ? vector * (maxLength / length) : vector;
        }

        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
        public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0f);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 one => new Vector3(1f, 1f, 1f);

        public static float Distance(Vector3 a, Vector3 b)
        {
            var d = a - b;
            return (float)Math.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z);
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
    }

    public static class Mathf
    {
        public static int CeilToInt(float f) => (int)Math.Ceiling(f);
        public static float Abs(float f) => Math.Abs(f);
    }

    public static class Random
    {
        static System.Random generator = new System.Random();

        public static void InitState(int seed) => generator = new System.Random(seed);
        public static int Range(int minInclusive, int maxExclusive) => generator.Next(minInclusive, maxExclusive);
    }

    public static class Time
    {
        // The stand-in's game clock: it moves only with Engine.Step.
        public static float realtimeSinceStartup { get; internal set; }
    }

    public static class Debug
    {
        public static void LogWarning(object message, Object context = null) => Console.WriteLine(message);
    }

    public static class Application
    {
        public static bool quitRequested { get; private set; }

        /// <summary>
        /// This only sets quitRequested and prints; the host loop stops on the flag, while Unity's
        /// Quit closes the player itself.
        /// </summary>
        public static void Quit()
        {
            quitRequested = true;
            Console.WriteLine("Application.Quit");
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    // Axes and buttons by name, held at the values that the host sets; a button is down in the first frame it is held.
    public static class Input
    {
        static readonly Dictionary<string, float> values = new Dictionary<string, float>();
        static readonly HashSet<string> pressed = new HashSet<string>();

        public static void Set(string name, float value)
        {
            if (value == 0f)
                pressed.Remove(name);
            else if (GetAxis(name) == 0f)
                pressed.Add(name);
            values[name] = value;
        }

        /// <summary>
        /// A name never set reads 0, unlike Unity, which throws an ArgumentException for an axis or
        /// button not set up in the Input Manager.
        /// </summary>
        public static float GetAxis(string axisName) => values.TryGetValue(axisName, out var value) ? value : 0f;
        public static bool GetButton(string buttonName) => GetAxis(buttonName) != 0f;
        public static bool GetButtonDown(string buttonName) => pressed.Contains(buttonName);

        internal static void EndFrame() => pressed.Clear();
    }
}
