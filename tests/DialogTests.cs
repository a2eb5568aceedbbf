/*
 * Checks dialogue text: the typer that reveals characters over time, the dialog box with its
 * fades, name, portrait and input wait, the two scripted examples, the obsolete bubble and the
 * canvas fade helper. Tests advance frames with Engine.Run and Engine.Step and simulate input with
 * TriggerInput, Input.PressKey or a queue of presses handed to Program.Play. Progress is read back
 * from maxVisibleCharacters on the TextMeshPro component and from the AudioSource one-shot list.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class DialogTests : SceneTest
{
    [Fact]
    public void DialogTyperRevealsCharactersThenCompletes()
    {
        var typer = new GameObject("Text").AddComponent<DialogTyper>();
        typer.textUI = typer.gameObject.AddComponent<TextMeshProUGUI>();
        // At 10 characters a second, 0.5 s reveals 5 and calls the per-character callback and
        // onTextWrite 5 times; by 0.9 s all 8 show, and completion adds 100 and reports the full
        // text.
        typer.charactersPerSecond = 10;
        int typed = 0, written = 0;
        string completed = null;
        typer.onTextWrite += () => written++;
        typer.onTextWriteComplete += text => completed = text;

        typer.SetText("Hi there", () => typed++, () => typed += 100);
        Engine.Run(0.5f, 0.02f);
        Assert.Equal((5, 5, 5), (typer.textUI.maxVisibleCharacters, typed, written));
        Engine.Run(0.4f, 0.02f);
        Assert.Equal((8, 108, "Hi there"), (typer.textUI.maxVisibleCharacters, typed, completed));

        bool firstCompleted = false;
        typer.SetText("First", null, () => firstCompleted = true);
        Engine.Step(0.02f);
        // A new SetText before the first finishes drops the first text's completion callback.
        typer.SetText("Second");
        Engine.Run(1);
        Assert.False(firstCompleted);
        Assert.Equal("Second", completed);

        // reverseText shows the text reversed, but onTextWriteComplete still reports the original
        // order.
        typer.reverseText = true;
        typer.SetTextInstant("abc");
        Assert.Equal("cba", typer.textUI.text);
        typer.SetText("abc");
        Engine.Run(1);
        Assert.Equal(("cba", "abc"), (typer.textUI.text, completed));
    }

    [Fact]
    public void DialogBoxFadesInTypesAndWaitsForInput()
    {
        DialogBox box = Program.BuildDialogBox();
        var canvasGroup = box.GetComponent<CanvasGroup>();
        var typeSound = box.GetComponent<AudioSource>();
        int completed = 0;
        box.dialogName = "Minion";
        // 0.125 s into this text the box is partway through its fade, three characters show, and
        // each played the typing clip once.
        box.SetText("Hello", true, null, () => completed++);
        Engine.Run(0.125f);
        Assert.InRange(canvasGroup.alpha, 0.01f, 0.99f);
        Assert.Equal(3, box.dialogTyper.textUI.maxVisibleCharacters);
        Assert.Equal(3, typeSound.oneShots.Count(s => s.clip == typeSound.clip));

        // TriggerInput shows all five characters at once with only one more sound (4 in total),
        // and completion still waits for a key press.
        box.TriggerInput();
        Engine.Run(1);
        Assert.Equal((5, 4, 0, 1f), (box.dialogTyper.textUI.maxVisibleCharacters, typeSound.oneShots.Count, completed, canvasGroup.alpha));
        Input.PressKey(KeyCode.Space);
        Engine.Step(0.02f);
        Assert.Equal(1, completed);

        // With false as the second argument, completion comes within 0.5 s without any key press.
        box.SetText("Bye", false, null, () => completed++);
        Engine.Run(0.5f);
        Assert.Equal(2, completed);
    }

    [Fact]
    public void DialogBoxNamePortraitAndLayout()
    {
        DialogBox box = Program.BuildDialogBox();
        var nameBox = box.GetComponentsInChildren<CanvasGroup>()[1];
        var portrait = box.GetComponentsInChildren<Image>()[0];
        box.dialogName = "Minion";
        Engine.Run(1.1f);
        Assert.Equal(1, nameBox.alpha);
        // Clearing the name keeps the old text while the name box fades: still Minion at 0.5 s,
        // empty and invisible by 1.1 s.
        box.dialogName = "";
        Engine.Run(0.5f);
        Assert.Equal("Minion", box.dialogName);
        Engine.Run(0.6f);
        Assert.Equal(("", 0f), (box.dialogName, nameBox.alpha));
        box.reverseText = true;
        box.dialogName = "abc";
        Assert.Equal("cba", box.dialogName);

        var sprite = new Sprite();
        // Facing right makes the portrait the last sibling and mirrors it; a null sprite hides it,
        // and facing left puts it first.
        box.SetPortraitImage(sprite).SetPortraitDirection(DialogBox.Direction.right, true);
        Assert.Same(sprite, portrait.sprite);
        Assert.Equal(box.transform.childCount - 1, portrait.transform.GetSiblingIndex());
        Assert.Equal(-1, portrait.transform.localScale.x);
        box.SetPortraitImage(null).SetPortraitDirection(DialogBox.Direction.left, false);
        Assert.Equal((false, 0), (portrait.gameObject.activeSelf, portrait.transform.GetSiblingIndex()));
        box.SetTextDirectionDirection(DialogBox.Direction.right);
        box.fontSize = 20;
        // Right text direction gives midline-right alignment, and fontSize is passed to the text
        // component.
        Assert.Equal((TextAlignmentOptions.MidlineRight, 20f), (box.dialogTyper.textUI.alignment, box.dialogTyper.textUI.fontSize));
        box.visible = true;
        Engine.Run(1.1f);
        Assert.Equal(1, box.GetComponent<CanvasGroup>().alpha);
        box.visible = false;
        Engine.Run(1.1f);
        Assert.Equal(0, box.GetComponent<CanvasGroup>().alpha);
    }

    [Fact]
    public void DialogBoxExamplePlaysFiveLinesWithSpace()
    {
        var output = new StringWriter();
        var presses = new ConcurrentQueue<string>(Enumerable.Repeat("", 10));
        // Ten empty presses are queued and eight are used across the five lines; each speaker is
        // taken from the text before the first colon or period.
        Program.Play(false, presses, () => true, output, 1 / 30f);

        string[] lines = output.ToString().Split('\n', StringSplitOptions.RemoveEmptyEntries);
        Assert.Equal(new[] { "Minion 1", "Minion 1", "Minion 2", "We can do stuff like talk without showing our names", "Minion 2" },
            lines.Select(l => l.Split(new[] { ':', '.' })[0]));
        Assert.Equal(2, presses.Count);
        // The last portrait shown is the sprite named shock.
        Assert.Equal("shock", UnityEngine.Object.FindObjectOfType<Image>().sprite.name);
    }

    [Fact]
    public void BubbleExampleTypesInTurns()
    {
        var output = new StringWriter();
        Program.BuildBubbleExample(output, () => { });
        var typers = UnityEngine.Object.FindObjectsOfType<DialogTyper>();
        // The second typer found stays empty until about four seconds in, and the log records each
        // line's side in turn.
        Engine.Run(3.9f);
        Assert.Equal("", typers[1].textUI.text);
        Engine.Run(0.2f);
        Assert.StartsWith("And we each", typers[1].textUI.text);
        Engine.Run(4);
        Assert.Equal("Cool stuff bro. Cool stuff", typers[0].textUI.text);
        Engine.Run(2);
        Assert.Equal(new[] { "left: Holy", "right: And", "left: Cool" }, output.ToString().Split('\n', StringSplitOptions.RemoveEmptyEntries).Select(l => string.Join(" ", l.Split(' ').Take(2))));
    }

    [Fact]
    public void DialogBubbleFitsShowsAndSoundsPerCharacter()
    {
        var root = Inactive("Bubble", rect: true);
        var bubble = root.AddComponent<DialogBubbleObsolete>();
        var sound = root.AddComponent<AudioSource>();
        sound.clip = AudioClip.Create("Pop", 100, 1, 1000, false);
        var frame = Inactive("Frame", root.transform, true);
        var label = Inactive("Label", root.transform).AddComponent<Text>();
        // Hi at size 10 measures 2 × 5 = 10 by 10, the size the root takes once text is typed.
        label.text = "Hi";
        label.fontSize = 10;
        bubble.dialogTyper = Inactive("Typer", root.transform).AddComponent<DialogTyper>();
        bubble.dialogTyper.textUI = bubble.dialogTyper.gameObject.AddComponent<TextMeshProUGUI>();
        Set(Set(bubble, "_bubble", frame.transform), "_textSizeFitter", root.GetComponent<TextSizeFitter>());
        Set(root.GetComponent<TextSizeFitter>(), "_targetText", label);
        frame.SetActive(true);
        root.SetActive(true);
        // Activation hides the frame until text is typed; typing Hi shows it and plays one sound
        // per character.
        Assert.False(frame.activeSelf);

        bubble.dialogTyper.SetText("Hi");
        Engine.Run(0.5f);
        Assert.True(frame.activeSelf);
        Assert.Equal(2, sound.oneShots.Count);
        Near(new Vector2(10, 10), ((RectTransform)root.transform).sizeDelta);
        // Facing right mirrors the frame and puts the root pivot at its right edge.
        bubble.bubbleDirection = DialogBubbleObsolete.Direction.right;
        Assert.Equal((-1f, 1f), (frame.transform.localScale.x, ((RectTransform)root.transform).pivot.x));
    }

    [Fact]
    public void UIFadeableFadesOnUnscaledTime()
    {
        var fadeable = new GameObject("Panel").AddComponent<UIFadeable>();
        var group = fadeable.canvasGroup;
        group.alpha = 0;
        var events = new System.Collections.Generic.List<string>();
        fadeable.onShow.AddListener(() => events.Add("show"));
        fadeable.onShowComplete.AddListener(() => events.Add("shown"));
        fadeable.onHide.AddListener(() => events.Add("hide"));
        fadeable.onHideComplete.AddListener(() => events.Add("hidden"));
        // With timeScale 0, fades still finish, so they run on unscaled time; Show enables
        // interaction and raycasts at once, and Hide disables them at once.
        Time.timeScale = 0;

        fadeable.Show(0.5f);
        Assert.Equal((true, true, "show"), (group.interactable, group.blocksRaycasts, events.Last()));
        Engine.Run(0.6f);
        Assert.Equal((1f, "shown"), (group.alpha, events.Last()));
        fadeable.ToggleUI();
        Assert.Equal((false, false, "hide"), (group.interactable, group.blocksRaycasts, events.Last()));
        Engine.Run(0.4f);
        Assert.Equal((0f, "hidden"), (group.alpha, events.Last()));

        fadeable.Show(0);
        fadeable.Hide(0, () => events.Add("done"));
        // Skipping the first round's four events leaves the zero-length pair, where Hide's
        // callback runs before onHideComplete.
        Assert.Equal(new[] { "show", "shown", "hide", "done", "hidden" }, events.Skip(4));
    }
}
