/*
 * Town-scene behaviour: joystick movement and the one-time hint, and the typed dialogue with its
 * panel, portraits and skip. Further tests cover job givers shown by saved values, and the day
 * clock with its lights, skies and day rollover. The last cover quest lists, the boards and the
 * navigator line. Tests drive components with Host.Frame, direct calls and SendMessage trigger
 * events, and read results from transforms, texts, colours and PlayerPrefs. Job6 rebuilds its
 * scene in a sceneLoaded handler and keeps the parts in the class fields at the end.
 */
using System.Collections.Generic;
using System.Linq;
using JALLAREX.NPC;
using JALLAREX.Quests;
using Player;
using TMPro;
using UnityEngine;
using UnityEngine.Rendering.Universal;
using Xunit;

public class TownTests : Scene
{
    [Fact]
    public void Job1_TheJoystickWalksThePlayerAndTheHintIsShownOnce()
    {
        // The stick is centred at 100, 100, so a press at 150, 100 pushes fully right. At speed 2,
        // 30 frames of 1/60 s move the player about 1 unit.
        var stick = Stick(100, 100);
        var player = With(Make("Player", tag: "Player").AddComponent<PlayerMovement>(), ("_joystick", stick), ("_speed", 2f));
        GameObject hintStick = Make("HintStick"), hintTouch = Make("HintTouch");
        var hint = Make("Hint");
        var hintAnimator = hint.AddComponent<Animator>();
        With(hint.AddComponent<Podskaz>(), ("_player", player.transform), ("_joyStick", hintStick), ("_touch", hintTouch));
        Host.Frame();
        Assert.True(IsPlaying(hintAnimator, "Stay"));

        stick.OnPointerDown(Pointer(150, 100));
        Host.Frames(30);
        Assert.InRange(player.transform.position.x, 0.9f, 1.1f);
        Assert.True(player.transform.localScale.x > 0);
        Assert.True(IsPlaying(hintAnimator, "Podsk"));
        Assert.False(hintStick.activeSelf || hintTouch.activeSelf);
        // The first move switches the hint from Stay to Podsk, hides both hint objects and stores
        // 2 under Podsk.
        Assert.Equal(2, PlayerPrefs.GetInt("Podsk"));

        // Dragging to the left of the centre reverses the direction. In 15 frames the player goes
        // back about 0.5 units, and the scale turns negative to face left.
        stick.OnDrag(Pointer(0, 100));
        Host.Frames(15);
        Assert.InRange(player.transform.position.x, 0.4f, 0.6f);
        Assert.True(player.transform.localScale.x < 0);

        // While IsScene is set, the held stick must not move the player. After release, clearing
        // IsScene must not move it either.
        player.IsScene = true;
        Host.Frames(15);
        Assert.InRange(player.transform.position.x, 0.4f, 0.6f);
        stick.OnPointerUp(Pointer(0, 100));
        player.IsScene = false;
        Host.Frames(15);
        Assert.InRange(player.transform.position.x, 0.4f, 0.6f);
    }

