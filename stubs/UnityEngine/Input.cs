// Plain stand-in for the Unity engine: input. SetAxis and PressKey are host-facing, not Unity API.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        private static readonly Dictionary<string, float> axes = new();
        private static readonly HashSet<KeyCode> keysDown = new();

        public static float GetAxis(string axisName) => axes.GetValueOrDefault(axisName);
        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
        public static bool anyKeyDown => keysDown.Count > 0;

        /// <summary>
        /// Holds the axis at the value until it is set again.
        /// </summary>
        public static void SetAxis(string axisName, float value) => axes[axisName] = value;

        /// <summary>
        /// The key reads as gone down during the next frame only.
        /// </summary>
        public static void PressKey(KeyCode key) => keysDown.Add(key);

        internal static void EndFrame() => keysDown.Clear();

        internal static void Reset()
        {
            axes.Clear();
            keysDown.Clear();
        }
    }

    public enum KeyCode
    {
        Escape,
        JoystickButton7
    }
}
