// Starts the game as the host does, in a fresh data folder, and drives it frame by frame.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

class Play
{
    public const float FrameTime = 1f / 60f;
    // Sends every host the game names to a closed local port.
    public const string NoOtherHost = "https://=http://127.0.0.1:9/;http://=http://127.0.0.1:9/";

    public readonly string DataFolder;
    public readonly StringWriter Output = new StringWriter();
    public GameObject Scene;

    // A new data folder; before runs after the reset and before Main starts.
    public Play(Action before = null)
    {
        DataFolder = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(DataFolder);
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", DataFolder);
        // The game's hosts are never asked: unless a test serves them, they go to a closed local port.
        if (Environment.GetEnvironmentVariable("WWW_REWRITE") == null)
        {
            Environment.SetEnvironmentVariable("WWW_REWRITE", NoOtherHost);
        }
        Start(before);
    }

    // A start of the game in the same data folder, as the host's Main does.
    public void Start(Action before = null)
    {
        ResetStatics();
        System.Console.SetOut(Output);
        if (before != null) before();
        Scene = new GameObject("Main");
        Scene.AddComponent<global::Main>();
        Scene.AddComponent<IAP>();
        Scene.AddComponent<AudioSource>();
        Scene.AddComponent<MusicManager>();
        Wait(1.5f);
    }

    public void Wait(float seconds)
    {
        for (int i = 0; i < Math.Round(seconds / FrameTime); i++) EngineLoop.RunFrame(FrameTime);
    }

    public void Tap(float x, float y)
    {
        Futile.touchManager.Tap(x, y);
        Wait(2 * FrameTime);
    }

    // Taps the centre of the visible sprite with that element name, the last drawn first.
    public void Tap(string element)
    {
        var found = Nodes().Where(n => n.node is FSprite s && s.element.name == element).LastOrDefault();
        if (found.node == null) throw new Exception("no visible " + element);
        Tap(found.x, found.y);
    }

    // Taps the centre of the last-drawn visible label with that text.
    public void TapLabel(string text)
    {
        var label = Nodes().Last(n => n.node is FLabel l && l.text == text);
        Tap(label.x, label.y);
    }

    public GamePage Page { get { return global::Main.Instance.Gamepage.GetComponent<GamePage>(); } }

    public static T Field<T>(object o, string name)
    {
        return (T)o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(o);
    }

    public List<string> Labels()
    {
        return Nodes().Select(n => n.node).OfType<FLabel>().Select(l => l.text).ToList();
    }

    public List<string> Sprites()
    {
        return Nodes().Select(n => n.node).OfType<FSprite>().Select(s => s.element.name).ToList();
    }

    // The visible nodes of the stage in drawing order, with their stage positions.
    public List<(FNode node, float x, float y)> Nodes()
    {
        var list = new List<(FNode, float, float)>();
        Walk(Futile.stage, 0, 0, 1, 1, list);
        return list;
    }

    static void Walk(FNode node, float x, float y, float sx, float sy, List<(FNode, float, float)> list)
    {
        if (!node.isVisible || node.alpha <= 0f) return;
        x += node.x * sx;
        y += node.y * sy;
        sx *= node.scaleX;
        sy *= node.scaleY;
        list.Add((node, x, y));
        if (node is FContainer c) for (int i = 0; i < c.GetChildCount(); i++) Walk(c.GetChildAt(i), x, y, sx, sy, list);
    }

    // Static state outlives a test: each static field of the game and its global stand-ins goes
    // back to its first value, a fresh object where that was one (EntityFactory's offset needs
    // Main.Instance, and keeps its value); then the engine forgets its scene.
    static readonly Dictionary<FieldInfo, object> firstValues = typeof(global::Main).Assembly.GetTypes()
        .Where(t => t.Namespace == null && t.Name != "EntityFactory" && !t.IsGenericTypeDefinition
            && !t.IsDefined(typeof(CompilerGeneratedAttribute), false))
        .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
        .Where(f => !f.IsLiteral && !f.IsInitOnly)
        .ToDictionary(f => f, f => f.GetValue(null));

    static void ResetStatics()
    {
        foreach (var pair in firstValues)
        {
            object value = pair.Value;
            if (value != null && !(value is string) && value.GetType().IsClass && value.GetType().GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null)
            {
                value = Activator.CreateInstance(value.GetType(), true);
            }
            pair.Key.SetValue(null, value);
        }
        EngineLoop.Reset();
    }
}
