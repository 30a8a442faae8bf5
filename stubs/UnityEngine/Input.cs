// Stand-in for UnityEngine's Input and KeyCode (Unity is not available here): keys and mouse come from the host's setters.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        Return = 13,
        Escape = 27,
        Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow,
    }

    public static class Input
    {
        private static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> wentDown = new HashSet<KeyCode>();
        private static bool mouseHeld;

        public static Vector3 mousePosition { get; private set; }

        public static bool GetKey(KeyCode key)
        {
            return held.Contains(key);
        }

        // True during the frame after the host pressed the key.
        public static bool GetKeyDown(KeyCode key)
        {
            return wentDown.Contains(key);
        }

        public static bool GetMouseButton(int button)
        {
            return button == 0 && mouseHeld;
        }

        // Stand-in only: the host presses or releases a key before the next frame.
        public static void SetKey(KeyCode key, bool down)
        {
            if (down && held.Add(key))
                wentDown.Add(key);
            else if (!down)
                held.Remove(key);
        }

        // Stand-in only: the host moves the mouse and holds or releases button 0.
        public static void SetMouse(Vector3 position, bool down)
        {
            mousePosition = position;
            mouseHeld = down;
        }

        // Called by EngineLoop.RunFrame at the end of each frame.
        internal static void EndFrame()
        {
            wentDown.Clear();
        }

        public static void Reset()
        {
            held.Clear();
            wentDown.Clear();
            mouseHeld = false;
            mousePosition = Vector3.zero;
        }
    }
}
