// The host: starts the stand-in engine on an assets folder and runs the game, taking typed commands.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

static class Program
{
    const string Usage = "screen | click OBJ | press OBJ | release OBJ | drag OBJ DX DY | type OBJ TEXT | tilt X Y Z | touch N | key NAME | brightness N | focus off|on | wait SECONDS | quit";

    static int Main(string[] args)
    {
        string assets = Path.Combine(AppContext.BaseDirectory, "Assets"), data = "save";
        bool fast = false;
        for (int i = 0; i < args.Length; i++)
        {
            // Any argument that is not a recognised option becomes the assets path, and the last
            // one wins. An option at the end without its value lands there too, so a lone trailing
            // --data sets assets to "--data".
            if (args[i] == "--data" && i + 1 < args.Length) data = args[++i];
            else if (args[i] == "--fast") fast = true;
            else if (args[i] == "--language" && i + 1 < args.Length) Application.systemLanguage = (SystemLanguage)Enum.Parse(typeof(SystemLanguage), args[++i], true);
            else assets = args[i];
        }
        Console.SetError(Console.Out);
        var commands = new BlockingCollection<string>();
        // Standard input is read on a background thread so the frame loop never blocks on the
        // console. At end of input, CompleteAdding lets the loop finish once the queue is drained.
        new Thread(() =>
        {
            string line;
            while ((line = Console.In.ReadLine()) != null) commands.Add(line);
            commands.CompleteAdding();
        }) { IsBackground = true }.Start();

        EngineHost.Boot(Path.GetFullPath(assets), Path.GetFullPath(data));
        var clock = Stopwatch.StartNew();
        long frames = 0;
        int waitFrames = 0;
        while (!EngineHost.Quit)
        {
            if (waitFrames == 0)
            {
                // With --fast, TryTake waits without limit (-1), so the game advances only when
                // commands ask for frames. Otherwise it polls (0), and frames keep running in real
                // time between commands.
                if (!commands.TryTake(out var line, fast ? -1 : 0))
                {
                    // End of input stops the host only when no wait is running and no command is
                    // left, even if the game has not quit.
                    if (commands.IsCompleted) break;
                    if (fast) continue;
                }
                else
                {
                    // Whatever Run returns, this iteration steps once. A result of 0 or 1 gives
                    // one frame before the next command is taken, and wait 0.5 (30) gives 30
                    // frames in all. A result of -1 breaks before stepping.
                    waitFrames = Run(line.Trim());
                    if (waitFrames < 0) break;
                }
            }
            if (waitFrames > 0) waitFrames--;
            // The platform answers on its own threads; at --fast pace the frames wait for them.
            if (fast) SpinWait.SpinUntil(() => Android.Java.Idle, 1000);
            EngineHost.Step();
            frames++;
            if (!fast)
            {
                // Holds real-time mode to 60 frames per second by the clock. After 90 frames the
                // target is 1500 ms, so at 1400 ms elapsed it sleeps 100 ms. When behind, it skips
                // the sleep until caught up.
                var ahead = frames * 1000 / 60 - clock.ElapsedMilliseconds;
                if (ahead > 0) Thread.Sleep((int)ahead);
            }
        }
        Console.Out.Flush();
        return 0;
    }

    // Runs one command and returns how many frames to run before the next one (-1: quit).
    static int Run(string line)
    {
        if (line.Length == 0 || line.StartsWith("#")) return 0;
        var p = line.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        string rest = p.Length > 1 ? p[1].Trim() : "";
        try
        {
            switch (p[0])
            {
                case "screen":
                    Say(UnityEngine.UI.ScreenText.Render());
                    return 0;
                case "wait":
                    float s = float.Parse(rest, CultureInfo.InvariantCulture);
                    Say("waited " + rest + " s");
                    // Converts seconds to frames at 60 per second, with at least one frame: wait 0
                    // gives 1, and wait 2 gives 120.
                    return Math.Max(1, (int)Math.Round(s * 60));
                case "quit":
                    Say("quit");
                    return -1;
                case "tilt":
                    var v = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(x => float.Parse(x, CultureInfo.InvariantCulture)).ToArray();
                    Input.SetAcceleration(new Vector3(v[0], v[1], v[2]));
                    Say("tilted to " + rest);
                    return 1;
                case "touch":
                    int n = int.Parse(rest);
                    // The touch count is read before SetTouches, so existing fingers stay
                    // Stationary and new ones are Began. With one finger down, touch 3 gives
                    // finger 0 Stationary at (540, 960) and fingers 1 and 2 Began at x 590 and
                    // 640.
                    Input.SetTouches(Enumerable.Range(0, n).Select(i => new Touch { fingerId = i, position = new Vector2(540 + 50 * i, 960), phase = i < Input.touchCount ? TouchPhase.Stationary : TouchPhase.Began }).ToArray());
                    Say(n + " fingers touching");
                    return 1;
                case "key":
                    Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), rest, true));
                    Say("pressed key " + rest);
                    return 1;
                case "brightness":
                    int b = int.Parse(rest);
                    if (b < 0 || b > 255) throw new ArgumentOutOfRangeException(nameof(b));
                    Android.SettingsSystem.ScreenBrightness = b;
                    Say("screen brightness " + b);
                    return 1;
                case "focus":
                    if (rest != "on" && rest != "off") throw new ArgumentException(rest);
                    EngineHost.Focus(rest == "on");
                    Say("focus " + rest);
                    return 1;
            }
            string name = rest, arg = "";
            if (p[0] == "type" || p[0] == "drag")
            {
                // For type, the first space ends the name: type Name hello world types "hello
                // world". For drag, the second-to-last space ends it: drag Panel Item 10 -5 moves
                // "Panel Item" by 10 -5. With too few spaces, cut is -1 and the whole rest is the
                // name.
                int cut = p[0] == "type" ? rest.IndexOf(' ') : rest.LastIndexOf(' ', Math.Max(0, rest.LastIndexOf(' ') - 1));
                if (cut > 0) { name = rest.Substring(0, cut); arg = rest.Substring(cut + 1); }
            }
            // Unknown command words reach this lookup first, so "foo bar" answers "not found: bar"
            // unless an object named bar is found.
            var go = EngineHost.Find(name);
            if (go == null) { Say("not found: " + name); return 0; }
            string path = PathOf(go);
            switch (p[0])
            {
                case "click": PointerHost.Click(go); Say("clicked " + path); break;
                case "press": PointerHost.Press(go); Say("pressed " + path); break;
                case "release": PointerHost.Release(go); Say("released " + path); break;
                case "drag":
                    var d = arg.Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(x => float.Parse(x, CultureInfo.InvariantCulture)).ToArray();
                    PointerHost.Drag(go, new Vector2(d[0], d[1]));
                    Say("dragged " + path + " by " + arg);
                    break;
                case "type":
                    var field = go.GetComponent<InputField>();
                    if (field == null) { Say("no input field: " + path); return 0; }
                    field.text = arg;
                    Say("typed into " + path);
                    break;
                default: Say("unknown command; commands: " + Usage); return 0;
            }
            return 1;
        }
        catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException)
        {
            Say("bad command: " + line + " (" + Usage + ")");
            return 0;
        }
    }

    /// <summary>
    /// Builds a slash-separated path from the root down, such as Canvas/Panel/Button.
    /// </summary>
    static string PathOf(GameObject go) => go.transform.parent == null ? go.name : PathOf(go.transform.parent.gameObject) + "/" + go.name;

    static void Say(string text) => Console.WriteLine("> " + text);
}
