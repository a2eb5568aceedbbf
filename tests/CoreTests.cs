/*
 * Covers the core components one behaviour per test: stat recalculation and its events, tickers,
 * the event messenger with its injected invoker and listener, entity lookups, direction flipping,
 * waits, sprite animation, rotators, rect copying, screen-point following, UV scrolling, text
 * fitting, a Yarn command and two math extensions. Most tests add components to an inactive
 * object, configure them, then activate it so the setup code runs with those settings;
 * underscore-named fields are assigned by name through the Set helper. Time advances through
 * Engine.Step or Engine.Run, and vectors are compared approximately with Near.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Playables;
using Xunit;
using Yarn.Unity;
using Zenject;

public class CoreTests : SceneTest
{
    [Fact]
    public void StatRecalculatesOnEverySetter()
    {
        var go = Inactive("Hero");
        // A base of 10 with no bonuses gives a final value of 10 once the object is active.
        var stat = Set(go.AddComponent<Stat>(), "_baseValue", 10f);
        go.SetActive(true);
        Assert.Equal(10, stat.finalValue);
        var changes = new List<float>();
        var increases = new List<float>();
        stat.onStatChanged.AddListener(changes.Add);
        stat.onStatIncreased.AddListener(increases.Add);

        // The final value is base × multiplier + additive, recalculated and reported by each
        // setter: 10 × 1.5 = 15, 15 + 2 = 17, then 12 × 1.5 + 2 = 20.
        stat.multiplierBonus = 1.5f;
        stat.additiveBonus = 2;
        Assert.Equal(17, stat.finalValue);
        stat.baseValue = 12;
        Assert.Equal(20, stat.finalValue);
        // onStatIncreased carries the rise rather than the new value: 20 − 17 = 3.
        Assert.Equal(3, increases.Last());
        var nullified = new List<string>();
        stat.onStatNullified.AddListener(() => nullified.Add("nullified " + stat.finalValue));
        stat.onStatUnnullified.AddListener(() => nullified.Add("unnullified " + stat.finalValue));
        // Nullifying reports a final value of 0 before onStatNullified runs, and unnullifying
        // restores 20 before onStatUnnullified, both also going through onStatChanged.
        stat.nullify = true;
        stat.nullify = false;
        Assert.Equal(new[] { 15f, 17f, 20f, 0f, 20f }, changes);
        Assert.Equal(new[] { "nullified 0", "unnullified 20" }, nullified);
    }

    [Fact]
    public void TickerFiresStepsAndTarget()
    {
        var go = Inactive();
        var ticker = go.AddComponent<Ticker>();
        // With a target of 3 and steps at 1 and 2, each Tick fires onTick before that count's step
        // or target event, and reaching the target resets the count to 0.
        ticker.ticksUntilTrigger = 3;
        ticker.tickSteps = new[] { new Ticker.TickStep { ticksRequired = 1 }, new Ticker.TickStep { ticksRequired = 2 } };
        go.SetActive(true);
        var fired = new List<string>();
        ticker.onTick.AddListener(() => fired.Add("tick"));
        ticker.onTickTargetReached.AddListener(() => fired.Add("target"));
        ticker.tickSteps[0].onStepReached.AddListener(() => fired.Add("step1"));
        ticker.tickSteps[1].onStepReached.AddListener(() => fired.Add("step2"));

        for (int i = 0; i < 3; i++)
            ticker.Tick();
        Assert.Equal(new[] { "tick", "step1", "tick", "step2", "tick", "target" }, fired);
        Assert.Equal(0, ticker.ticks);

        // Without the reset, counting goes past the target: four ticks from 0 leave 4.
        ticker.resetTicksOnTargetReached = false;
        for (int i = 0; i < 4; i++)
            ticker.Tick();
        Assert.Equal(4, ticker.ticks);
    }

    [Fact]
    public void TickerStepsWithTheSameCountThrowInAwake()
    {
        var go = Inactive();
        // Two steps needing the same count are rejected with an ArgumentException when the object
        // is activated.
        go.AddComponent<Ticker>().tickSteps = new[] { new Ticker.TickStep { ticksRequired = 2 }, new Ticker.TickStep { ticksRequired = 2 } };
        Assert.Throws<ArgumentException>(() => go.SetActive(true));
    }

    [Fact]
    public void EventMessengerRunsCallbacksAndOneOffsOnce()
    {
        var messenger = new GameObject("Messenger").AddComponent<EventMessenger>();
        int count = 0, once = 0;
        Action callback = () => count++;
        // The permanent callback runs on both invokes while the one registered with true runs only
        // once; after unregistering, the third invoke reaches neither, and an unknown name does
        // nothing.
        messenger.RegisterEvent("Died", callback);
        messenger.RegisterEvent("Died", () => once++, true);
        messenger.InvokeEvent("Died");
        messenger.InvokeEvent("Died");
        messenger.UnregisterEvent("Died", callback);
        messenger.InvokeEvent("Died");
        messenger.InvokeEvent("Unknown");

        Assert.Equal((2, 1), (count, once));
        messenger.RegisterEvent("Died", callback);
        // Registering the same delegate twice under one name throws.
        Assert.Throws<ArgumentException>(() => messenger.RegisterEvent("Died", callback));
    }

    [Fact]
    public void MonoEventInvokerReachesListenerThroughInjectedMessenger()
    {
        var container = new DiContainer();
        // The messenger is bound by its concrete type and reaches invoker and listener only
        // through [Inject].
        container.BindInstance(new GameObject("Messenger").AddComponent<EventMessenger>());
        var invokerObject = Inactive("Invoker");
        var invoker = invokerObject.AddComponent<MonoEventInvoker>();
        invoker.eventName = "Door";
        var listenerObject = Inactive("Listener");
        var listener = listenerObject.AddComponent<MonoEventListener>();
        listener.eventNames = new[] { "Door" };
        invokerObject.SetActive(true);
        listenerObject.SetActive(true);
        int heard = 0, invoked = 0;
        listener.onEventTrigger.AddListener(() => heard++);
        invoker.onEventInvoked.AddListener(() => invoked++);

        // One frame runs before injection and one after, and the event still reaches the listener.
        Engine.Step(0.02f);
        container.InjectGameObject(invokerObject);
        container.InjectGameObject(listenerObject);
        Engine.Step(0.02f);
        // After StopListening only the invoker's own event still fires, so heard ends at 1 and
        // invoked at 2.
        invoker.InvokeEvent();
        listener.StopListening();
        invoker.InvokeEvent();
        Assert.Equal((1, 2), (heard, invoked));
    }

    [Fact]
    public void EntityRegistersComponentsOfItsActiveObjects()
    {
        var root = Inactive("Hero");
        var entity = root.AddComponent<Entity>();
        var stat = root.AddComponent<Stat>();
        var director = root.AddComponent<PlayableDirector>();
        var weapon = Inactive("Weapon", root.transform);
        weapon.AddComponent<EntityTag>().key = "weapon";
        var weaponTicker = weapon.AddComponent<Ticker>();
        weapon.SetActive(true);
        // Components on an inactive child are left out, so the weapon's ticker is the only one
        // found.
        Inactive("Hidden", root.transform).AddComponent<Ticker>();
        int completed = 0;
        Entity destroyed = null;
        // The completion event is created here so the test can count that Initialize raises it
        // exactly once.
        entity.onInitializeCompleteEvent = new UnityEngine.Events.UnityEvent();
        entity.onInitializeCompleteEvent.AddListener(() => completed++);
        root.SetActive(true);
        entity.Initialize();

        MonoDictionary properties = entity.properties;
        // Lookups work by concrete type, by an interface the director implements, and by the
        // EntityTag key on the component's object; a miss returns null, not an empty list.
        Assert.Same(stat, properties.GetObjectOfType<Stat>());
        Assert.Same(director, properties.GetObjectOfType<IExposedPropertyTable>());
        Assert.Equal(new[] { weaponTicker }, properties.GetObjectsOfType<Ticker>());
        Assert.Same(weaponTicker, properties.GetObjectOfTypeWithTag<Ticker>("weapon"));
        Assert.Equal(1, completed);
        Assert.Null(properties.GetObjectOfType<Animator>());
        Assert.Null(properties.GetObjectsOfType<Animator>());
        Assert.Null(properties.GetObjectOfTypeWithTag<Ticker>("shield"));
        Assert.Null(properties.GetObjectOfTypeWithTag<Stat>("weapon"));

        // Destroying the root raises onDestroy with the entity after the next frame, and the
        // entity then compares equal to null.
        entity.onDestroy.AddListener(e => destroyed = e);
        UnityEngine.Object.Destroy(root);
        Engine.Step(0.02f);
        Assert.Same(entity, destroyed);
        Assert.True(entity == null);
    }

    [Fact]
    public void DirectionFlipsTransformAndRaisesEvents()
    {
        var go = Inactive();
        var direction = go.AddComponent<DirectionComponent>();
        var arrow = new GameObject("Arrow").transform;
        arrow.localScale = new Vector3(2, 1, 1);
        // The arrow keeps its x-scale magnitude of 2 and takes its sign from the horizontal
        // direction; reverseTransformDirection inverts it, so positive then gives −2.
        direction._optionalTransformToFlip = arrow;
        go.SetActive(true);
        var seen = new List<Vector2>();
        int positive = 0, negative = 0;
        direction.onDirectionChanged.AddListener(seen.Add);
        direction.onHorizontalPositive.AddListener(() => positive++);
        direction.onHorizontalNegative.AddListener(() => negative++);

        direction.direction = new Vector2(1, 0);
        Assert.Equal(2, arrow.localScale.x);
        direction.direction = new Vector2(-1, 0);
        Assert.Equal(-2, arrow.localScale.x);
        direction.reverseTransformDirection = true;
        direction.direction = new Vector2(1, 0);
        Assert.Equal(-2, arrow.localScale.x);
        // The first and last assignments count as positive and the middle as negative; seen[1]
        // holds the −1 direction.
        Assert.Equal((2, 1), (positive, negative));
        Near(new Vector2(-1, 0), seen[1]);
    }

    [Fact]
    public void WaitForSecondsCommandWaitsInScaledOrRealTime()
    {
        var go = new GameObject();
        var scaled = go.AddComponent<WaitForSecondsCommand>();
        var real = go.AddComponent<WaitForSecondsCommand>();
        real.waitForRealTime = true;
        var fired = new List<WaitForSecondsCommand>();
        foreach (var command in new[] { scaled, real })
        {
            // Both commands wait one second; each adds itself to fired when done.
            Set(command, "_data", new WaitForSecondsCommand.Data { timeToWait = 1 });
            command.onWaitComplete.AddListener(() => fired.Add(command));
        }

        scaled.WaitUsingInternalData();
        Engine.Run(0.9f);
        Assert.Empty(fired);
        Engine.Run(0.2f);
        Assert.Equal(new[] { scaled }, fired);

        // At timeScale 0 only the real-time wait completes, so fired gains real but not a second
        // scaled.
        Time.timeScale = 0;
        scaled.WaitUsingInternalData();
        real.WaitUsingInternalData();
        Engine.Run(1.1f);
        Assert.Equal(new[] { scaled, real }, fired);
    }

    [Fact]
    public void SpriteAnimatorStartsAtFirstFrameThenLoopsFromZero()
    {
        var go = Inactive();
        var animator = go.AddComponent<SpriteAnimator>();
        animator.spriteRenderer = go.AddComponent<SpriteRenderer>();
        animator.sprites = new[] { new Sprite(), new Sprite(), new Sprite() };
        animator.playOnStart = true;
        // Starting at frame 1, each 0.1 s shows the next sprite and wraps past the last: indices
        // 1, 2, 0, 1.
        animator.firstFrameIndex = 1;
        go.SetActive(true);

        var shown = new List<Sprite> { animator.spriteRenderer.sprite };
        for (int i = 0; i < 3; i++)
        {
            Engine.Run(0.1f);
            shown.Add(animator.spriteRenderer.sprite);
        }
        Assert.Equal(new[] { 1, 2, 0, 1 }, shown.Select(s => Array.IndexOf(animator.sprites, s)));

        // An animator with no sprites must still finish activating; a background thread with a
        // two-second Join turns a hang into a failed assert instead of a stuck run.
        var empty = Inactive().AddComponent<SpriteAnimator>();
        empty.playOnStart = true;
        var start = new System.Threading.Thread(() => empty.gameObject.SetActive(true)) { IsBackground = true };
        start.Start();
        Assert.True(start.Join(2000));
    }

    [Fact]
    public void CarousleRotatorOrbitsItsPivot()
    {
        var orbiting = Inactive("Moon");
        // The start position (1, 0, 0) is the pivot; activation moves the object to pivot + radius
        // = (3, 0, 0), and each frame turns the radius 90° about z, giving (1, 2, 0) then (−1, 0,
        // 0) while keepOriginalRotation leaves the object's own rotation untouched.
        orbiting.transform.position = new Vector3(1, 0, 0);
        var rotator = orbiting.AddComponent<CarousleRotator>();
        rotator.radius = new Vector3(2, 0, 0);
        rotator.rotationPerTick = new Vector3(0, 0, 90);
        rotator.keepOriginalRotation = true;
        orbiting.SetActive(true);
        Near(new Vector3(3, 0, 0), orbiting.transform.position);

        Engine.Step(0.02f);
        Near(new Vector3(1, 2, 0), orbiting.transform.position);
        Engine.Step(0.02f);
        Near(new Vector3(-1, 0, 0), orbiting.transform.position);
        Near(new Vector3(1, 0, 0), orbiting.transform.rotation * new Vector3(1, 0, 0));
    }

    [Fact]
    public void RotatorOldSpinsFasterEachTick()
    {
        var rotator = new GameObject().AddComponent<RotatorOld>();
        rotator.rotationPerTick = new Vector3(0, 0, 10);
        rotator.accelerationPerTick = new Vector3(0, 0, 5);
        // One 0.04 s step holds two 0.02 s ticks: turning 10° then 15° gives 25°, with
        // acceleration added after each tick so the rate ends at 20.
        Engine.Step(0.04f);
        Assert.Equal(25, rotator.transform.localEulerAngles.z, 3);
        Assert.Equal(20, rotator.rotationPerTick.z);
    }

    [Fact]
    public void CopyRectTransformCopiesOnlyAChangedTarget()
    {
        var target = (RectTransform)new GameObject("Target", typeof(RectTransform)).transform;
        target.position = new Vector3(5, 5, 0);
        target.sizeDelta = new Vector2(100, 50);
        var go = Inactive("Copy", rect: true);
        var copy = go.AddComponent<CopyRectTransform>();
        copy.target = target;
        // Position is target + offset, (5, 5) + (1, 2) = (6, 7), and size (100, 50) + (10, 10) =
        // (110, 60).
        copy.positionOffset = new Vector2(1, 2);
        copy.sizeOffset = new Vector2(10, 10);
        go.SetActive(true);
        var rect = (RectTransform)go.transform;

        Engine.Step(0.02f);
        Near(new Vector3(6, 7, 0), rect.position);
        Near(new Vector2(110, 60), rect.sizeDelta);
        // With hasChanged cleared, the next frame copies nothing, so the zeroed size stays.
        target.hasChanged = false;
        rect.sizeDelta = Vector2.zero;
        Engine.Step(0.02f);
        Near(Vector2.zero, rect.sizeDelta);
    }

    [Fact]
    public void UIToWorldPositionFollowsTheScreenPoint()
    {
        var camera = new GameObject("Camera").AddComponent<Camera>();
        camera.transform.position = new Vector3(0, 0, -10);
        var ui = (RectTransform)new GameObject("Label", typeof(RectTransform)).transform;
        var go = Inactive("Enemy");
        go.transform.position = new Vector3(1, 2, 0);
        // The label follows the enemy's screen point from the camera rather than its world
        // position.
        Set(Set(go.AddComponent<UIToWorldPosition>(), "_uiObject", ui), "_camera", camera);
        go.SetActive(true);

        Engine.Step(0.02f);
        Near(camera.WorldToScreenPoint(go.transform.position), ui.position);
        Assert.NotEqual(go.transform.position, ui.position);
    }

    [Fact]
    public void ScrollUVMovesOffsetOrMaskVector()
    {
        var go = Inactive();
        var plain = new Material();
        var masked = new Material();
        masked.SetVector("TextureInsideMaskUV", new Vector4(0, 0));
        go.AddComponent<Renderer>().materials = new[] { plain, masked };
        // The material carrying a TextureInsideMaskUV vector is scrolled through that vector's x
        // and y, leaving its main texture offset at zero; the plain one moves its main texture
        // offset.
        go.AddComponent<ScrollUV>().uvMotions = new[] { new Vector2(1, 0.5f), new Vector2(1, 0) };
        go.SetActive(true);

        Engine.Step(0.02f);
        Near(new Vector2(0.04f, 0.01f), plain.mainTextureOffset);
        Vector4 mask = masked.GetVector("TextureInsideMaskUV");
        Near(new Vector2(0.04f, 0.01f), new Vector2(mask.x, mask.y));
        Near(Vector2.zero, masked.mainTextureOffset);
    }

    [Fact]
    public void TextSizeFitterFitsTextPlusMargins()
    {
        var text = new GameObject("Text").AddComponent<UnityEngine.UI.Text>();
        text.text = "Hello";
        text.fontSize = 20;
        var go = Inactive("Bubble");
        var fitter = Set(go.AddComponent<TextSizeFitter>(), "_targetText", text);
        // Hello at size 20 measures 5 × 10 = 50 by 20; the text width is capped at 30, the text
        // sits at (left, −top) = (10, −5), and the bubble adds margins: 30 + 20 = 50 wide, 20 + 10
        // = 30 high.
        Set(Set(fitter, "_margins", new RectOffset(10, 10, 5, 5)), "maximumWidth", 30f);
        go.SetActive(true);
        var textRect = (RectTransform)text.transform;

        Near(new Vector2(30, 20), textRect.sizeDelta);
        Near(new Vector2(10, -5), textRect.anchoredPosition);
        Near(new Vector2(50, 30), ((RectTransform)go.transform).sizeDelta);
        // A maximumWidth of 0 leaves the width uncapped, so the next frame gives 50 + 20 = 70.
        Set(fitter, "maximumWidth", 0f);
        Engine.Step(0.02f);
        Near(new Vector2(70, 30), ((RectTransform)go.transform).sizeDelta);
    }

    [Fact]
    public void YarnPlayAnimationCommandPlaysTheAnimator()
    {
        var go = Inactive("Minion");
        var animator = go.AddComponent<Animator>();
        animator.enabled = false;
        var player = Set(go.AddComponent<PlayAnimatorAnimation>(), "_animator", animator);
        player.animationName = "Wave";
        go.SetActive(true);

        // Finds the single method marked as the PlayAnimation command and calls it with a target
        // name and an animation; it enables the animator and plays the configured Wave, not the
        // passed Jump.
        var command = go.GetComponents<MonoBehaviour>().SelectMany(b => b.GetType().GetMethods().Select(m => (b, m)))
            .Single(c => c.m.GetCustomAttributes(typeof(YarnCommandAttribute), true).Cast<YarnCommandAttribute>().Any(a => a.commandString == "PlayAnimation"));
        command.m.Invoke(command.b, new object[] { new[] { "Minion", "Jump" } });
        Assert.True(animator.enabled);
        Assert.Equal("Wave", animator.playingState);
        player.SetAnimationByName("Jump");
        Assert.Equal("Jump", animator.playingState);
    }

    [Fact]
    public void RemapAndRotate()
    {
        // Remap moves 5 from the range 0–10 onto 0–100, giving 50; Rotate turns (1, 0) by 90°
        // counter-clockwise to (0, 1).
        Assert.Equal(50, 5f.Remap(0, 10, 0, 100));
        Near(new Vector2(0, 1), new Vector2(1, 0).Rotate(90));
    }
}