    [Fact]
    public void Job3_TheDialogueTypesCompletesAdvancesAndEnds()
    {
        var player = Make("Player", tag: "Player");
        var movement = With(player.AddComponent<PlayerMovement>(), ("_joystick", Stick(0, 0)));
        var npc = Make("Npc");
        npc.AddComponent<CircleCollider2D>();
        var dialogue = DialogueOn(npc, out var panel, out var line, out var name);
        var data = Lines("Hello there", "Bye");
        data.entries[1].IfLeftSideIsTalking = false;
        With(npc.AddComponent<CharacterDialoge>(), ("_dialogueData", data), ("player", movement), ("_isTrigger", true));
        int ended = 0;
        dialogue.OnDialogueEnd.AddListener(() => { ended++; movement.IsScene = false; });
        Host.Frame();

        // A collider not tagged Player must not open the dialogue.
        npc.SendMessage("OnTriggerEnter2D", Make("Stranger").AddComponent<CircleCollider2D>());
        Assert.False(panel.activeSelf);
        npc.SendMessage("OnTriggerEnter2D", player.AddComponent<CircleCollider2D>());
        Assert.True(panel.activeSelf && movement.IsScene);
        // The NPC disables its own collider on opening, so the same trigger cannot restart the
        // talk.
        Assert.False(npc.GetComponent<CircleCollider2D>().enabled);
        Host.Frames(7);
        Assert.Equal("Hel", line.text);
        // The first entry keeps the default speaker side, so the name shows the left speaker
        // rather than the right talker name.
        Assert.Equal("Мальчик", name.text);

        // A click while a line is still typing shows the whole line at once. The next click moves
        // on to the following entry.
        dialogue.OnDialoguePanelClicked();
        Assert.Equal("Hello there", line.text);
        dialogue.OnDialoguePanelClicked();
        Host.Frames(12);
        Assert.Equal(("Bye", "Mechanic"), (line.text, name.text));
        var right = panel.GetComponentsInChildren<UnityEngine.UI.Image>()[1];
        // The talking right portrait takes FrontColor and the silent left one takes BackColor. The
        // speaker is moved to the last child, and UI draws later siblings on top.
        Assert.Equal((data.FrontColor, data.BackColor), (right.color, panel.GetComponentsInChildren<UnityEngine.UI.Image>()[0].color));
        Assert.Equal(right.transform, panel.transform.GetChild(panel.transform.childCount - 1));

        // A click on the last entry ends the dialogue. The test's own listener clears IsScene, so
        // the assert shows the panel closed and the player freed.
        dialogue.OnDialoguePanelClicked();
        Assert.Equal(1, ended);
        Assert.False(panel.activeSelf || movement.IsScene);

        var egg = Make("Egg");
        var eggDialogue = DialogueOn(egg, out var eggPanel, out var eggLine, out _);
        // Entering the egg's trigger opens its dialogue, and SkipDialoge ends it at once. That
        // fires the same end event, so the counter reaches 2.
        With(egg.AddComponent<Pashalk>(), ("_dialogueData", Lines("Psst")));
        egg.SendMessage("OnTriggerEnter2D", player.GetComponent<CircleCollider2D>());
        Assert.True(eggPanel.activeSelf);
        eggDialogue.OnDialogueEnd.AddListener(() => ended++);
        eggDialogue.SkipDialoge();
        Assert.Equal(2, ended);
        Assert.False(eggPanel.activeSelf);
    }

