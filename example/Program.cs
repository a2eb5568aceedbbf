// The start: builds the scenes of the project's own dialog examples as Unity would load them, steps
// frames in real time, presses Space once for each line read on standard input, and prints each
// line once it is typed.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Threading;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    public static void Main(string[] args)
    {
        bool bubble = args.Length > 0 && args[0] == "bubble";
        var presses = new ConcurrentQueue<string>();
        bool inputEnded = false;
        new Thread(() =>
        {
            string line;
            while ((line = Console.In.ReadLine()) != null)
                presses.Enqueue(line);
            inputEnded = true;
        }) { IsBackground = true }.Start();
        Play(bubble, presses, () => inputEnded, Console.Out, 0);
    }

    /// <summary>
    /// Plays an example until it is over or the input has ended; a frameTime of 0 steps in real time.
    /// </summary>
    public static void Play(bool bubble, ConcurrentQueue<string> presses, Func<bool> inputEnded, TextWriter output, float frameTime)
    {
        int linesTyped = 0;
        DialogBox box = null;
        if (bubble)
            BuildBubbleExample(output, () => linesTyped++);
        else
            box = BuildDialogBoxExample(output);
        bool shown = false;
        var clock = Stopwatch.StartNew();
        while (bubble ? linesTyped < 3 : !(shown && !box.visible) && !(inputEnded() && presses.IsEmpty))
        {
            if (box != null && box.WaitForDialog().keepWaiting && presses.TryDequeue(out _))
                Input.PressKey(KeyCode.Space);
            if (frameTime <= 0)
                Thread.Sleep(15);
            Engine.Step(frameTime > 0 ? frameTime : (float)clock.Elapsed.TotalSeconds);
            clock.Restart();
            shown |= box != null && box.visible;
        }
    }

    private static GameObject Child(string name, GameObject parent)
    {
        var child = new GameObject(name);
        child.transform.SetParent(parent.transform, false);
        return child;
    }

    /// <summary>
    /// A dialog box with its canvas group, type sound, typer, name box and portrait, woken hidden.
    /// </summary>
    public static DialogBox BuildDialogBox()
    {
        var root = new GameObject("DialogBox");
        root.SetActive(false);
        var canvasGroup = root.AddComponent<CanvasGroup>();
        canvasGroup.alpha = 0;
        var typeSound = root.AddComponent<AudioSource>();
        typeSound.clip = AudioClip.Create("Type", 2205, 1, 44100, false);
        typeSound.playOnAwake = false;
        var portrait = Child("Portrait", root).AddComponent<Image>();
        var typer = Child("Text", root).AddComponent<DialogTyper>();
        typer.textUI = typer.gameObject.AddComponent<TextMeshProUGUI>();
        var nameBox = Child("NameBox", root).AddComponent<CanvasGroup>();
        nameBox.alpha = 0;
        var nameText = Child("Name", nameBox.gameObject).AddComponent<TextMeshProUGUI>();

        var box = root.AddComponent<DialogBox>();
        box.dialogTyper = typer;
        Engine.SetField(box, "_portraitImage", portrait);
        Engine.SetField(box, "_onTypeAudioSource", typeSound);
        Engine.SetField(box, "_nameBoxCanvasGroup", nameBox);
        Engine.SetField(box, "_nameBoxText", nameText);
        Engine.SetField(box, "_canvasGroup", canvasGroup);
        root.SetActive(true);
        return box;
    }

    /// <summary>
    /// DialogBoxExample's scene, with three blank placeholder portraits.
    /// </summary>
    public static DialogBox BuildDialogBoxExample(TextWriter output)
    {
        DialogBox box = BuildDialogBox();
        box.dialogTyper.onTextWriteComplete += text => output.WriteLine(box.nameVisible ? box.dialogName + ": " + text : text);
        var example = new GameObject("DialogBoxExample");
        example.SetActive(false);
        var component = example.AddComponent<DialogBoxExample>();
        Engine.SetField(component, "_dialogBox", box);
        foreach (var portrait in new[] { "default", "angry", "shock" })
            Engine.SetField(component, "_minionPortrait_" + portrait, new Sprite { name = portrait });
        example.SetActive(true);
        return box;
    }

    /// <summary>
    /// BubbleDialogExample's scene: a left and a right bubble, each a typer over its text.
    /// </summary>
    public static void BuildBubbleExample(TextWriter output, Action onLineTyped)
    {
        var example = new GameObject("BubbleDialogExample");
        example.SetActive(false);
        var component = example.AddComponent<BubbleDialogExample>();
        foreach (var side in new[] { "left", "right" })
        {
            var typer = Child(side + " bubble", example).AddComponent<DialogTyper>();
            typer.textUI = typer.gameObject.AddComponent<TextMeshProUGUI>();
            typer.onTextWriteComplete += text =>
            {
                output.WriteLine(side + ": " + text);
                onLineTyped();
            };
            Engine.SetField(component, "_" + side + "MinionDialogBox", typer);
        }
        example.SetActive(true);
    }
}
