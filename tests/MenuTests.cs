/*
 * Exercises MenuList navigation, the visible window, item activation and slider stepping through
 * direct calls to its input handlers. BuildList creates the list and its items under an inactive
 * root, sets their private fields, wakes them, injects the shared AudioManager and stores the list
 * in _list, so each test calls it before any input. Input fabricates performed or released
 * contexts, from the keyboard unless told otherwise. Assertions read the list index, the scroll
 * counter and the clips the AudioManager's sound player recorded as one-shots.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using Xunit;
using Zenject;

public class MenuTests : SceneTest
{
    /// <summary>
    /// Assigned in the constructor body because C# runs field initializers before the base
    /// constructor, and only there does it come after Engine.Reset.
    /// </summary>
    private readonly AudioManager _audio;
    /// <summary>
    /// Clip makes 1000 samples at 1000 Hz, so each clip lasts one second.
    /// </summary>
    private readonly AudioClip _scroll = Clip("Scroll", 1);
    private readonly AudioClip _activation = Clip("Activation", 1);
    private readonly InputDevice _keyboard = new InputDevice("Keyboard");
    private MenuList _list;
    /// <summary>
    /// Counts onItemScroll events, not index changes, so blocked input shows up as an unchanged
    /// count.
    /// </summary>
    private int _scrolls;

    public MenuTests()
    {
        _audio = BuildAudioManager();
    }

    /// <summary>
    /// A test item that can be held activated and refuses gamepad activation.
    /// </summary>
    private class HeldItem : MenuListItemBase
    {
        public bool held;
        public int activations;
        /// <summary>
        /// Setting held marks the item activated; the first test uses this to make the list refuse
        /// an up press.
        /// </summary>
        public override bool isActivated => held;
        public override bool canBeActivated => true;
        /// <summary>
        /// The confirm test relies on this: a gamepad release leaves activations at 0, a keyboard
        /// release raises it to 1.
        /// </summary>
        public override bool canBeActivatedByGamepad => false;
        public override void ActivateEvent() => activations++;
    }

    /// <summary>
    /// The list with its items as children, its AudioManager injected as the scene binds it.
    /// </summary>
    private List<MenuListItemBase> BuildList(params System.Type[] itemTypes)
    {
        // The root stays inactive until every field is set, so components wake with their
        // references already in place.
        var root = Inactive("Menu", rect: true);
        _list = root.AddComponent<MenuList>();
        var items = itemTypes.Select(t => (MenuListItemBase)Inactive(t.Name, root.transform, true).AddComponent(t)).ToList();
        foreach (var item in items)
        {
            if (item is MenuListButtonItem)
                Set(item, "_text", item.gameObject.AddComponent<SuperTextMesh>());
            // Set returns its target, so the title and the child Slider are both assigned in one
            // chain.
            if (item is MenuListSliderItem)
                Set(Set(item, "_title", item.gameObject.AddComponent<SuperTextMesh>()), "_slider", Inactive("Slider", item.transform).AddComponent<Slider>());
            item.gameObject.SetActive(true);
        }
        // ToList hands the list its own copy, so RemoveItem later leaves the returned list, and
        // tests' items[9], untouched.
        Set(Set(Set(_list, "_items", items.ToList()), "_soundOnScroll", _scroll), "_soundOnActivation", _activation);
        root.SetActive(true);
        // A fresh container binds only the AudioManager and injects the whole hierarchy after it
        // is active.
        var container = new DiContainer();
        container.BindInstance(_audio);
        container.InjectGameObject(root);
        _list.onItemScroll.AddListener(() => _scrolls++);
        return items;
    }

    private InputAction.CallbackContext Input(bool release = false, InputDevice device = null)
    {
        var action = new InputAction();
        if (release)
            action.Release();
        else
            action.Perform();
        // A null device falls back to the keyboard; tests pass a "Gamepad" device to check device
        // filtering.
        return new InputAction.CallbackContext(action, device ?? _keyboard);
    }

    [Fact]
    public void MenuListScrollsWithWrapAndIgnoresBlockedInput()
    {
        var items = BuildList(typeof(MenuListButtonItem), typeof(MenuListButtonItem), typeof(HeldItem));
        // From index 0, up wraps to the last index, 2, and counts one scroll; the following down
        // wraps back to 0.
        _list.HandleUpInput(Input());
        Assert.Equal((2, 1), (_list.listIndex, _scrolls));
        _list.HandleDownInput(Input());
        Assert.Equal((0, 2), (_list.listIndex, _scrolls));
        Assert.Equal(new[] { _scroll, _scroll }, _audio.soundPlayer.oneShots.Select(s => s.clip));

        // Made before a 0.02 s step; the unchanged scroll count at the end shows the handler drops
        // this stale context.
        var stale = Input();
        Engine.Step(0.02f);
        _list.HandleDownInput(stale);
        // With acceptInputDuringPause off and timeScale 0, the down press is ignored.
        _list.acceptInputDuringPause = false;
        Time.timeScale = 0;
        _list.HandleDownInput(Input());
        Time.timeScale = 1;
        // An inactive list ignores input as well.
        _list.gameObject.SetActive(false);
        _list.HandleDownInput(Input());
        _list.gameObject.SetActive(true);
        _list.listIndex = 2;
        ((HeldItem)items[2]).held = true;
        _list.HandleUpInput(Input());
        // Scrolls stays at 2, so none of the four blocked presses scrolled or played a clip.
        Assert.Equal((2, 2), (_list.listIndex, _scrolls));
    }

    [Fact]
    public void MenuListWindowAndItems()
    {
        var items = BuildList(Enumerable.Repeat(typeof(MenuListButtonItem), 10).ToArray());
        _list.maxVisibleItems = 4;
        _list.listIndex = 8;
        // At index 8 the four visible items are 6 to 9, the window ending at the list's end; at
        // index 1 it starts at 1.
        Assert.Equal(new[] { 6, 7, 8, 9 }, Enumerable.Range(0, 10).Where(i => items[i].gameObject.activeSelf));
        _list.listIndex = 1;
        Assert.Equal(new[] { 1, 2, 3, 4 }, Enumerable.Range(0, 10).Where(i => items[i].gameObject.activeSelf));

        _list.RemoveItem(items[9]);
        Assert.False(_list.DoesItemExist(items[9]) || items[9].gameObject.activeSelf);
        _list.AddItem(items[9]);
        Assert.Equal((true, 10), (_list.DoesItemExist(items[9]), _list.itemsCount));
        _list.SetOptionText(0, "Start");
        Assert.Equal("Start", ((MenuListButtonItem)items[0]).text);
        _list.DeselectAll();
        Assert.Equal(-1, _list.listIndex);
        Assert.DoesNotContain(items, i => i.selected);
        // After removing the selected last item, a down press lands on index 0.
        _list.listIndex = 9;
        _list.RemoveItem(items[9]);
        _list.HandleDownInput(Input());
        Assert.Equal(0, _list.listIndex);
    }

    [Fact]
    public void MenuButtonActivatesOnConfirmRelease()
    {
        var items = BuildList(typeof(MenuListButtonItem), typeof(HeldItem));
        var button = (MenuListButtonItem)items[0];
        int activated = 0;
        button.onActivate.AddListener(() => activated++);
        // The first item starts selected and shows this highlight colour.
        ColorUtility.TryParseHtmlString("#ffc90e", out Color highlight);
        Assert.Equal(highlight, button.GetComponent<SuperTextMesh>().color);

        // A performed confirm does nothing; the release that follows activates once, since the
        // button accepts a gamepad.
        _list.HandleConfirmSelectInput(Input());
        _list.HandleConfirmSelectInput(Input(true, new InputDevice("Gamepad")));
        Assert.Equal(1, activated);
        Assert.Equal(_activation, _audio.soundPlayer.oneShots.Last().clip);

        // Moving down deselects the button, which turns gray.
        _list.HandleDownInput(Input());
        Assert.Equal(Color.gray, button.GetComponent<SuperTextMesh>().color);
        _list.HandleConfirmSelectInput(Input(true, new InputDevice("Gamepad")));
        Assert.Equal(0, ((HeldItem)items[1]).activations);
        _list.HandleConfirmSelectInput(Input(true));
        Assert.Equal(1, ((HeldItem)items[1]).activations);
    }

    [Fact]
    public void MenuSliderStepsAndPassesValuesOn()
    {
        var items = BuildList(typeof(MenuListButtonItem), typeof(MenuListSliderItem));
        var slider = (MenuListSliderItem)items[1];
        slider.onValueChange.AddListener(v => _audio.musicVolumeMultiplier = v);
        var passed = new List<float>();
        _audio.onMusicVolumeMultiplierChanged.AddListener(passed.Add);
        // The button is selected, so right input reaches no slider and nothing is passed on.
        _list.HandleRightInput(Input());
        Assert.Empty(passed);

        _list.HandleDownInput(Input());
        _list.HandleRightInput(Input());
        _list.HandleRightInput(Input());
        _list.HandleLeftInput(Input());
        // The slider starts at 0 and moves 0.1 per step: right, right, left gives 0.1, 0.2, 0.1.
        Assert.Equal(new[] { 0.1f, 0.2f, 0.1f }, passed);
        _list.HandleLeftInput(Input());
        _list.HandleLeftInput(Input());
        // Two lefts reach 0; twelve rights pass ten steps, so the last value is clamped at 1.
        for (int i = 0; i < 12; i++)
            _list.HandleRightInput(Input());
        Assert.Equal((0f, 1f), (passed.Min(), passed.Last()));
        // No change event fires, so the last value passed on is still 1.
        slider.SetValueWithoutNotify(0.5f);
        Assert.Equal(1f, passed.Last());
    }
}