    [Fact]
    public void Job4_JobGiversShowOnlyForTheirSavedValue()
    {
        var spec = Make("Spec").AddComponent<SpecController>();
        var player = Make("Player", tag: "Player");
        var movement = With(player.AddComponent<PlayerMovement>(), ("_joystick", Stick(0, 0)));
        var evacuator = Make("Evacuator");
        evacuator.AddComponent<CircleCollider2D>();
        DialogueOn(evacuator, out var panel, out _, out _);
        var car = With(evacuator.AddComponent<StartMiniGameEvacuator>(), ("_dialogueData", Lines("Tow it")), ("player", movement), ("liveValue", 1));
        var wire = With(Make("Electrician").AddComponent<StartMiniGameWire>(), ("liveValue", 2));
        var dron = With(Make("Pilot").AddComponent<StartMiniGameDron>(), ("_appearNum", 0));
        var neighbour = With(Make("Neighbour").AddComponent<NPCAppear>(), ("_playerPerfsName", "Dron"), ("_appearNum", 1));

        // ChangeCar(1) writes 1 to MiniGameCar, MiniGameCarOld and MiniGameCarIfUnlocked.
        spec.ChangeCar(1);
        spec.ChangeElectr(1);
        Host.Frame();
        Assert.Equal((1, 1, 1), (PlayerPrefs.GetInt("MiniGameCar"), PlayerPrefs.GetInt("MiniGameCarOld"), PlayerPrefs.GetInt("MiniGameCarIfUnlocked")));
        Assert.False(evacuator.activeSelf || wire.gameObject.activeSelf || neighbour.gameObject.activeSelf);
        Assert.True(dron.gameObject.activeSelf);

        // After the explicit Check calls, the evacuator, whose liveValue is 1, is shown, while the
        // electrician, whose liveValue is 2, stays hidden. Once Dron is 1, the pilot with appear
        // number 0 hides and the neighbour with appear number 1 shows.
        car.Check();
        wire.Check();
        Assert.True(evacuator.activeSelf);
        Assert.False(wire.gameObject.activeSelf);
        spec.ChangeDron(1);
        dron.Check();
        neighbour.Check();
        Assert.False(dron.gameObject.activeSelf);
        Assert.True(neighbour.gameObject.activeSelf);

        Host.Frame();
        evacuator.SendMessage("OnTriggerEnter2D", player.AddComponent<CircleCollider2D>());
        Assert.True(panel.activeSelf && movement.IsScene);

        // A negative change clears the unlocked flag, and ResetAll zeroes every value summed
        // below.
        spec.ChangeCar(-1);
        Assert.Equal(0, PlayerPrefs.GetInt("MiniGameCarIfUnlocked"));
        spec.ResetAll();
        Assert.Equal(0, PlayerPrefs.GetInt("MiniGameCar") + PlayerPrefs.GetInt("Dron") + PlayerPrefs.GetInt("Electr1"));
    }

    [Fact]
    public void Job5_TheClockRunsToTheNextMorningAndANewDayStarts()
    {
        var npc = Make("DayTwoVisitor");
        With(npc.AddComponent<NPCAppear>(), ("_playerPerfsName", "Day"), ("_appearNum", 2));
        Quests(null, new List<GameObject> { npc }, out _, out _, out _);
        var sun = Clock(out var clock, out var clockText, out var dayText, out var skies, out var light, out var lantern);
        // 22 × 3600 seconds reads as 22:00, and the lanterns take the night colour.
        PlayerPrefs.SetFloat("Time", 22 * 3600f);
        Host.Frames(2);
        Assert.Equal(("22:00", Color.blue), (clockText.text, lantern.color));
        Assert.False(npc.activeSelf);
        float x = skies[0].transform.position.x;
        Host.Frames(60);
        Assert.InRange(skies[0].transform.position.x - x, 0.09f, 0.11f);

        // Fast-forwards until Day becomes 2, capped at 1000 frames. The loop tracks the largest
        // change in lantern red from one frame to the next, which must stay under 0.05, so even
        // skipped time blends the lights.
        clock.SkipTime();
        int frames = 0;
        float jump = 0;
        while (PlayerPrefs.GetInt("Day") != 2 && frames++ < 1000)
        {
            float red = lantern.color.r;
            Host.Frame();
            jump = Mathf.Max(jump, Mathf.Abs(lantern.color.r - red));
        }
        Assert.True(jump < 0.05f, "the lanterns jumped by " + jump);
        Assert.Equal(("08:00", "День 2"), (clockText.text, dayText.text));
        Assert.True(npc.activeSelf);
        // These reds match a blend three quarters of the way from the morning to the day colours
        // set up in Clock.
        Assert.InRange(light.color.r, 0.74f, 0.76f);
        Assert.InRange(lantern.color.r, 0.24f, 0.26f);

        Host.Frames(300);
        // After the new day exactly one sky is active. Its cloud is fully opaque and it moves at
        // the normal 0.1 units a second.
        var sky = skies.Single(s => s.activeSelf);
        Assert.Equal(1f, sky.GetComponentInChildren<SpriteRenderer>().color.a);
        x = sky.transform.position.x;
        Host.Frames(60);
        Assert.InRange(sky.transform.position.x - x, 0.09f, 0.11f);

        // After PassTime, the sky must move more than half a frame's length in one frame. That is
        // at least five times its normal 0.1/60 units per frame.
        sun.PassTime(9 * 60);
        Host.Frames(60);
        x = sky.transform.position.x;
        Host.Frame();
        Assert.True(sky.transform.position.x - x > 0.5f * Frame);
        Host.Frames(120);
        Assert.Equal("09:00", clockText.text);

        // Destroying the clock saves the time. The 3-second allowance covers frames run since
        // 09:00.
        Object.Destroy(clock.gameObject);
        Assert.InRange(PlayerPrefs.GetFloat("Time"), 9 * 3600f, 9 * 3600f + 3);
    }

