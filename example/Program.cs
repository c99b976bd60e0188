/*
 * Runs the built scene in a fixed-rate loop and turns typed or piped characters into game input. A
 * background reader thread pushes key names onto a shared concurrent queue. Each pass, the main
 * loop drains that queue and hands names to Feed, which either presses a KeyCode and records how
 * many frames to hold it or clicks a scene button. The loop then advances one frame, releases any
 * expired keys, and prints Status when its text has changed. It ends on esc, or once piped input
 * has closed and every queued key has been fed and released.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using UnityEngine;

/// <summary>
/// The start: loads the main scene and runs it at 60 frames a second, with the keyboard as the
/// game's keys, gamepad and on-screen buttons. Prints a status line whenever the screen changes.
/// </summary>
public static class Program
{
    /// <summary>
    /// Each frame steps 1/60 s, and pacing aims at (frame + 1) * 1000 / 60 ms on the clock.
    /// </summary>
    const int Fps = 60;
    /// <summary>
    /// Arrows stay down for 12 frames, 12 / 60 = 0.2 s, because a terminal reports no key release.
    /// </summary>
    const int ArrowFrames = 12;

    /// <summary>
    /// Only the reader thread writes to this queue, and only the main loop reads from it.
    /// </summary>
    static readonly ConcurrentQueue<string> keys = new ConcurrentQueue<string>();
    /// <summary>
    /// Set by ReadPipe when standard input ends; volatile so that the main loop sees the change.
    /// </summary>
    static volatile bool inputEnded;

    public static void Main()
    {
        MainScene scene = MainScene.Build();
        // The scene's first frame (the Starts) runs before any key is read, as in the engine.
        EngineHost.Frame(1f / Fps);
        Console.WriteLine("Keys: arrows move and aim, z fire, x jump, s start, p pause, c continue, m home, t next stage,");
        Console.WriteLine("      v sound on/off, w share, b gamepad B, Enter gamepad Start, letters a h u o q n j i as typed, Esc quit");
        // Redirected input, such as a pipe or file, is read byte by byte; otherwise keys come from
        // the console.
        bool terminal = !Console.IsInputRedirected;
        // A background thread, so returning from Main ends the process even while the reader is
        // blocked.
        new Thread(terminal ? (ThreadStart)ReadTerminal : ReadPipe) { IsBackground = true }.Start();

        // held maps each pressed KeyCode to its remaining frames; gap is 1 during the frame after
        // any release.
        Dictionary<KeyCode, int> held = new Dictionary<KeyCode, int>();
        Queue<string> waiting = new Queue<string>();
        int gap = 0;
        string status = null;
        Stopwatch clock = Stopwatch.StartNew();
        for (long frame = 0; ; frame++)
        {
            while (keys.TryDequeue(out string key))
            {
                // esc returns at once, even while keys are still waiting or held.
                if (key == "esc")
                {
                    return;
                }
                waiting.Enqueue(key);
            }
            // Keys from a terminal act at once; piped keys are fed one at a time, each pressed and
            // released before the next, so a typed sequence reaches the game in order.
            while (waiting.Count > 0 && (terminal || held.Count == 0 && gap == 0))
            {
                Feed(scene, waiting.Dequeue(), held);
                if (!terminal)
                {
                    break;
                }
            }
            // Applies only to piped input, since inputEnded is set nowhere else; keys still held
            // count as unfinished.
            if (waiting.Count == 0 && held.Count == 0 && inputEnded)
            {
                return;
            }

            EngineHost.Frame(1f / Fps);

            // Tracing piped x then z: x is fed and pressed for one frame, then released with gap
            // set to 1; the next pass feeds nothing and clears gap, and z is fed on the pass after
            // that, two frames after x.
            gap = gap > 0 ? gap - 1 : 0;
            foreach (KeyCode k in new List<KeyCode>(held.Keys))
            {
                if (--held[k] <= 0)
                {
                    held.Remove(k);
                    Input.ReleaseKey(k);
                    gap = 1;
                }
            }
            string now = Status(scene);
            if (now != status)
            {
                Console.WriteLine(now);
                status = now;
            }
            // For example, frame 0 targets 1000 / 60 = 16 ms; if the clock is already past the
            // target there is no sleep, and frames run back to back until caught up.
            long wait = (frame + 1) * 1000 / Fps - clock.ElapsedMilliseconds;
            if (wait > 0)
            {
                Thread.Sleep((int)wait);
            }
        }
    }

    /// <summary>Arrows are held briefly (a terminal sends no key-up); other keys for one frame.</summary>
    static void Feed(MainScene s, string key, Dictionary<KeyCode, int> held)
    {
        // None means the key was a button click or unknown, and nothing gets pressed.
        KeyCode code = KeyCode.None;
        switch (key)
        {
            case "up": code = KeyCode.UpArrow; break;
            case "down": code = KeyCode.DownArrow; break;
            case "left": code = KeyCode.LeftArrow; break;
            case "right": code = KeyCode.RightArrow; break;
            case "enter": code = KeyCode.Joystick1Button7; break;
            case "b": code = KeyCode.Joystick1Button1; break;
            case "s": MainScene.Click(s.StartButton); break;
            case "p": MainScene.Click(s.PauseButton); break;
            case "c": MainScene.Click(s.ContinueButton); break;
            // || stops at the first visible button, so m acts on whichever home button is showing;
            // _ discards the result.
            case "m": _ = MainScene.Click(s.PauseHomeButton) || MainScene.Click(s.WinHomeButton) || MainScene.Click(s.LoseHomeButton); break;
            case "t": MainScene.Click(s.NextButton); break;
            case "v": MainScene.Click(s.SoundButton); break;
            case "w": MainScene.Click(s.ShareButton); break;
            default:
                // Single letters from this set map straight to KeyCode, whose letter values equal
                // lowercase ASCII codes; any other key is dropped.
                if (key.Length == 1 && "ahuoqnjizx".Contains(key))
                {
                    code = (KeyCode)key[0];
                }
                break;
        }
        if (code != KeyCode.None)
        {
            Input.PressKey(code);
            // The only names longer than one character besides enter are the four arrows; a
            // repeated press resets the count rather than adding to it.
            held[code] = key.Length > 1 && key != "enter" ? ArrowFrames : 1;
        }
    }

    static void ReadTerminal()
    {
        while (true)
        {
            // Passing true keeps the pressed key from being echoed on screen.
            ConsoleKeyInfo k = Console.ReadKey(true);
            switch (k.Key)
            {
                case ConsoleKey.Escape: keys.Enqueue("esc"); break;
                case ConsoleKey.Enter: keys.Enqueue("enter"); break;
                case ConsoleKey.UpArrow: keys.Enqueue("up"); break;
                case ConsoleKey.DownArrow: keys.Enqueue("down"); break;
                case ConsoleKey.LeftArrow: keys.Enqueue("left"); break;
                case ConsoleKey.RightArrow: keys.Enqueue("right"); break;
                // Every other key is sent as its lowercased character, and Feed decides whether it
                // means anything.
                default: keys.Enqueue(char.ToLowerInvariant(k.KeyChar).ToString()); break;
            }
        }
    }

    /// <summary>Reads piped bytes: ESC [ A..D are arrows, a lone ESC quits, CR or LF is Enter.</summary>
    static void ReadPipe()
    {
        Stream input = Console.OpenStandardInput();
        string arrows = "ABCD";
        // The index order follows ESC [ A, B, C, D: up, down, right, left.
        string[] names = { "up", "down", "right", "left" };
        int b;
        while ((b = input.ReadByte()) >= 0)
        {
            if (b == 27)
            {
                int next = input.ReadByte();
                // The byte after ESC is consumed even when it is not '['; in that case, or at end
                // of input, esc is queued.
                int code = next == '[' ? input.ReadByte() : -1;
                keys.Enqueue(code >= 0 && arrows.IndexOf((char)code) >= 0 ? names[arrows.IndexOf((char)code)] : "esc");
            }
            else if (b == '\r' || b == '\n')
            {
                keys.Enqueue("enter");
            }
            else
            {
                keys.Enqueue(char.ToLowerInvariant((char)b).ToString());
            }
        }
        inputEnded = true;
    }

    /// <summary>What the screen shows: panels, title, score and lives, the player, shots, music.</summary>
    static string Status(MainScene s)
    {
        IGameController g = s.Game;
        List<string> parts = new List<string>();
        if (g.PanelHome.activeSelf) parts.Add("[home]");
        // When btnNextWin is hidden, the win panel is reported as a title card rather than a stage
        // win.
        if (g.PanelWin.activeSelf) parts.Add((g.btnNextWin.activeSelf ? "[win] " : "[title] ") + "\"" + g.TxtNameState.text + "\"");
        if (g.PanelLose.activeSelf) parts.Add("[lose] score " + g.TxtScoreLose.text + " best " + g.TxtHiScoreLose.text);
        if (g.PanelPause.activeSelf) parts.Add("[pause]");
        if (g.PanelMenu.activeSelf) parts.Add("[game] stage " + g.level);
        parts.Add("score " + g.Score + " lives " + g.Mang);
        if (g.Player.activeSelf)
        {
            Vector3 p = g.Player.transform.position;
            // Coordinates round to the nearest 0.5; for example, 3.74 * 2 = 7.48 rounds to 7,
            // giving 3.5. Adding 0 turns -0 into 0 so it prints without a sign.
            parts.Add(string.Format("player ({0:0.#}, {1:0.#}) weapon {2} camera x {3:0.#}", Math.Round(p.x * 2) / 2 + 0, Math.Round(p.y * 2) / 2 + 0,
                s.Player._bulletIndex, Math.Round(s.Camera.transform.position.x * 2) / 2 + 0));
        }
        int shots = 0;
        // Counts the player's live shots across their five tags.
        foreach (string tag in new[] { "danThuong", "danM", "danL", "danF", "danS" })
        {
            shots += GameObject.FindGameObjectsWithTag(tag).Length;
        }
        if (shots > 0) parts.Add("shots " + shots);
        AudioSource music = s.Sound.BackgroundSound;
        // A stored sound value of 0 means on; any other value shows off.
        parts.Add("music " + (music.isPlaying ? music.clip.name : "off") + ", sound " + (PlayerPrefs.GetInt("sound") == 0 ? "on" : "off"));
        if (Time.timeScale == 0) parts.Add("(time stopped)");
        return string.Join(" | ", parts);
    }
}
