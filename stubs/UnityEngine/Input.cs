// Stand-in for Unity's Input and the devices behind it (there is no controller or touch screen
// here). In the start it reads the terminal keyboard as the controller; tests set it directly.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Input
    {
        /// <summary>How long an arrow key holds its axis: a terminal sends no key-up.</summary>
        public const int ArrowFrames = 10;

        /// <summary>Set by the start while it runs in a terminal.</summary>
        public static bool readTerminal;

        private static HashSet<KeyCode> held = new HashSet<KeyCode>();
        private static HashSet<KeyCode> wasHeld = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> tapped = new HashSet<KeyCode>();
        private static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        private static readonly Dictionary<string, int> axisFrames = new Dictionary<string, int>();
        private static Touch[] currentTouches = new Touch[0];
        private static Touch[] nextTouches = new Touch[0];

        public static bool GetKeyDown(KeyCode key)
        {
            return held.Contains(key) && !wasHeld.Contains(key);
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return !held.Contains(key) && wasHeld.Contains(key);
        }

        public static float GetAxis(string axisName)
        {
            return axes.TryGetValue(axisName, out float value) ? value : 0f;
        }

        public static Touch[] touches
        {
            get { return currentTouches; }
        }

        /// <summary>The key goes down in the next frame and comes up in the one after.</summary>
        public static void Tap(KeyCode key)
        {
            tapped.Add(key);
        }

        /// <summary>The axis holds the value for the next given number of frames, then returns to exactly 0.</summary>
        public static void Push(string axisName, float value, int frames)
        {
            axes[axisName] = value;
            axisFrames[axisName] = frames;
        }

        /// <summary>The touches of the next frame only.</summary>
        public static void SetTouches(params Touch[] touchesOfNextFrame)
        {
            nextTouches = touchesOfNextFrame;
        }

        internal static void Reset()
        {
            held.Clear();
            wasHeld.Clear();
            tapped.Clear();
            axes.Clear();
            axisFrames.Clear();
            currentTouches = nextTouches = new Touch[0];
        }

        internal static void NextFrame()
        {
            foreach (string axisName in new List<string>(axisFrames.Keys))
            {
                if (axisFrames[axisName] == 0)
                {
                    axes[axisName] = 0f;
                }
                else
                {
                    axisFrames[axisName]--;
                }
            }
            if (readTerminal)
            {
                ReadTerminal();
            }
            HashSet<KeyCode> previous = wasHeld;
            wasHeld = held;
            held = previous;
            held.Clear();
            held.UnionWith(tapped);
            tapped.Clear();
            currentTouches = nextTouches;
            nextTouches = new Touch[0];
        }

        /// <summary>Arrow keys are the left stick; o, a, u and l are the O, A, U and L1 buttons.</summary>
        private static void ReadTerminal()
        {
            while (Console.KeyAvailable)
            {
                ConsoleKeyInfo key = Console.ReadKey(true);
                switch (key.Key)
                {
                    case ConsoleKey.LeftArrow: Push("Horizontal", -1f, ArrowFrames); break;
                    case ConsoleKey.RightArrow: Push("Horizontal", 1f, ArrowFrames); break;
                    case ConsoleKey.UpArrow: Push("Vertical", 1f, ArrowFrames); break;
                    case ConsoleKey.DownArrow: Push("Vertical", -1f, ArrowFrames); break;
                    case ConsoleKey.Enter: Tap(KeyCode.Return); break;
                    case ConsoleKey.O: Tap(KeyCode.JoystickButton0); break;
                    case ConsoleKey.A: Tap(KeyCode.JoystickButton1); break;
                    case ConsoleKey.U: Tap(KeyCode.JoystickButton2); break;
                    case ConsoleKey.L: Tap(KeyCode.JoystickButton4); break;
                }
            }
        }
    }
}
