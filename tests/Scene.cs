/*
 * Helpers that every test class inherits. Each helper builds game objects and components the way a
 * scene file would, and sets their serialized fields by name through Host.Set. The constructor
 * calls Host.Reset before each test. Composite builders such as DialogueOn, Quests and Clock wire
 * whole subsystems together and hand back the parts that tests assert on through out parameters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JALLAREX.Quests;
using JALLAREX.UI;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.Rendering.Universal;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Base of every test: resets the engine stand-in and builds scene objects as a scene file would.
/// </summary>
public abstract class Scene
{
    /// <summary>
    /// Expected length of one frame in seconds. ClickAt measures its target time against it, and
    /// TownTests compares sky speed with it.
    /// </summary>
    protected const float Frame = 1f / 60f;

    /// <summary>
    /// xUnit makes a new instance for every test, so Host.Reset runs before each one. Host is
    /// reached only through static calls, so the assembly attribute above turns off parallel runs
    /// to keep two tests from sharing it at once.
    /// </summary>
    protected Scene()
    {
        Host.Reset();
    }

    /// <summary>
    /// Parenting uses worldPositionStays false and the position is set afterwards, so x, y and z
    /// are local to the parent. With no parent they are world coordinates. A null tag leaves the
    /// object's default tag alone.
    /// </summary>
    protected static GameObject Make(string name, Transform parent = null, string tag = null, float x = 0, float y = 0, float z = 0)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent, false);
        if (tag != null) go.tag = tag;
        go.transform.localPosition = new Vector3(x, y, z);
        return go;
    }

    /// <summary>
    /// Always creates a new root object to hold the component, then applies the field pairs through
    /// With.
    /// </summary>
    protected static T Add<T>(string name, params (string field, object value)[] fields) where T : Component =>
        With(Make(name).AddComponent<T>(), fields);

    /// <summary>
    /// Pairs are applied in order, so a field given twice keeps the later value. Returning the
    /// component lets calls nest inside other field lists.
    /// </summary>
    protected static T With<T>(T component, params (string field, object value)[] fields)
    {
        foreach (var (field, value) in fields) Host.Set(component, field, value);
        return component;
    }

    /// <summary>A UnityEvent wired to a callback, as a scene wires an event to a method.</summary>
    protected static UnityEvent Counter(Action onInvoke)
    {
        var e = new UnityEvent();
        e.AddListener(() => onInvoke());
        return e;
    }

    protected static PointerEventData Pointer(float x, float y) => new PointerEventData(EventSystem.current) { position = new Vector2(x, y) };

    protected static Image[] Images(int count) => Enumerable.Range(0, count).Select(i => Make("Image" + i).AddComponent<Image>()).ToArray();

    protected static Sprite[] Sprites(int count) => Enumerable.Range(0, count).Select(i => new Sprite { name = "Sprite" + i }).ToArray();

    /// <summary>
    /// Checks layer 0 only, and only the state playing right now, not one being blended towards.
    /// </summary>
    protected static bool IsPlaying(Animator animator, string state) => animator.GetCurrentAnimatorStateInfo(0).IsName(state);

    /// <summary>A mouse click at a screen point: pressed for one frame, released the next.</summary>
    protected static void Click(float x = 0, float y = 0)
    {
        // The frame between the press and the release lets components see the button held for a
        // whole frame before it goes up.
        Host.MouseDown(new Vector2(x, y));
        Host.Frame();
        Host.MouseUp(new Vector2(x, y));
        Host.Frame();
    }

    /// <summary>Runs frames until the next one reaches the given game time, then clicks there.</summary>
    protected static void ClickAt(float time)
    {
        while (Time.time + Frame < time - 1e-4f) Host.Frame();
        // The loop stops when one more frame would reach the target, with a 1e-4 s allowance for
        // float rounding. Click's first frame then lands on the target. For example, with a target
        // of 1.0 s and Frame 0.0167 s, frames run while Time.time + 0.0167 < 0.9999.
        Click();
    }

    /// <summary>
    /// The background sits at x, y and the handle is its child. Pointer positions in TownTests are
    /// measured from that background position.
    /// </summary>
    protected static FixedJoystick Stick(float x, float y)
    {
        var background = Make("Background", x: x, y: y).AddComponent<RectTransform>();
        var handle = Make("Handle", background).AddComponent<RectTransform>();
        return With(Make("Joystick").AddComponent<FixedJoystick>(), ("background", background), ("_handle", handle));
    }

    protected static Camera MainCamera(float z = 0)
    {
        return Make("Camera", tag: "MainCamera", z: z).AddComponent<Camera>();
    }

    /// <summary>
    /// Entries keep their other fields at default. The right talker name set here is the name Job3
    /// expects once a line switches to the right side.
    /// </summary>
    protected static DialogueData Lines(params string[] texts)
    {
        var data = ScriptableObject.CreateInstance<DialogueData>();
        data.RightTalkerName = "Mechanic";
        Host.Set(data, "entries", texts.Select(t => new DialogueData.DialogueEntry { text = t }).ToArray());
        return data;
    }

    /// <summary>A DialogueSystem on the object, with its panel, texts and portraits.</summary>
    protected static DialogueSystem DialogueOn(GameObject go, out GameObject panel, out TextMeshProUGUI line, out TextMeshProUGUI name)
    {
        // The children are created in the order Line, Name, Left, Right. That makes
        // GetComponentsInChildren<Image>() return the left portrait first and the right one
        // second, which Job3 depends on. The panel starts inactive so only the dialogue can show
        // it.
        panel = Make("Panel");
        line = Make("Line", panel.transform).AddComponent<TextMeshProUGUI>();
        name = Make("Name", panel.transform).AddComponent<TextMeshProUGUI>();
        var dialogue = With(go.AddComponent<DialogueSystem>(), ("_dialogueText", line), ("_dialogueTextName", name),
            ("_dialogueImageLeft", Make("Left", panel.transform).AddComponent<Image>()),
            ("_dialogueImageRight", Make("Right", panel.transform).AddComponent<Image>()),
            ("_dialoguePanel", panel), ("_audioSource", Make("Audio").AddComponent<AudioSource>()));
        panel.SetActive(false);
        return dialogue;
    }

    protected static Quest NewQuest(string description, float x)
    {
        var quest = ScriptableObject.CreateInstance<Quest>();
        // The reward is always "100", which is why Job6 expects a current-list entry to read the
        // description, a newline, then "100".
        quest.QuestDescription = description;
        quest.QuestReward = "100";
        quest.QuestPosition = new Vector3(x, 0, 0);
        return quest;
    }

    /// <summary>The quest manager with its three boards, the quest-entry prefab and the two lists.</summary>
    protected static QuestManager Quests(QuestLine line, List<GameObject> npcs, out TextMeshProUGUI[] boards, out Transform current, out Transform done)
    {
        // Each board is a parent holding a QuestTextPut with a child text. The manager receives
        // the parents as its tables, so tests reach a table's active state through
        // boards[i].transform.parent.
        boards = new TextMeshProUGUI[3];
        for (int i = 0; i < 3; i++)
        {
            var board = Make("Board" + i);
            board.AddComponent<QuestTextPut>();
            boards[i] = Make("Text", board.transform).AddComponent<TextMeshProUGUI>();
        }
        // A template for one list entry, with a text and a button, marked as a prefab. Job6 checks
        // that entries moved to the done list have no Button.
        var entry = Make("QuestInfo");
        entry.AddComponent<QuestTextPut>();
        Make("Text", entry.transform).AddComponent<TextMeshProUGUI>();
        Make("Button", entry.transform).AddComponent<Button>();
        Host.MarkPrefab(entry);
        current = Make("Current").transform;
        done = Make("Done").transform;
        // A null line becomes an empty list, but _startGiveQuestLine still receives the null. A
        // null npcs list becomes empty.
        return Add<QuestManager>("QuestManager", ("_questLines", line == null ? new List<QuestLine>() : new List<QuestLine> { line }),
            ("_startGiveQuestLine", line), ("_npcs", npcs ?? new List<GameObject>()), ("_questTableOne", boards[0].transform.parent.gameObject),
            ("_questTableTwo", boards[1].transform.parent.gameObject), ("_questTableThree", boards[2].transform.parent.gameObject),
            ("_questInfo", entry), ("_questCurrent", current), ("_questDone", done));
    }

    /// <summary>The day clock: TimeController, GameTime (created first, so it updates first) with two skies and a lantern, and the day panel.</summary>
    protected static GameTime Clock(out TimeController clock, out TextMeshProUGUI clockText, out TextMeshProUGUI dayText, out GameObject[] skies, out Light2D light, out Light2D lantern)
    {
        var sun = Make("Sun");
        clockText = Make("ClockText").AddComponent<TextMeshProUGUI>();
        // Passes a skip speed of 3600 to the clock.
        clock = Add<TimeController>("Clock", ("_textTime", clockText), ("_skipSpeed", 3600f));
        var panel = Make("DayPanel");
        panel.AddComponent<Animator>();
        dayText = Make("DayText").AddComponent<TextMeshProUGUI>();
        skies = new GameObject[2];
        for (int i = 0; i < 2; i++)
        {
            skies[i] = Make("Sky" + i);
            // With _speed 0.1, TownTests expects a sky to move 0.09 to 0.11 units over 60 frames.
            With(skies[i].AddComponent<Environment.Heaven.Sky>(), ("_speed", 0.1f));
            Make("Cloud", skies[i].transform).AddComponent<SpriteRenderer>();
        }
        // Only the first sky starts visible, and it is also given as _oldSky.
        skies[1].SetActive(false);
        var lamps = Make("Lamps");
        // The lantern is a child of Lamps, and GameTime receives the Lamps parent rather than the
        // light itself.
        lantern = Make("Lantern", lamps.transform).AddComponent<Light2D>();
        light = Make("GlobalLight").AddComponent<Light2D>();
        // The global light goes from black in the morning to white by day, and the lanterns go
        // from white to black to blue. With these endpoints, the 0.75 global red and 0.25 lantern
        // red that TownTests expects at 08:00 both fit a blend three quarters of the way from
        // morning to day.
        return With(sun.AddComponent<GameTime>(), ("_timeController", clock), ("_dataPanel", With(panel.AddComponent<DataController>(), ("_textData", dayText))),
            ("_skies", skies), ("_oldSky", skies[0]), ("_lightGlobal", light), ("_lightsLamps", lamps),
            ("_morningColor", Color.black), ("_dayColor", Color.white), ("_morningColorLanterns", Color.white), ("_dayColorLanterns", Color.black), ("_nightColorLanterns", Color.blue));
    }
}
