// Stand-in for the Unity engine (UnityEngine.Input, Touch, KeyCode): input state set by the Host.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        Escape = 27
    }

    public struct Touch
    {
        public Vector2 position;
    }

    public static class Input
    {
        internal static Vector3 s_MousePosition;
        internal static bool s_MouseHeld;
        static bool s_MouseHeldBefore;
        internal static readonly HashSet<KeyCode> s_KeysDown = new HashSet<KeyCode>();
        internal static Vector2[] s_Touches = new Vector2[0];

        public static bool multiTouchEnabled = true;

        internal static void Reset()
        {
            s_MousePosition = Vector3.zero;
            s_MouseHeld = false;
            s_MouseHeldBefore = false;
            s_KeysDown.Clear();
            s_Touches = new Vector2[0];
        }

        internal static void EndFrame()
        {
            s_MouseHeldBefore = s_MouseHeld;
            s_KeysDown.Clear();
        }

        public static Vector3 mousePosition
        {
            get { return s_MousePosition; }
        }

        /// <summary>
        /// Only button 0 is modelled, so any other button reads as never held, pressed or released,
        /// unlike Unity, which also tracks the right and middle buttons.
        /// </summary>
        public static bool GetMouseButton(int button)
        {
            return button == 0 && s_MouseHeld;
        }

        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && s_MouseHeld && !s_MouseHeldBefore;
        }

        public static bool GetMouseButtonUp(int button)
        {
            return button == 0 && !s_MouseHeld && s_MouseHeldBefore;
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return s_KeysDown.Contains(key);
        }

        public static int touchCount
        {
            get { return s_Touches.Length; }
        }

        public static Touch GetTouch(int index)
        {
            return new Touch { position = s_Touches[index] };
        }
    }
}
