// Stand-in for UnityEngine.Input (Unity engine, legacy input) and Touch: state the host sets between frames.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Touch
    {
        public Vector2 position { get; }
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> downThisFrame = new HashSet<KeyCode>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        public static Vector3 mousePosition { get; set; }

        // No touch screen: there are never any touches.
        public static int touchCount => 0;

        public static bool anyKeyDown => downThisFrame.Count > 0;

        public static Touch GetTouch(int index)
        {
            return default;
        }

        public static bool GetKey(KeyCode key)
        {
            return held.Contains(key);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return downThisFrame.Contains(key);
        }

        /// <summary>An axis nobody has set reads 0.</summary>
        public static float GetAxis(string axisName)
        {
            axes.TryGetValue(axisName, out float value);
            return value;
        }

        /// <summary>A key going down is "down" until the next EndFrame, and held until it goes up.</summary>
        public static void SetKey(KeyCode key, bool down)
        {
            if (down)
            {
                if (held.Add(key))
                {
                    downThisFrame.Add(key);
                }
            }
            else
            {
                held.Remove(key);
            }
        }

        public static void SetAxis(string axisName, float value)
        {
            axes[axisName] = value;
        }

        /// <summary>Called by the engine loop at the end of each frame.</summary>
        public static void EndFrame()
        {
            downThisFrame.Clear();
        }
    }
}
