// Stand-in for UnityEngine's Input, KeyCode, Touch and TouchPhase (Unity is not here): the host sets mouse/key states;
// a held left button also reads as one touch (fingerId 0), as on the phone.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow,
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        static Vector3 mouse, lastMouse;
        static bool held, down, up, pendingUp;
        static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();

        public static bool multiTouchEnabled { get; set; } = true;
        public static Vector3 mousePosition => mouse;
        /// <summary>
        /// Buttons other than 0 always read false in these two checks; Unity also reports the right
        /// (1) and middle (2) buttons.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && down;
        public static bool GetMouseButtonUp(int button) => button == 0 && up;
        public static int touchCount => held || down || up ? 1 : 0;
        public static Touch GetTouch(int index)
        {
            if (index < 0 || index >= touchCount) throw new ArgumentException("Index out of bounds.");
            return new Touch
            {
                fingerId = 0, position = mouse,
                phase = down ? TouchPhase.Began : up ? TouchPhase.Ended : mouse != lastMouse ? TouchPhase.Moved : TouchPhase.Stationary,
            };
        }

        public static bool GetKey(KeyCode key) => keys.Contains(key);
        /// <summary>
        /// This gives the same answer as GetKey, because every key is cleared at the end of each
        /// frame. In Unity, GetKey stays true for as long as the key is held.
        /// </summary>
        public static bool GetKeyDown(KeyCode key) => keys.Contains(key);

        static KeyCode Parse(string name)
        {
            switch ((name ?? "").ToLowerInvariant())
            {
                case "escape": return KeyCode.Escape;
                case "space": return KeyCode.Space;
                case "return": case "enter": return KeyCode.Return;
                case "up": return KeyCode.UpArrow;
                case "down": return KeyCode.DownArrow;
                case "left": return KeyCode.LeftArrow;
                case "right": return KeyCode.RightArrow;
            }
            if (name.Length == 1 && char.IsDigit(name[0])) return KeyCode.Alpha0 + (name[0] - '0');
            if (Enum.TryParse(name, true, out KeyCode k) && Enum.IsDefined(k)) return k;
            throw new ArgumentException("Input Key named: " + name + " is unknown");
        }

        // Host: a mouse action at screen position (x, y); a press and release within one frame are seen over two frames.
        public static void HostMouse(string action, float x, float y)
        {
            mouse = new Vector3(x, y, 0);
            switch (action)
            {
                case "down": if (!held) { held = down = true; pendingUp = false; } break;
                case "move": break;
                case "up": if (down) pendingUp = true; else if (held) { held = false; up = true; } break;
                default: throw new ArgumentException("mouse action must be down, move or up: " + action);
            }
        }

        // Host: the key goes down (and is held) during the next frame.
        public static void HostKey(string keyName) => keys.Add(Parse(keyName));

        internal static void InternalEndFrame()
        {
            down = up = false;
            if (pendingUp) { pendingUp = false; held = false; up = true; }
            lastMouse = mouse;
            keys.Clear();
        }
    }
}