    [Fact]
    public void Job5_TheSameSkyRolledAgainFadesOutBeforeItFadesIn()
    {
        Quests(null, null, out _, out _, out _);
        var sun = Clock(out var clock, out _, out _, out var skies, out _, out _);
        // With only one sky, the new day must pick the same sky again.
        Host.Set(sun, "_skies", new[] { skies[0] });
        var cloud = skies[0].GetComponentInChildren<SpriteRenderer>();
        PlayerPrefs.SetFloat("Time", 7 * 3600 + 59 * 60f);
        PlayerPrefs.SetInt("IfDayPassed", 0);
        Host.Frames(2);
        clock.SkipTime();
        bool hidden = false;
        float shownAgain = -1;
        // Records the cloud's alpha on the first frame the sky is active again after being hidden.
        // Near zero means it comes back faded out, then fades in to 1.
        for (int i = 0; i < 360; i++)
        {
            Host.Frame();
            if (!skies[0].activeSelf) hidden = true;
            else if (hidden && shownAgain < 0) shownAgain = cloud.color.a;
        }
        Assert.InRange(shownAgain, 0f, 0.1f);
        Assert.True(skies[0].activeSelf);
        Assert.Equal(1f, cloud.color.a);
    }

    [Fact]
    public void Job5_AFirstLaunchAtEightIsStillDayOne()
    {
        Quests(null, null, out _, out _, out _);
        Clock(out _, out var clockText, out var dayText, out _, out _, out _);
        Host.Frames(2);
        // With no saved time, the clock starts at 08:00, the day text stays empty and Day is 1.
        Assert.Equal(("08:00", "", 1), (clockText.text, dayText.text, PlayerPrefs.GetInt("Day")));
    }

