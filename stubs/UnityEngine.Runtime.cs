// Stand-in for the Unity engine's runtime services (UnityEngine: Time, Debug, PlayerPrefs,
// Application, Camera, Input, KeyCode, Touch). Written from what src/ calls; not the
// engine's code. Input is the keyboard, gamepad and touch stand-in: a host presses and releases
// keys between frames.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    /// <summary>deltaTime and time are scaled by timeScale.</summary>
    public static class Time
    {
        internal static double exactTime;
        static float _timeScale = 1;

        public static float deltaTime { get; private set; }
        public static float time { get { return (float)exactTime; } }

        public static float timeScale
        {
            get { return _timeScale; }
            set { _timeScale = Math.Max(0, value); }
        }

        internal static void Advance(float realDelta)
        {
            deltaTime = realDelta * _timeScale;
            exactTime += deltaTime;
        }

        internal static void Reset()
        {
            exactTime = 0;
            deltaTime = 0;
            _timeScale = 1;
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    /// <summary>
    /// Integers kept in a file, so values survive a restart. The file is FilePath, set from the
    /// setting PLAYERPREFS_FILE when given; setting FilePath reloads from the new file.
    /// </summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, int> _values;
        static string _path = Environment.GetEnvironmentVariable("PLAYERPREFS_FILE")
            ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.Create), "side-shooter", "playerprefs.txt");

        public static string FilePath
        {
            get { return _path; }
            set
            {
                _path = value;
                _values = null;
            }
        }

        static Dictionary<string, int> Values
        {
            get
            {
                if (_values == null)
                {
                    _values = new Dictionary<string, int>();
                    if (File.Exists(_path))
                    {
                        foreach (string line in File.ReadAllLines(_path))
                        {
                            int eq = line.LastIndexOf('=');
                            if (eq > 0 && int.TryParse(line.Substring(eq + 1), out int v))
                            {
                                _values[line.Substring(0, eq)] = v;
                            }
                        }
                    }
                }
                return _values;
            }
        }

        public static int GetInt(string key)
        {
            return GetInt(key, 0);
        }

        public static int GetInt(string key, int defaultValue)
        {
            return Values.TryGetValue(key, out int v) ? v : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Values[key] = value;
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(_path)));
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, int> kv in _values)
            {
                lines.Add(kv.Key + "=" + kv.Value);
            }
            File.WriteAllLines(_path, lines);
        }
    }

    public static class Application
    {
        public static int targetFrameRate = -1;

        /// <summary>The last address given to OpenURL.</summary>
        public static string OpenedURL { get; private set; }

        /// <summary>The browser's stand-in: prints the address and remembers it; no network is used.</summary>
        public static void OpenURL(string url)
        {
            OpenedURL = url;
            Console.WriteLine("[browser] open " + url);
        }

        internal static void Reset()
        {
            OpenedURL = null;
            targetFrameRate = -1;
        }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        public float aspect = 16f / 9f;

        /// <summary>The first enabled camera, on an active object, tagged MainCamera.</summary>
        public static Camera main
        {
            get
            {
                foreach (Camera c in EngineHost.cameras)
                {
                    if (c.enabled && c.gameObject.activeInHierarchy && c.tag == "MainCamera")
                    {
                        return c;
                    }
                }
                return null;
            }
        }
    }

    public enum KeyCode
    {
        None = 0,
        A = 97,
        H = 104,
        I = 105,
        J = 106,
        N = 110,
        O = 111,
        Q = 113,
        U = 117,
        X = 120,
        Z = 122,
        UpArrow = 273,
        DownArrow = 274,
        RightArrow = 275,
        LeftArrow = 276,
        JoystickButton0 = 330,
        JoystickButton1 = 331,
        JoystickButton7 = 337,
        Joystick1Button0 = 350,
        Joystick1Button1 = 351,
        Joystick1Button7 = 357,
    }

    public struct Touch
    {
        public Vector2 position;
    }

    /// <summary>
    /// A key pressed between two frames reads as down in the next frame only; a release reads as up
    /// in the next frame only. JoystickButtonN is any joystick's button N.
    /// </summary>
    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> released = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> up = new HashSet<KeyCode>();
        static readonly List<Touch> touches = new List<Touch>();

        /// <summary>Host: the key goes down before the next frame.</summary>
        public static void PressKey(KeyCode key)
        {
            if (held.Add(key))
            {
                pressed.Add(key);
            }
        }

        /// <summary>Host: the key goes up before the next frame.</summary>
        public static void ReleaseKey(KeyCode key)
        {
            if (held.Remove(key))
            {
                released.Add(key);
            }
        }

        /// <summary>Host: the fingers now on the screen, in screen pixels.</summary>
        public static void SetTouches(params Vector2[] positions)
        {
            touches.Clear();
            foreach (Vector2 p in positions)
            {
                touches.Add(new Touch { position = p });
            }
        }

        internal static void NextFrame()
        {
            down.Clear();
            up.Clear();
            down.UnionWith(pressed);
            up.UnionWith(released);
            pressed.Clear();
            released.Clear();
        }

        internal static void Reset()
        {
            held.Clear();
            pressed.Clear();
            released.Clear();
            down.Clear();
            up.Clear();
            touches.Clear();
        }

        static bool Matches(HashSet<KeyCode> set, KeyCode key)
        {
            if (set.Contains(key))
            {
                return true;
            }
            int n = (int)key - (int)KeyCode.JoystickButton0;
            if (n >= 0 && n < 20)
            {
                foreach (KeyCode k in set)
                {
                    int m = (int)k - (int)KeyCode.JoystickButton0;
                    if (m >= 20 && m % 20 == n)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        public static bool GetKeyDown(KeyCode key) { return Matches(down, key); }
        public static bool GetKeyUp(KeyCode key) { return Matches(up, key); }

        /// <summary>-1, 0 or 1 from the held arrow keys.</summary>
        public static float GetAxisRaw(string axisName)
        {
            if (axisName == "Horizontal")
            {
                return (held.Contains(KeyCode.RightArrow) ? 1 : 0) - (held.Contains(KeyCode.LeftArrow) ? 1 : 0);
            }
            if (axisName == "Vertical")
            {
                return (held.Contains(KeyCode.UpArrow) ? 1 : 0) - (held.Contains(KeyCode.DownArrow) ? 1 : 0);
            }
            throw new ArgumentException("Input Axis " + axisName + " is not setup.");
        }

        public static int touchCount { get { return touches.Count; } }
        public static Touch GetTouch(int index) { return touches[index]; }
    }
}
