// Starts the game as the Unity player did: builds the scene's main object, runs frames of 1/60 s
// at real time and reads a player's commands from standard input, one a line.
using System.Diagnostics;
using System.Globalization;
using System.Threading;
using UnityEngine;

class Program
{
    /// <summary>
    /// The fixed step given to every frame; Wait turns seconds into frames with it, so 0.5 s
    /// becomes round(0.5 / (1/60)) = 30 frames.
    /// </summary>
    const float FrameTime = 1f / 60f;

    static GameObject scene;
    /// <summary>
    /// Started once with the program; RunFrames compares frame due times with it.
    /// </summary>
    static Stopwatch clock = Stopwatch.StartNew();
    /// <summary>
    /// Clock time, in seconds, at which the last frame was due; RunFrames moves it one step per
    /// frame to pace frames against real time.
    /// </summary>
    static double due;
    /// <summary>
    /// Set between the background and foreground commands; while it is set, wait sleeps instead of
    /// running frames.
    /// </summary>
    static bool background;

    static void Main()
    {
        scene = new GameObject("Main");
        scene.AddComponent<global::Main>();
        scene.AddComponent<IAP>();
        scene.AddComponent<AudioSource>();
        scene.AddComponent<MusicManager>();
        RunFrames(1);

        string line;
        while ((line = System.Console.ReadLine()) != null)
        {
            // Words are split on spaces with empty ones dropped, so "tap  10 20" gives three
            // words; a missing argument or a non-number throws and ends the loop.
            string[] words = line.Split(' ', System.StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) continue;
            switch (words[0])
            {
                case "wait": Wait(Number(words[1])); break;
                // Two frames follow because Tap only queues the touch, which begins in one frame
                // and ends in the next.
                case "tap": Futile.touchManager.Tap(Number(words[1]), Number(words[2])); RunFrames(2); break;
                case "key": Input.PressKey((KeyCode)System.Enum.Parse(typeof(KeyCode), words[1], true)); RunFrames(1); break;
                case "background": scene.SendMessage("OnApplicationPause", true); background = true; break;
                // The flag is cleared and the app told before the next frame runs.
                case "foreground": background = false; scene.SendMessage("OnApplicationPause", false); RunFrames(1); break;
                case "screen": Print(Futile.stage, 0, 0, 1, 1); break;
                case "quit": return;
                default: System.Console.WriteLine("unknown command: " + words[0]); break;
            }
        }
    }

    static float Number(string text)
    {
        // Invariant culture, so "0.5" parses the same whatever the system locale.
        return float.Parse(text, CultureInfo.InvariantCulture);
    }

    // In the background the app runs no frames: only the real time passes.
    static void Wait(float seconds)
    {
        // After a sleep, due lags the clock, so the next RunFrames resets it to now instead of
        // running the missed frames back to back.
        if (background) Thread.Sleep(System.TimeSpan.FromSeconds(seconds));
        else RunFrames((int)System.Math.Round(seconds / FrameTime));
    }

    static void RunFrames(int count)
    {
        for (int i = 0; i < count; i++)
        {
            due += FrameTime;
            // Positive when the frame is early: with due at 1.000 s and the clock at 0.990 s the
            // loop sleeps 10 ms; when late, due is reset to now so frames do not catch up in a
            // burst.
            double ahead = due - clock.Elapsed.TotalSeconds;
            if (ahead > 0) Thread.Sleep(System.TimeSpan.FromSeconds(ahead));
            else due = clock.Elapsed.TotalSeconds;
            EngineLoop.RunFrame(FrameTime);
        }
    }

    // Prints each visible label's text and sprite's element name with its stage position, in
    // drawing order.
    static void Print(FNode node, float x, float y, float sx, float sy)
    {
        // A hidden or fully transparent node is skipped together with all its children.
        if (!node.isVisible || node.alpha <= 0f) return;
        // Position and scale build up down the tree: a child at x 10 in a container at x 100 with
        // scale 2 prints at 100 + 10 * 2 = 120.
        x += node.x * sx;
        y += node.y * sy;
        sx *= node.scaleX;
        sy *= node.scaleY;
        string at = string.Format(CultureInfo.InvariantCulture, " at {0:0.#},{1:0.#}", x, y);
        if (node is FLabel) System.Console.WriteLine("label \"" + ((FLabel)node).text + "\"" + at);
        else if (node is FSprite) System.Console.WriteLine("sprite " + ((FSprite)node).element.name + at);
        FContainer container = node as FContainer;
        if (container != null)
        {
            // Children are printed after their parent and in list order.
            for (int i = 0; i < container.GetChildCount(); i++) Print(container.GetChildAt(i), x, y, sx, sy);
        }
    }
}
