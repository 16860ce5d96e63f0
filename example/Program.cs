// Plays the engine's part for one town scene: builds its objects from the game's classes, sets their
// fields and wires their events as the scene file would, then runs frames and gives the input a
// player would. Progress stays in PlayerPrefs, so the next run goes on from the saved day and time.
using System;
using System.Collections.Generic;
using JALLAREX.NPC;
using JALLAREX.Quests;
using JALLAREX.UI;
using Player;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Rendering.Universal;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

static class Program
{
    static GameObject Make(string name, Transform parent = null)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent, false);
        return go;
    }

    static T Add<T>(GameObject go, params (string field, object value)[] fields) where T : Component
    {
        var component = go.AddComponent<T>();
        foreach (var (field, value) in fields) Host.Set(component, field, value);
        return component;
    }

    static TextMeshProUGUI Board(string name, Transform parent)
    {
        var board = Make(name, parent);
        board.AddComponent<QuestTextPut>();
        return Make("Text", board.transform).AddComponent<TextMeshProUGUI>();
    }

    static void Main()
    {
        PlayerMovement player = null;
        DialogueSystem dialogue = null;
        TimeController clock = null;
        FixedJoystick joystick = null;
        GameObject panel = null;
        TextMeshProUGUI clockText = null, dayText = null, lineText = null, nameText = null;
        var boards = new List<TextMeshProUGUI>();

        SceneManager.sceneLoaded += (scene, mode) =>
        {
            var canvas = Make("Canvas").transform;
            Make("EventSystem").AddComponent<EventSystem>();

            var stick = Make("FixedJoystick", canvas);
            stick.transform.position = new Vector3(150, 150, 0);
            var background = Make("Background", stick.transform).AddComponent<RectTransform>();
            var handle = Make("Handle", background).AddComponent<RectTransform>();
            joystick = Add<FixedJoystick>(stick, ("background", background), ("_handle", handle));

            var playerObject = Make("Player");
            playerObject.tag = "Player";
            playerObject.AddComponent<CircleCollider2D>();
            player = Add<PlayerMovement>(playerObject, ("_joystick", joystick), ("_speed", 3f));

            var line = new DialogueData.DialogueEntry[]
            {
                new DialogueData.DialogueEntry { text = "Hello! The tow truck broke down again.", IfLeftSideIsTalking = false },
                new DialogueData.DialogueEntry { text = "I'll have a look at it." }
            };
            var data = ScriptableObject.CreateInstance<DialogueData>();
            data.RightTalkerName = "Mechanic";
            Host.Set(data, "entries", line);

            panel = Make("DialoguePanel", canvas);
            lineText = Make("Text", panel.transform).AddComponent<TextMeshProUGUI>();
            nameText = Make("Name", panel.transform).AddComponent<TextMeshProUGUI>();
            var npc = Make("Mechanic");
            npc.transform.position = new Vector3(6, 0, 0);
            npc.AddComponent<CircleCollider2D>();
            dialogue = Add<DialogueSystem>(npc, ("_dialogueText", lineText),
                ("_dialogueTextName", nameText),
                ("_dialogueImageLeft", Make("Left", panel.transform).AddComponent<Image>()),
                ("_dialogueImageRight", Make("Right", panel.transform).AddComponent<Image>()),
                ("_dialoguePanel", panel));
            dialogue.OnDialogueEnd.AddListener(() => player.IsScene = false);
            Add<NPCAppear>(npc, ("_dialogueData", data), ("player", player), ("_playerPerfsName", "MiniGameCar"), ("_appearNum", 0));
            panel.SetActive(false);

            var quest1 = ScriptableObject.CreateInstance<Quest>();
            quest1.QuestDescription = "Repair the tow truck";
            quest1.QuestReward = "Reward: 100";
            quest1.QuestPosition = new Vector3(6, 0, 0);
            var quest2 = ScriptableObject.CreateInstance<Quest>();
            quest2.QuestDescription = "Fly the drone through the rings";
            quest2.QuestReward = "Reward: 150";
            var questLine = ScriptableObject.CreateInstance<QuestLine>();
            questLine.QuestPlayerPerfs = "MiniGameCar";
            questLine.Quests = new[] { quest1, quest2 };

            var navigator = Make("Navigator");
            navigator.AddComponent<LineRenderer>().positionCount = 2;
            Add<QuestNavigator>(navigator, ("_player", playerObject));

            var questInfo = Make("QuestInfo");
            questInfo.AddComponent<QuestTextPut>();
            Make("Text", questInfo.transform).AddComponent<TextMeshProUGUI>();
            Make("Button", questInfo.transform).AddComponent<Button>();
            Host.MarkPrefab(questInfo);
            boards.Clear();
            for (int i = 1; i <= 3; i++) boards.Add(Board("QuestBoard" + i, canvas));
            Add<QuestManager>(Make("QuestManager"),
                ("_questLines", new List<QuestLine> { questLine }), ("_startGiveQuestLine", questLine),
                ("_npcs", new List<GameObject> { npc }),
                ("_questTableOne", boards[0].transform.parent.gameObject), ("_questTableTwo", boards[1].transform.parent.gameObject),
                ("_questTableThree", boards[2].transform.parent.gameObject), ("_questInfo", questInfo),
                ("_questCurrent", Make("Current", canvas).transform), ("_questDone", Make("Done", canvas).transform));

            clockText = Make("Clock", canvas).AddComponent<TextMeshProUGUI>();
            clock = Add<TimeController>(Make("TimeController"), ("_textTime", clockText), ("_skipSpeed", 3600f));
            var dayPanel = Make("DayPanel", canvas);
            dayPanel.AddComponent<Animator>();
            dayText = Make("Text", dayPanel.transform).AddComponent<TextMeshProUGUI>();
            var skies = new GameObject[2];
            for (int i = 0; i < 2; i++)
            {
                skies[i] = Make("Sky" + (i + 1));
                Add<Environment.Heaven.Sky>(skies[i], ("_speed", 0.1f));
                Make("Clouds", skies[i].transform).AddComponent<SpriteRenderer>();
            }
            skies[1].SetActive(false);
            Add<GameTime>(Make("Sun"), ("_timeController", clock), ("_dataPanel", Add<DataController>(dayPanel, ("_textData", dayText))),
                ("_skies", skies), ("_oldSky", skies[0]), ("_lightGlobal", Make("GlobalLight").AddComponent<Light2D>()),
                ("_nightColor", new Color(0.1f, 0.1f, 0.3f)), ("_morningColor", new Color(1f, 0.8f, 0.6f)),
                ("_dayColor", Color.white), ("_eveningColor", new Color(1f, 0.5f, 0.3f)));
        };
        SceneManager.LoadScene("Town");
        Host.Frame();
        Console.WriteLine($"Day {PlayerPrefs.GetInt("Day")}, clock {clockText.text}");
        PrintBoards(boards);

        Console.WriteLine("The player pushes the joystick to the right.");
        joystick.OnPointerDown(new PointerEventData(EventSystem.current) { position = new Vector2(200, 150) });
        while (player.transform.position.x < 5f)
        {
            Host.Frames(30);
            Console.WriteLine($"  player x = {player.transform.position.x:F2}");
        }
        joystick.OnPointerUp(new PointerEventData(EventSystem.current) { position = new Vector2(200, 150) });

        Console.WriteLine("The player reaches the mechanic.");
        dialogue.gameObject.SendMessage("OnTriggerEnter2D", player.GetComponent<CircleCollider2D>());
        while (panel.activeSelf)
        {
            Host.Frames(180);
            Console.WriteLine($"  {nameText.text}: \"{lineText.text}\"");
            dialogue.OnDialoguePanelClicked();
            Host.Frame();
        }
        Console.WriteLine($"Dialogue over; the player can walk again: {!player.IsScene}");

        Console.WriteLine("The player skips the time to the next morning.");
        clock.SkipTime();
        int day = PlayerPrefs.GetInt("Day");
        string shown = clockText.text;
        while (PlayerPrefs.GetInt("Day") == day)
        {
            Host.Frame();
            if (clockText.text.EndsWith(":00") && clockText.text != shown) Console.WriteLine($"  clock {clockText.text}");
            shown = clockText.text;
        }
        Host.Frames(180);
        Console.WriteLine($"{dayText.text}: day {PlayerPrefs.GetInt("Day")}, clock {clockText.text}");
        PrintBoards(boards);
        Application.Quit();
        Host.Frame();
        Console.WriteLine("Progress saved; run again to go on from here.");
    }

    static void PrintBoards(List<TextMeshProUGUI> boards)
    {
        foreach (var board in boards)
            if (board.transform.parent.gameObject.activeSelf) Console.WriteLine($"  quest board: {board.text}");
    }
}