    [Fact]
    public void Job6_QuestsAreListedDoneAfterProgressAndOfferedTheNextDay()
    {
        Quest first = NewQuest("Fix the car", 3), second = NewQuest("Fly the drone", 7);
        var line = ScriptableObject.CreateInstance<QuestLine>();
        line.QuestPlayerPerfs = "MiniGameCar";
        line.Quests = new[] { first, second };
        // The second quest's z of 2 shows up in the navigator line's end point below.
        second.QuestPosition = new Vector3(7, 0, 2);
        // Every load of Town builds a new manager, clock and navigator. Lambdas cannot assign out
        // parameters of the test, so the parts are kept in the class fields, and the asserts
        // always see the latest load.
        UnityEngine.SceneManagement.SceneManager.sceneLoaded += (scene, mode) =>
        {
            Quests(line, null, out var b, out var c, out var d);
            Clock(out _, out _, out _, out _, out _, out _);
            var navigatorObject = Make("Navigator");
            navigatorObject.AddComponent<LineRenderer>().positionCount = 2;
            With(navigatorObject.AddComponent<QuestNavigator>(), ("_player", Make("Player", x: 1)));
            (boards, current, done) = (b, c, d);
        };
        UnityEngine.SceneManagement.SceneManager.LoadScene("Town");
        Host.Frame();
        Assert.Equal("Fix the car", boards[0].text);
        // The current-list entry shows the description, a newline, then the reward.
        Assert.Equal("Fix the car\n100", current.GetChild(0).GetComponentInChildren<TextMeshProUGUI>().text);
        Assert.False(boards[1].transform.parent.gameObject.activeSelf);

        // With MiniGameCar at 1 and a reload, the first quest counts as completed. It moves to the
        // done list without a button, and its board hides.
        PlayerPrefs.SetInt("MiniGameCar", 1);
        UnityEngine.SceneManagement.SceneManager.LoadScene("Town");
        Host.Frame();
        Assert.Equal(new[] { first }, QuestManager.INSTANCE.ListOfCompletedQuests);
        Assert.Equal(1, done.childCount);
        Assert.False(done.GetChild(0).GetComponentsInChildren<UnityEngine.UI.Button>().Any());
        Assert.False(boards[0].transform.parent.gameObject.activeSelf);

        QuestManager.INSTANCE.ManageQuests();
        Assert.Equal("Fly the drone", boards[0].text);
        QuestManager.INSTANCE.SetNavigatorDestinationIfTaskIsOne();
        // The navigator line runs from the player at x 1 to the second quest at 7, 0, 2, with both
        // ends at y -4.1.
        Host.Frames(61);
        var lineRenderer = QuestNavigator.NAVIGATOR.GetComponent<LineRenderer>();
        Assert.Equal((new Vector3(1, -4.1f, 0), new Vector3(7, -4.1f, 2)), (lineRenderer.GetPosition(0), lineRenderer.GetPosition(1)));

        // At 2 both quests are complete. The current list empties, the board hides and the line's
        // end returns to zero.
        PlayerPrefs.SetInt("MiniGameCar", 2);
        QuestManager.INSTANCE.ManageQuests();
        Assert.Equal(new[] { first, second }, QuestManager.INSTANCE.ListOfCompletedQuests);
        Assert.Equal((0, 2), (current.childCount, done.childCount));
        Assert.False(boards[0].transform.parent.gameObject.activeSelf);
        Assert.Equal(Vector3.zero, lineRenderer.GetPosition(1));
    }

    [Fact]
    public void Job6_AFinishedLineOffersNothingAndTheNextLineIsOffered()
    {
        QuestLine Line(string key, Quest quest)
        {
            var line = ScriptableObject.CreateInstance<QuestLine>();
            (line.QuestPlayerPerfs, line.Quests) = (key, new[] { quest });
            return line;
        }
        QuestLine car = Line("MiniGameCar", NewQuest("Fix the car", 3)), drone = Line("Dron", NewQuest("Fly the drone", 7)),
            wires = Line("Electr", NewQuest("Mend the wires", 9));
        // The car line is finished at 1 and the drone line is only unlocked, so the drone quest is
        // offered and the wires line gets no board.
        PlayerPrefs.SetInt("MiniGameCar", 1);
        PlayerPrefs.SetInt("DronIfUnlocked", 1);
        var manager = Quests(car, null, out var tables, out _, out _);
        Host.Set(manager, "_questLines", new List<QuestLine> { car, drone, wires });
        Host.Frame();

        manager.ManageQuests();
        Assert.Equal("Fly the drone", tables[0].text);
        Assert.False(tables[1].transform.parent.gameObject.activeSelf);

        // Once Electr is set and unlocked, the wires quest is completed, while the drone quest,
        // whose Dron value was never set, stays out of the completed list.
        PlayerPrefs.SetInt("Electr", 1);
        PlayerPrefs.SetInt("ElectrIfUnlocked", 1);
        manager.ManageQuests();
        Assert.Equal(new[] { car.Quests[0], wires.Quests[0] }, manager.ListOfCompletedQuests);
    }

    /// <summary>
    /// Filled by the sceneLoaded handler in Job6 each time Town loads.
    /// </summary>
    private TextMeshProUGUI[] boards;
    private Transform current, done;
}
