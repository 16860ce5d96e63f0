/*
 * Exercises the medical scene: camera travel between points, inspecting and selecting items,
 * aiming and placing the bandage, the iodine bottle, the pain zone's ordered treatment, the task
 * queue with its notifications, and patient rotation with a typed question. Cameras, Bag and
 * Notices build the UI objects each manager needs and return that manager with its fields filled
 * in. Texts reads back the notices currently under the spawner, so notice checks depend on which
 * spawned copies are still alive. Everything is driven through Host frames and mouse events, and
 * each assertion comes after a set number of frames.
 */
using System.Collections.Generic;
using System.Linq;
using JALLAREX.Medicine;
using JALLAREX.Medicine.Items;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class MedicineTests : Scene
{
    /// <summary>
    /// Current and start point both begin at start. Inspected items are carried to the Show object
    /// at (0,2,3), as Job23 checks.
    /// </summary>
    private static CameraManager Cameras(Transform start, out GameObject description, out GameObject back, out TextMeshProUGUI name)
    {
        Make("EventSystem").AddComponent<EventSystem>();
        description = Make("Description");
        description.SetActive(false);
        back = Make("Back");
        name = Make("Name", x: 1000).AddComponent<TextMeshProUGUI>();
        return With(MainCamera().gameObject.AddComponent<CameraManager>(), ("_currentPoint", start), ("_startPoint", start), ("_speedTransmition", 0.5f),
            ("ItemShowPosition", Make("Show", y: 2, z: 3).transform), ("_itemDescUI", description), ("_backButton", back), ("_textName", name),
            ("_textDecription", Make("Text", x: 1000).AddComponent<TextMeshProUGUI>()));
    }

    /// <summary>
    /// The slot image is handed out so tests can check which sprite a selected item puts there. A
    /// fresh Sprite fills _nullImage.
    /// </summary>
    private static Inventory Bag(out Image image) => Add<Inventory>("Inventory", ("_imageItem", image = Make("Slot", x: 1000).AddComponent<Image>()), ("_nullImage", new Sprite()));

    private static NotificationsManager Notices(out Transform spawner)
    {
        // Each notice prefab carries an Animator and a text child, and Texts later reads that text
        // back from the spawned copies.
        GameObject Notice(string name)
        {
            var go = Make(name);
            go.AddComponent<Animator>();
            Make("Text", go.transform).AddComponent<TextMeshProUGUI>();
            Host.MarkPrefab(go);
            return go;
        }
        spawner = Make("Notices").transform;
        return Add<NotificationsManager>("Notifications", ("_greenNotification", Notice("Green")), ("_blueNotification", Notice("Blue")),
            ("_redNotification", Notice("Red")), ("_notificationSpawner", spawner));
    }

    /// <summary>
    /// Gives one entry per child of the spawner, in child order, taken from the first text
    /// component found under that child.
    /// </summary>
    private static string[] Texts(Transform spawner) => spawner.Cast<Transform>().Select(t => t.GetComponentInChildren<TextMeshProUGUI>().text).ToArray();

    [Fact]
    public void Job23_TheCameraMovesAndItemsAreInspectedSelectedOrSentBack()
    {
        var start = Make("Start").transform;
        var cameras = Cameras(start, out var description, out var back, out var name);
        var inventory = Bag(out var slot);
        var sprite = new Sprite();
        var scissors = Add<Item>("Scissors", ("_itemName", "Scissors"), ("_itemMoveSpeed", 0.5f), ("_itemImage", sprite));
        scissors.transform.position = new Vector3(1, 0, 0);
        var tape = Add<Item>("Tape", ("_itemName", "Tape"), ("_itemMoveSpeed", 0.5f));
        Host.Frame();

        // With speed 0.5 the camera goes from 0 to 4 in steps: it is between 1.5 and 2.5 after 15
        // frames and exactly at 4 after 35.
        cameras.GoToPoint(Make("Table", x: 4).transform);
        Host.Frames(15);
        Assert.InRange(cameras.transform.position.x, 1.5f, 2.5f);
        Host.Frames(20);
        Assert.Equal(4f, cameras.transform.position.x);
        Assert.True(back.activeSelf);
        // Heading back to the start hides the back button at once, before any frame runs.
        cameras.GoToPoint(start);
        Assert.False(back.activeSelf);

        scissors.OnObjectTouch();
        Assert.True(description.activeSelf);
        Assert.Equal("Scissors", name.text);
        Host.Frames(35);
        Assert.Equal(new Vector3(0, 2, 3), scissors.transform.position);
        // Touching a second item while one is shown switches the name to the new item. Only the
        // miss on the item shown last, tape, hides the description.
        tape.OnObjectTouch();
        Assert.Equal("Tape", name.text);
        scissors.OnMissTouch();
        Assert.True(description.activeSelf);
        tape.OnMissTouch();
        Assert.False(description.activeSelf);
        Host.Frames(35);
        Assert.Equal((new Vector3(1, 0, 0), Vector3.zero), (scissors.transform.position, tape.transform.position));

        // A second touch on an item already being shown selects it into the inventory. The slot
        // takes the item's sprite, the description closes, and the item flies back to (1,0,0).
        scissors.OnObjectTouch();
        Host.Frames(35);
        scissors.OnObjectTouch();
        Assert.Equal((scissors, sprite), (inventory.SelectedItem, slot.sprite));
        Assert.False(description.activeSelf);
        Host.Frames(35);
        Assert.Equal(new Vector3(1, 0, 0), scissors.transform.position);
    }

    [Fact]
    public void Job24_TheBandageIsAimedAndPlacedTheBottlesFollowAndThePainZoneTakesThemInOrder()
    {
        var start = Make("Start").transform;
        var arm = Make("ArmPoint").transform;
        var cameras = Cameras(start, out _, out _, out _);
        var inventory = Bag(out _);
        var body = Make("Arm", z: 5);
        body.layer = 8;
        body.AddComponent<Collider>().radius = 1;
        With(body.AddComponent<BandageHelp>(), ("BandageSize", 2f), ("AdditionalPosition", new Vector3(0, 0.5f, 0)));
        var placed = Make("Placed");
        Host.MarkPrefab(placed);
        var aim = Make("Aim");
        var confirm = Make("Confirm");
        confirm.SetActive(false);
        var bandage = Add<Bandage>("Bandage", ("_aimBandage", aim), ("_placeBandage", placed), ("_confirmUI", confirm), ("_maxDistance", 100f),
            ("_bodyLayerMask", (LayerMask)(1 << 8)), ("_availableCamPoints", new List<Transform> { arm }));
        var bottle = Make("Bottle");
        var pourable = Make("Pourable", z: 4);
        var iodine = Add<Iodine>("Iodine", ("_purrableBottle", pourable), ("_bottle", bottle), ("_availableCamPoints", new List<Transform> { arm }));
        Host.Frame();
        // Presses, waits two frames, moves, waits one frame, then releases and waits one frame.
        // The release x ends up as the aim's x, and y stays 0.
        void Drag(float from, float to)
        {
            Host.MouseDown(new Vector2(from, 0));
            Host.Frame();
            Host.Frame();
            Host.MouseMove(new Vector2(to, 0));
            Host.Frame();
            Host.MouseUp(new Vector2(to, 0));
            Host.Frame();
        }

        inventory.SelectItem(bandage);
        // The camera is still at start, which is not in _availableCamPoints, so the drag shows
        // nothing. After the camera moves to arm, the same drag aims.
        Drag(0.1f, 0.2f);
        Assert.False(aim.activeSelf || confirm.activeSelf);
        cameras.GoToPoint(arm);
        Host.Frame();
        Drag(0.1f, 0.2f);
        Assert.True(aim.activeSelf && confirm.activeSelf);
        // The aim sits on the hit body at x 0.2 and z 5, is lifted by AdditionalPosition to y 0.5,
        // and is scaled to BandageSize 2 on each axis. The confirm UI sits at the mouse point
        // (0.2,0,0).
        Assert.Equal((body.transform, new Vector3(0.2f, 0.5f, 5), new Vector3(2, 2, 2)), (aim.transform.parent, aim.transform.position, aim.transform.localScale));
        Assert.Equal(new Vector3(0.2f, 0, 0), confirm.transform.position);
        bandage.OnMissTouch();
        Assert.False(aim.activeSelf || confirm.activeSelf);
        Drag(0.1f, 0.2f);
        // Confirming clones the placed prefab as the body's only child, with the aim's scale and
        // position, and then hides the aim and the confirm UI.
        bandage.ConfirmPlacement();
        var copy = body.transform.Cast<Transform>().Single();
        Assert.Equal(("Placed(Clone)", new Vector3(2, 2, 2), new Vector3(0.2f, 0.5f, 5), true), (copy.name, copy.localScale, copy.position, copy.gameObject.activeSelf));
        Assert.False(aim.activeSelf || confirm.activeSelf);
        var leg = Make("Leg", x: 3, z: 5);
        leg.layer = 8;
        leg.AddComponent<Collider>().radius = 1;
        With(leg.AddComponent<BandageHelp>(), ("BandageSize", 3f));
        // Aiming at the leg takes that body's size of 3, and dragging back to the arm returns the
        // scale to 2, so the scale follows whichever body is hit.
        Drag(0.1f, 3);
        Assert.Equal(new Vector3(3, 3, 3), aim.transform.localScale);
        Drag(3, 0.2f);
        Assert.Equal(new Vector3(2, 2, 2), aim.transform.localScale);
        bandage.RejectPlacement();

        inventory.SelectItem(iodine);
        // Iodine shows the bottle and moves the pourable part to the mouse x and y while it keeps
        // its z of 4.
        Host.MouseDown(new Vector2(1, 2));
        Host.Frame();
        Host.Frame();
        Assert.True(bottle.activeSelf && pourable.activeSelf);
        Assert.Equal(new Vector3(1, 2, 4), pourable.transform.position);
        Host.MouseUp(new Vector2(1, 2));
        Host.Frame();
        Assert.False(bottle.activeSelf || pourable.activeSelf);

        var notices = Notices(out var spawner);
        // The first task is an empty one. The alternative ending posts a Complete notice, and that
        // is the only text left under the spawner after the treatment steps.
        var tasks = Add<TaskManager>("Tasks", ("_notificationsManager", notices), ("_tasks", new List<TaskData> { new TaskData { IfEmpty = true } }),
            ("_alternativeEnding", new List<TaskData> { new TaskData { Description = "Treated", TypeOfNotif = TypeOfNotification.Complete } }));
        var log = new List<string>();
        var particles = new[] { Make("Spray"), Make("Wash") };
        var zone = Add<PainZone>("Wound", ("_taskManager", tasks), ("_particle1", particles[0].AddComponent<ParticleSystem>()),
            ("_particle2", particles[1].AddComponent<ParticleSystem>()), ("_onParticle1Hit", Counter(() => log.Add("1"))),
            ("_onParticle2Hit", Counter(() => log.Add("2"))), ("_onItemStay", Counter(() => log.Add("bandage"))));
        // PainZone ends up with a Rigidbody on its own object, although the test never adds one.
        Assert.NotNull(zone.GetComponent<Rigidbody>());
        Host.Frame();
        var pad = Make("Pad", tag: "Bandage").AddComponent<Collider>();
        // Steps count only in order: particle 1, then particle 2, then the Bandage tag. The early
        // pad and the early particle 2 are ignored, the untagged finger adds nothing, and each
        // later pad stay logs again.
        zone.SendMessage("OnTriggerStay", pad);
        zone.SendMessage("OnParticleCollision", particles[1]);
        zone.SendMessage("OnParticleCollision", particles[0]);
        zone.SendMessage("OnTriggerStay", Make("Finger").AddComponent<Collider>());
        zone.SendMessage("OnParticleCollision", particles[1]);
        zone.SendMessage("OnTriggerStay", pad);
        zone.SendMessage("OnTriggerStay", pad);
        Assert.Equal(new[] { "1", "2", "bandage", "bandage" }, log);
        Assert.Equal(new[] { "Treated" }, Texts(spawner));
    }

    [Fact]
    public void Job25_TasksRunInOrderWithNotifications()
    {
        var inventory = Bag(out _);
        var notices = Notices(out var spawner);
        Item bandage = Add<Item>("Bandage"), iodine = Add<Item>("Iodine");
        var started = new List<string>();
        // Every task lasts 0.5 and records its own text in started when it begins.
        TaskData Task(string text, bool auto = false, bool empty = false) =>
            new TaskData { Description = text, AutoStartNext = auto, IfEmpty = empty, Duration = 0.5f, OnTaskStart = Counter(() => started.Add(text)) };
        var first = Task("Take the bandage");
        first.RequiredItem = bandage;
        first.ErrorMessage = "Not that one";
        var disinfect = Task("Disinfect", auto: true);
        disinfect.RequiredItem = iodine;
        var tasks = Add<TaskManager>("Tasks", ("_notificationsManager", notices),
            ("_tasks", new List<TaskData> { first, Task("Wait", empty: true), Task("Press", auto: true), Task("Hold", auto: true), disinfect, Task("Fine", auto: true) }),
            ("_alternativeEnding", new List<TaskData> { Task("Well done") }));
        Host.Frame();
        Assert.Equal(new[] { "Take the bandage" }, Texts(spawner));

        inventory.SelectItem(iodine);
        // A wrong item clears the selection and posts the task's ErrorMessage as a second notice.
        // The right item moves straight on to Wait.
        tasks.CheckChousenItem();
        Assert.Null(inventory.SelectedItem);
        Assert.Equal(new[] { "Take the bandage", "Not that one" }, Texts(spawner));
        inventory.SelectItem(bandage);
        tasks.CheckChousenItem();
        Assert.Equal(new[] { "Take the bandage", "Wait" }, started);

        // SetTask(3) starts nothing, since the count stays at 2. After SetTask(2), 62 frames let
        // Press and Hold run out their 0.5 each and start Disinfect, which then waits for iodine.
        tasks.SetTask(3);
        Assert.Equal(2, started.Count);
        tasks.SetTask(2);
        Assert.False(tasks.ifQuestLineisOver());
        Host.Frames(62);
        Assert.Equal(new[] { "Take the bandage", "Wait", "Press", "Hold", "Disinfect" }, started);
        inventory.SelectItem(iodine);
        // Once iodine is given, Fine starts within 31 frames and the quest line reports itself
        // over.
        tasks.CheckChousenItem();
        Host.Frames(31);
        Assert.Equal("Fine", started.Last());
        Assert.True(tasks.ifQuestLineisOver());

        // After 300 frames every notice has gone. The "Well done" notice from AlternativeWin lasts
        // through another 300 frames, until CompleteStaticQuest(0, 0.5f) removes it within 31.
        Host.Frames(300);
        Assert.Empty(Texts(spawner));
        tasks.AlternativeWin();
        Host.Frames(300);
        Assert.Equal(new[] { "Well done" }, Texts(spawner));
        notices.CompleteStaticQuest(0, 0.5f);
        Host.Frames(31);
        Assert.Empty(Texts(spawner));
    }

    [Fact]
    public void Job26_TheBodyTurnsWithinItsLimitsAndTheQuestionsAnswer()
    {
        MainCamera();
        var body = Make("Patient", z: 5);
        body.AddComponent<Rigidbody>().useGravity = false;
        body.AddComponent<Collider>().radius = 1;
        int touched = 0, missed = 0, typed = 0, won = 0;
        // These counters record how many presses hit the body and how many missed it.
        With(body.AddComponent<TouchDraggable>(), ("OnTouch", Counter(() => touched++)), ("OnMissTouch", Counter(() => missed++)));
        var text = Make("Question").AddComponent<TextMeshProUGUI>();
        var toggles = new List<Toggle> { Make("Cough").AddComponent<Toggle>(), Make("Fever").AddComponent<Toggle>() };
        var questions = Add<Interagation>("Questions", ("_text", text), ("_correctToggles", toggles),
            ("_onTextComplete", Counter(() => typed++)), ("_onAllTogglesCorrect", Counter(() => won++)));
        Host.Frame();

        // Dragging 50 to the right turns the yaw by -10, to 350. The huge drag to (1000,-1000)
        // stops at a pitch of 30 and a yaw of 315, the turn limits.
        Host.MouseDown(Vector2.zero);
        Host.Frame();
        Host.MouseMove(new Vector2(50, 0));
        Host.Frame();
        Assert.Equal(350f, body.transform.eulerAngles.y, 3);
        Host.MouseMove(new Vector2(1000, -1000));
        Host.Frame();
        Assert.Equal(30f, body.transform.eulerAngles.x, 3);
        Assert.Equal(315f, body.transform.eulerAngles.y, 3);
        Host.MouseUp(new Vector2(1000, -1000));
        Host.Frame();
        // Counting both presses, the body reports one touch and one miss.
        Host.MouseDown(new Vector2(5, 5));
        Host.Frame();
        Assert.Equal((1, 1), (touched, missed));

        // The text types one letter per step: "H" at once and "Hi" after 4 frames. _onTextComplete
        // fires only a few frames after that.
        questions.ShowText("Hi");
        Assert.Equal("H", text.text);
        Host.Frames(4);
        Assert.Equal(("Hi", 0), (text.text, typed));
        Host.Frames(3);
        Assert.Equal(1, typed);
        // The win callback waits until every correct toggle is on, so one of the two is not
        // enough.
        toggles[0].isOn = true;
        Assert.Equal(0, won);
        toggles[1].isOn = true;
        Assert.Equal(1, won);
    }
}
