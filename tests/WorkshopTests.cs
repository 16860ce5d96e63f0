/*
 * xUnit tests that drive four Unity mini-games through helpers inherited from Scene: a substance
 * quiz, elevator settings with two gauges, drawing a line through lanterns, and laying pipes on a
 * grid. Each test builds GameObjects, assigns serialized fields by name with tuples, and hooks
 * events to counters through Counter. It advances one Host frame before interacting, then calls
 * the components' public methods or simulated input. The counters and UI state it asserts on are
 * the only outputs checked.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using JALLAREX.Elevator;
using JALLAREX.EnergyManegment;
using JALLAREX.Laborotory;
using JALLAREX.Pipes;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class WorkshopTests : Scene
{
    [Fact]
    public void Job27_FiveSubstancesWithoutRepeatsAreScoredAndTheGameEnds()
    {
        // The seven substances cycle through these four types, so every type appears at least
        // once.
        var types = new[] { LabManager.SubstanceType.Oxide, LabManager.SubstanceType.Base, LabManager.SubstanceType.Acid, LabManager.SubstanceType.Salt };
        var substances = Enumerable.Range(0, 7).Select(i => new LabManager.Substance { formula = "F" + i, descrition = "D" + i, type = types[i % 4] }).ToList();
        var formula = Make("Formula").AddComponent<TextMeshProUGUI>();
        var description = Make("Description").AddComponent<TextMeshProUGUI>();
        var animator = Make("Board").AddComponent<Animator>();
        int won = 0;
        var lab = Add<LabManager>("Lab", ("substanceImage", Make("Picture").AddComponent<Image>()), ("formulaText", formula), ("descriptionText", description),
            ("_anmtr", animator), ("OnWin", Counter(() => won++)), ("substances", substances));
        Host.Frame();

        var shown = new List<string>();
        for (int round = 0; round < 5; round++)
        {
            shown.Add(formula.text);
            var substance = substances.Single(s => s.formula == formula.text);
            Assert.Equal(substance.descrition, description.text);
            Assert.Equal(1, animator.GetInteger("Stage"));
            // The fifth answer adds one to the correct index modulo 4 so it is wrong, leaving four
            // correct answers out of five.
            lab.CheckAnswer(round == 4 ? ((int)substance.type + 1) % 4 : (int)substance.type);
        }
        // Five different formulas across the five rounds means no substance was shown twice.
        Assert.Equal(5, shown.Distinct().Count());
        // A call after the fifth round ends the game and fires OnWin once.
        lab.CheckAnswer(0);
        Assert.Equal(("Игра окончена!", 1), (formula.text, won));
        var log = File.ReadAllText(Path.Combine(Application.persistentDataPath, "Player.log"));
        // Splitting on the score line and skipping the first piece leaves one element only if the
        // line occurs exactly once. Two occurrences would leave two elements.
        Assert.Single(log.Split("Правильных ответов: 4/5").Skip(1));
    }

    [Fact]
    public void Job28_SettingsLockThenTheGaugesAreCaught()
    {
        int locked = 0, started = 0, won = 0;
        var backs = new List<Image>();
        // Each setting gets its own Slider and background Image, and every lock raises the shared
        // locked counter.
        ElevSettiings Setting(string name, float correct)
        {
            var go = Make(name);
            go.AddComponent<Slider>();
            backs.Add(Make(name + "Back").AddComponent<Image>());
            return With(go.AddComponent<ElevSettiings>(), ("_correctValue", correct), ("_background", backs[^1]),
                ("_normalColor", Color.white), ("_correctColor", Color.green), ("_onComplete", Counter(() => locked++)));
        }
        ElevSettiings speed = Setting("Speed", 0.7f), weight = Setting("Weight", 0.3f);
        Slider left = Make("Left").AddComponent<Slider>(), right = Make("Right").AddComponent<Slider>();
        Image handle = Make("Handle").AddComponent<Image>(), handle2 = Make("Handle2").AddComponent<Image>();
        var elevator = Add<CatchAnElevator>("Elevator", ("_sliderLeft", left), ("_sliderRight", right), ("_handle", handle), ("_handle2", handle2),
            ("_rightValue", 0.5f), ("_mistakeValue", 0.05f), ("_settiings", new[] { speed, weight }), ("_speedLimitations", new Vector2(0.5f, 0.5f)),
            ("_onWin", Counter(() => won++)), ("_onWinFirstGame", Counter(() => started++)));
        Host.Frame();

        var speedSlider = speed.GetComponent<Slider>();
        speedSlider.value = 0.45f;
        speed.ChangeSliderValue();
        // At 0.45 against a target of 0.7, the background must be halfway between the normal white
        // and the correct green.
        Assert.Equal(new Color(0.5f, 1, 0.5f), backs[0].color);
        speedSlider.value = 0.72f;
        speed.ChangeSliderValue();
        // A value close to the target locks the setting and disables its slider.
        Assert.True(speed.IfSet && !speedSlider.interactable);
        elevator.CheckIfGameCanBeStarted();
        Host.Frames(5);
        // With only one of the two settings locked, the game must not start and the left gauge
        // stays at zero.
        Assert.Equal((1, 0, 0f), (locked, started, left.value));

        weight.GetComponent<Slider>().value = 0.3f;
        weight.ChangeSliderValue();
        elevator.CheckIfGameCanBeStarted();
        Host.Frames(6);
        Assert.Equal((2, 1), (locked, started));
        // Once both settings are locked and a few frames have run, the gauges start at these
        // asserted positions.
        Assert.InRange(left.value, 0.04f, 0.06f);
        Assert.InRange(right.value, 0.44f, 0.46f);
        // Checking while the gauges are still apart must not count as a win.
        elevator.Check();
        Assert.Equal(0, won);
        while (Mathf.Abs(left.value - right.value) > 0.04f) Host.Frame();
        elevator.Check();
        Assert.Equal(1, won);
        // A winning check moves the left gauge onto the right one and turns both handles green.
        Assert.Equal((right.value, Color.green, Color.green), (left.value, handle.color, handle2.color));
    }

    [Fact]
    public void Job32_ALineThroughEveryLanternWithoutCrossingWins()
    {
        MainCamera();
        int on = 0, off = 0, won = 0, loads = 0;
        SceneManager.sceneLoaded += (scene, mode) => loads++;
        GameObject Lantern(float x, float y)
        {
            var go = Make("Lantern", x: x, y: y);
            // Layer 8 matches the connection mask 1 << 8 passed to the drawer.
            go.layer = 8;
            go.AddComponent<CircleCollider2D>().radius = 0.3f;
            With(go.AddComponent<Lanterns>(), ("_onTurnOn", Counter(() => on++)), ("_onTurnOff", Counter(() => off++)));
            return go;
        }
        var line = Make("Line").AddComponent<LineRenderer>();
        var timer = Make("Timer").AddComponent<TextMeshProUGUI>();
        var drawer = Add<DraggableImage>("Station", ("_lineRenderer", line), ("_connectionLayer", (LayerMask)(1 << 8)),
            ("_lanterns", new List<GameObject> { Lantern(2, 0), Lantern(2, 2), Lantern(1, -1) }), ("_timerText", timer), ("_timerTime", 3f), ("OnWin", Counter(() => won++)));
        Host.Frame();
        // Every stroke starts and ends at the origin, with each drag going through the given x, y
        // pairs.
        void Draw(params float[] points)
        {
            drawer.OnBeginDrag(Pointer(0, 0));
            for (int i = 0; i < points.Length; i += 2) drawer.OnDrag(Pointer(points[i], points[i + 1]));
            drawer.OnEndDrag(Pointer(0, 0));
        }

        Draw(2, 0, 1, 1);
        // Touching one lantern and then leaving it lights it once and turns it off again, and the
        // line collapses back to one point.
        Assert.Equal((1, 1, 1, 0), (on, off, line.positionCount, won));
        Draw(2, 0, 2, 2, 1, -1);
        // All three lanterns are hit, but the segment from (2,2) to (1,-1) crosses the first
        // segment near x 1.33. The stroke fails and all three turn off.
        Assert.Equal((4, 4, 1, 0), (on, off, line.positionCount, won));
        Draw(1.1f, -1, 2, 0.2f, 2.1f, 2);
        Assert.Equal((7, 4, 1), (on, off, won));
        Assert.Equal(Color.green, line.startColor);
        var corners = new Vector3[line.positionCount];
        line.GetPositions(corners);
        // The stored corners are the lantern centres in the order they were visited, not the raw
        // drag points.
        Assert.Equal(new[] { Vector3.zero, new Vector3(1, -1, 0), new Vector3(2, 0, 0), new Vector3(2, 2, 0) }, corners);

        Assert.Equal("0:2", timer.text);
        Host.Frames(180);
        Assert.Equal(1, loads);
        // After 180 frames one scene load has happened, and Unity's overloaded equality reports
        // the destroyed drawer as null.
        Assert.True(drawer == null);
    }

    [Fact]
    public void Job33_PipesJoinHotAndColdWaterToTheFinalPipe()
    {
        MainCamera();
        var prefabs = new[] { "_horizontalPipePrefab", "_verticalPipePrefab", "_bottomToRightPrefab", "_bottomToLeftPrefab", "_topToRightPrefab",
            "_topToLeftPrefab", "_hotWaterSourcePrefab", "_coldWaterSourcePrefab", "_finalPipePrefab" }.Select(field =>
        {
            var go = Make(field);
            go.AddComponent<SpriteRenderer>();
            Host.MarkPrefab(go);
            return (field, (object)go);
        }).ToArray();
        int won = 0;
        var pipes = With(Add<PipesManager>("Pipes", ("_mapSize", new Vector2(9, 6)), ("_closedCells", new List<Vector2> { new Vector2(3, 3) }),
            ("OnWin", Counter(() => won++))), prefabs);
        Host.Frame();
        // Three children already exist before any pipe is placed.
        Assert.Equal(3, pipes.transform.childCount);
        void Tap(int x, int y)
        {
            // The press lands slightly off the cell and the release lands on it.
            Host.MouseDown(new Vector2(x + 0.2f, y - 0.2f));
            Host.Frame();
            Host.MouseUp(new Vector2(x, y));
        }

        pipes.SelectHorizontalPipe();
        Tap(3, 3);
        Tap(1, 0);
        Host.Touch(TouchPhase.Began, new Vector2(4, 4)); // a phone tap: the touch and the mouse press made from it
        Tap(4, 4);
        // The closed cell (3,3) and the cell (1,0) added nothing, so only the pipe at (4,4) raised
        // the count to four.
        Assert.Equal(4, pipes.transform.childCount);
        Tap(4, 4);
        // Tapping an occupied cell again removes its pipe.
        Assert.Equal(3, pipes.transform.childCount);

        pipes.SelectVerticalPipe();
        for (int y = 1; y <= 4; y++) { Tap(1, y); Tap(8, y); }
        pipes.SelectBottomToRight();
        Tap(1, 5);
        pipes.SelectBottomToLeft();
        Tap(8, 5);
        pipes.SelectHorizontalPipe();
        foreach (int x in new[] { 2, 3, 4, 5 }) Tap(x, 5);
        Assert.Equal(0, won);
        // Placing the fifteenth pipe completes the path and raises OnWin.
        Tap(7, 5);
        Assert.Equal(1, won);
        Assert.Equal(3 + 15, pipes.transform.childCount);
    }
}
