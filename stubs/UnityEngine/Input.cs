// Stand-in for UnityEngine.Screen, Input and SystemInfo: a 1280x720 screen, no key or button pressed unless the host presses
// one, and the machine's facts.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    /// <summary>The screen's size in pixels; the host may set it.</summary>
    public static class Screen
    {
        public static int width { get; set; } = 1280;
        public static int height { get; set; } = 720;
    }

    public enum KeyCode { None = 0, Escape = 27, A = 97, R = 114 }

    public static class Input
    {
        static readonly Dictionary<KeyCode, int> s_keyDown = new Dictionary<KeyCode, int>();
        static readonly Dictionary<int, int> s_buttonDown = new Dictionary<int, int>(), s_buttonUp = new Dictionary<int, int>();

        /// <summary>Where the mouse is, in screen pixels; the host may move it.</summary>
        public static Vector3 mousePosition { get; set; }
        public static bool multiTouchEnabled { get; set; } = true;
        public static bool GetKeyDown(KeyCode key) { return s_keyDown.TryGetValue(key, out int f) && f == Time.frameCount; }
        public static bool GetMouseButtonDown(int button) { return s_buttonDown.TryGetValue(button, out int f) && f == Time.frameCount; }
        public static bool GetMouseButtonUp(int button) { return s_buttonUp.TryGetValue(button, out int f) && f == Time.frameCount; }

        /// <summary>For the host: the key goes down on the next frame.</summary>
        public static void PressKey(KeyCode key) { s_keyDown[key] = Time.frameCount + 1; }
        /// <summary>For the host: a tap of the mouse button at the position, down on the next frame and up on the one after.</summary>
        public static void Tap(int button, Vector3 position)
        {
            mousePosition = position;
            s_buttonDown[button] = Time.frameCount + 1;
            s_buttonUp[button] = Time.frameCount + 2;
        }
    }

    public static class SystemInfo
    {
        static string s_id;
        /// <summary>A stable id for this machine and user: a SHA-1 of their names, in hex.</summary>
        public static string deviceUniqueIdentifier
        {
            get
            {
                if (s_id != null) return s_id;
                byte[] hash = SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName));
                return s_id = Convert.ToHexString(hash).ToLowerInvariant();
            }
        }
        public static bool supportsImageEffects { get { return true; } }
    }
}
