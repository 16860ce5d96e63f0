using System.Collections.Generic;
using System.Linq;
using JALLAREX.ChooseDron;
using JALLAREX.DroneDefectMiniGame;
using JALLAREX.DroneDefectMiniGame.ProgrammMiniGame;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class DroneTests : Scene
{
    [Fact]
    public void Job18_TheDroneFliesTurnsFlipsAndPassesTheRings()
    {
        // The pointer positions used below are read against these centres: (100, 150) lies 50
        // units above the move stick, (450, 150) lies 50 right of and 50 above the turn stick, and
        // (350, 100) lies 100 left of it.
        FixedJoystick move = Stick(100, 100), turn = Stick(400, 100);
        var drone = Make("Drone", tag: "Player");
        var body = drone.AddComponent<Collider>();
        int flips = 0, turned = 0, passed = 0, rings = 0, placed = 0, guided = 0;
        var controller = With(drone.AddComponent<RealisticDroneController>(), ("OnFirstFlip", Counter(() => flips++)),
            ("_moveJoystick", move), ("_rotateJoystick", turn), ("OnRotationQuestComplete", Counter(() => turned++)));
        With(Make("Rings").AddComponent<RingManager>(), ("OnAllRingsPassed", Counter(() => rings++)));
        var ringObjects = new[] { Make("Ring1"), Make("Ring2") };
        foreach (var ring in ringObjects)
        {
            ring.AddComponent<Animator>();
            With(ring.AddComponent<Ring>(), ("OnComeThrough", Counter(() => passed++)));
        }
        var panel = Add<EndPanel>("Pad", ("OnPlaceDron", Counter(() => placed++)));
        var guide = Add<GuideScript>("Guide", ("OnTouch", Counter(() => guided++)));
        // The test adds no Rigidbody itself, so it is looked up only after the first frame.
        Host.Frame();
        var rb = drone.GetComponent<Rigidbody>();

        // Thirty frames of forward stick are expected to give a forward (z) speed above 2 and a
        // pitch between 5 and 20 degrees.
        move.OnPointerDown(Pointer(100, 150));
        Host.Frames(30);
        Assert.True(rb.linearVelocity.z > 2);
        Assert.InRange(drone.transform.eulerAngles.x, 5, 20);
        move.OnPointerUp(Pointer(100, 150));

        // With left-stick rotation switched off, the same stick should only make the drone climb:
        // vertical speed goes above 1 while the yaw stays at 0.
        controller.EnableLeftJoystickRotation(false);
        turn.OnPointerDown(Pointer(450, 150));
        Host.Frames(30);
        Assert.True(rb.linearVelocity.y > 1);
        Assert.InRange(drone.transform.eulerAngles.y, 0, 0.01f);
        // Once rotation is on, the rotation quest is expected to complete after more than 60 but
        // at most 120 frames of turning, and only once.
        controller.EnableLeftJoystickRotation(true);
        turn.OnDrag(Pointer(450, 150));
        Host.Frames(60);
        Assert.Equal(0, turned);
        Host.Frames(60);
        Assert.Equal(1, turned);
        turn.OnPointerUp(Pointer(450, 150));

        // Starting from a yaw of 0.08 degrees and turning the other way, the quest fires a second
        // time only between 60 and 90 frames in.
        drone.transform.rotation = Quaternion.Euler(0, 0.08f, 0);
        controller.EnableLeftJoystickRotation(true);
        turn.OnPointerDown(Pointer(350, 100));
        Host.Frames(60);
        Assert.Equal(1, turned);
        Host.Frames(30);
        Assert.Equal(2, turned);
        turn.OnPointerUp(Pointer(350, 100));

        // After StartFlip and a single frame of sideways stick, the drone is expected to be upside
        // down (roll 90 to 270) at 10 + 1 + 23 = 34 frames. After 37 more it should be level
        // within half a degree, with one OnFirstFlip raised.
        controller.StartFlip();
        Host.Frames(10);
        move.OnPointerDown(Pointer(150, 100));
        Host.Frame();
        move.OnPointerUp(Pointer(150, 100));
        Host.Frames(23);
        Assert.InRange(drone.transform.eulerAngles.z, 90, 270);
        Host.Frames(37);
        Assert.Equal(1, flips);
        Assert.True(drone.transform.eulerAngles.z < 0.5f || drone.transform.eulerAngles.z > 359.5f);
        // A second flip, with the stick held for 60 frames, must not raise OnFirstFlip again.
        controller.StartFlip();
        move.OnPointerDown(Pointer(150, 100));
        Host.Frames(60);
        Assert.Equal(1, flips);

        // A collider on an untagged object changes no counter. The drone's own collider, on the
        // object tagged Player, passes the ring and touches the guide and the pad.
        var stranger = Make("Bird").AddComponent<Collider>();
        foreach (var go in new[] { ringObjects[0], panel.gameObject, guide.gameObject }) go.SendMessage("OnTriggerEnter", stranger);
        Assert.Equal((0, 0, 0), (passed, placed, guided));
        foreach (var go in new[] { ringObjects[0], panel.gameObject, guide.gameObject }) go.SendMessage("OnTriggerEnter", body);
        Assert.Equal((1, 0, 1, 1), (passed, rings, placed, guided));
        // Passing a ring sets that ring's Animator Start flag. All rings passed is counted only
        // after the second ring.
        Assert.True(ringObjects[0].GetComponent<Animator>().GetBool("Start"));
        ringObjects[1].SendMessage("OnTriggerEnter", body);
        Assert.Equal((2, 1), (passed, rings));
        // 75 frames later the first ring is expected to be destroyed.
        Host.Frames(75);
        Assert.True(ringObjects[0] == null);
    }

    [Fact]
    public void Job29_DefectRoundsColourTheCirclesAndFourWinsEndTheGame()
    {
        // The sceneLoaded handler rebuilds the whole scene on every load and reassigns these
        // locals, so Round always works on the objects of the latest load.
        int loads = 0, ended = 0;
        List<GameObject> drones = null, controllers = null;
        Image[] circles = null;
        DroneDefectManager manager = null;
        GameObject Item(string name, bool defect)
        {
            var go = Make(name, tag: defect ? "Defect" : null);
            go.AddComponent<Image>();
            return go;
        }
        Transform Spawn(string name)
        {
            var go = Make(name);
            go.AddComponent<Animator>();
            return go.transform;
        }
        SceneManager.sceneLoaded += (scene, mode) =>
        {
            loads++;
            drones = new List<GameObject> { Item("Drone", false), Item("BrokenDrone", true) };
            controllers = new List<GameObject> { Item("Remote", false), Item("BrokenRemote", true) };
            circles = Images(5);
            manager = Add<DroneDefectManager>("Manager", ("_drones", drones), ("_controllers", controllers), ("_circles", circles.Select(c => c.gameObject).ToList()),
                ("_dronSpawn", Spawn("DroneSpawn")), ("_controllerSpawn", Spawn("RemoteSpawn")), ("_keepPoint", Make("Keep").transform), ("OnEndGame", Counter(() => ended++)));
        };
        SceneManager.LoadScene("Workshop");
        Host.Frame();
        void Round(bool right)
        {
            var drone = drones.Single(d => d.activeSelf);
            var remote = controllers.Single(c => c.activeSelf);
            manager.SelectDefectItem(drones.Single(d => !d.activeSelf));
            // The shown drone is selected exactly when its Defect tag equals right. With right
            // true only a broken drone is marked; with right false only a working one is marked,
            // which makes the answer wrong.
            if (drone.CompareTag("Defect") != !right) manager.SelectDefectItem(drone);
            if (remote.CompareTag("Defect")) manager.SelectDefectItem(remote);
            // A broken remote has just been selected and is expected red; a working one is never
            // selected and stays white.
            Assert.Equal(remote.CompareTag("Defect") ? Color.red : Color.white, remote.GetComponent<Image>().color);
            // After CheckAnswer the manager has no parent and the drone's spawn point has OUT set.
            // The immediate second CheckAnswer must not colour another circle, as the four-round
            // check below shows. The 61 frames lead into the next round.
            manager.CheckAnswer();
            Assert.True(manager.transform.parent == null && drone.transform.parent.GetComponent<Animator>().GetBool("OUT"));
            manager.CheckAnswer();
            Host.Frames(61);
        }

        foreach (bool right in new[] { true, false, true, false })
            Round(right);
        // Four rounds that are right, wrong, right, wrong colour the first four circles green,
        // red, green, red and leave the fifth white.
        Assert.Equal(new[] { Color.green, Color.red, Color.green, Color.red, Color.white }, circles.Select(c => c.color));
        // A fifth round, making three right answers in all, reloads the scene (loads becomes 2)
        // instead of ending the game.
        Round(true);
        Assert.Equal((2, 0), (loads, ended));

        // On the fresh scene, five rounds with only the third wrong give four right answers. They
        // end the game once without another load.
        for (int i = 0; i < 5; i++) Round(i != 2);
        Assert.Equal((2, 1), (loads, ended));
    }

    [Fact]
    public void Job29_TheTutorialAdvancesItsStagesAndSavesTheEnd()
    {
        var log = new List<string>();
        var text = Make("Text").AddComponent<TextMeshProUGUI>();
        var stages = new[] { "Look", "Mark" }.Select(t => new JALLAREX.DroneDefectMiniGame.Stage
        {
            Text = t,
            OnStartStage = Counter(() => log.Add("start " + t)),
            OnEndStage = Counter(() => log.Add("end " + t))
        }).ToArray();
        // _playerPerfsSaveName is the PlayerPrefs key that EndGame and LeaveQuest write.
        var tutorial = Add<Tutorial>("Tutorial", ("_textDescription", text), ("_stages", stages), ("_playerPerfsSaveName", "Dron"));
        // The first frame shows the first stage's text. Each NextStage ends the current stage and
        // starts the next, and one call past the last stage only ends it.
        Host.Frame();
        Assert.Equal("Look", text.text);
        tutorial.NextStage();
        Assert.Equal("Mark", text.text);
        tutorial.NextStage();
        tutorial.NextStage();
        Assert.Equal(new[] { "start Look", "end Look", "start Mark", "end Mark" }, log);

        // EndGame(2) is expected to store 2 under the tutorial's key and exactly 10800 under Time;
        // LeaveQuest then writes -1 to the same key.
        tutorial.EndGame(2);
        Assert.Equal((2, 10800f), (PlayerPrefs.GetInt("Dron"), PlayerPrefs.GetFloat("Time")));
        tutorial.LeaveQuest();
        Assert.Equal(-1, PlayerPrefs.GetInt("Dron"));
    }

    /// <summary>A block with its collider, connection points (offset and the pieceID each accepts) and drag.</summary>
    private static PuzzlePiece Piece(PuzzleManager manager, string name, int id, float x, float y, params (float x, float y, int valid)[] points)
    {
        // Each connection point is a child object named Point, placed at its offset from the block
        // so that it moves with the block.
        var go = Make(name, x: x, y: y);
        go.AddComponent<CircleCollider2D>();
        var piece = With(go.AddComponent<PuzzlePiece>(), ("pieceID", id), ("connectionPoints", points.Select(p => new PuzzlePiece.ConnectionPoint {
            connectionTransform = Make("Point", go.transform, x: p.x, y: p.y).transform, validPieceID = p.valid }).ToList()));
        With(go.AddComponent<Draggable>(), ("puzzleManager", manager), ("connectionRadius", 0.6f));
        return piece;
    }

    [Fact]
    public void Job30_PiecesSnapToAMatchingPointAndTheAnswersWin()
    {
        MainCamera();
        int won = 0;
        TMP_InputField first = Make("Input1").AddComponent<TMP_InputField>(), second = Make("Input2").AddComponent<TMP_InputField>();
        var manager = Add<PuzzleManager>("Puzzle", ("_input1", first), ("_input2", second), ("_boxYellow", Make("Yellow", x: 1).transform),
            ("_boxRed", Make("Red").transform), ("_boxGreen", Make("Green", y: 1).transform), ("_boxBlue", Make("Blue").transform), ("OnWin", Counter(() => won++)));
        // Block a (id 1) offers a point 0.5 to its right that accepts id 2. Block b (id 2), at x
        // 3, offers one 0.5 to its left that accepts id 1.
        PuzzlePiece a = Piece(manager, "If", 1, 0, 0, (0.5f, 0, 2)), b = Piece(manager, "Loop", 2, 3, 0, (-0.5f, 0, 1));
        manager.puzzlePieces = new List<PuzzlePiece> { a, b };
        b.transform.rotation = Quaternion.Euler(0, 0, 180);
        Host.Frame();
        var drag = a.GetComponent<Draggable>();
        void Drag(float from, float to)
        {
            drag.OnPointerDown(Pointer(from, 0));
            drag.OnDrag(Pointer(to, 0));
            drag.OnPointerUp(Pointer(to, 0));
        }

        // Dropped at x 1, far from b, a stays where it was dropped and the puzzle is not complete.
        Drag(0, 1);
        Assert.Equal(1f, a.transform.position.x);
        Assert.False(manager.IsPuzleComplete);
        // Dropped at x 3.1, a snaps to x 2 and both points become occupied, which completes the
        // puzzle. Dragging a again afterwards leaves it at x 2.
        Drag(1, 3.1f);
        Assert.Equal(2f, a.transform.position.x, 4);
        Assert.True(manager.IsPuzleComplete && a.connectionPoints[0].isOccupied && b.connectionPoints[0].isOccupied);
        Drag(2, 0);
        Assert.Equal(2f, a.transform.position.x, 4);

        // Only the second pair of inputs wins; the first pair leaves the counter at 0.
        first.text = "21";
        second.text = "8";
        manager.CheckVictory();
        Assert.Equal(0, won);
        first.text = "22";
        manager.CheckVictory();
        Assert.Equal(1, won);
    }

    [Fact]
    public void Job30_APointTakesOnlyTheBlockItAccepts()
    {
        MainCamera();
        var manager = Add<PuzzleManager>("Puzzle");
        // Red (id 1), yellow (id 2), green (id 3) and blue (id 4) each offer points that accept
        // only a neighbour's id. They start far enough apart that only a dropped block comes near
        // another.
        PuzzlePiece red = Piece(manager, "Red", 1, -5, 0, (0.5f, 0, 2)), yellow = Piece(manager, "Yellow", 2, 0, 0, (-0.5f, 0, 1), (0, -0.5f, 3)),
            green = Piece(manager, "Green", 3, 5, 0, (0, 0.5f, 2), (0, -0.5f, 4)), blue = Piece(manager, "Blue", 4, 5, -3, (0, 0.5f, 3));
        Host.Frame();
        void Drop(PuzzlePiece piece, float x, float y)
        {
            var drag = piece.GetComponent<Draggable>();
            drag.OnPointerDown(Pointer(piece.transform.position.x, piece.transform.position.y));
            drag.OnDrag(Pointer(x, y));
            drag.OnPointerUp(Pointer(x, y));
        }

        // Red lands near yellow's lower point, which accepts only id 3, so red stays exactly where
        // it was dropped.
        Drop(red, 0, -0.9f);
        Assert.Equal((0f, -0.9f), (red.transform.position.x, red.transform.position.y));
        Drop(red, -5, 0);
        Assert.Equal(-5f, red.transform.position.x);

        // Dropped at y -0.9, blue's upper point (offset 0.5, accepting id 3) sits at (5, -0.4),
        // 0.1 from green's lower point at (5, -0.5). Snapping joins them: -0.5 minus the 0.5
        // offset puts blue at y -1.
        Drop(blue, 5, -0.9f);
        Assert.Equal(-1f, blue.transform.position.y, 4);
        // Dropped at (5, 0.9), yellow's lower point sits at (5, 0.4), 0.1 from green's upper point
        // at (5, 0.5), which accepts id 2. Joining them puts yellow at y 1, and only that pair of
        // points is marked occupied.
        Drop(yellow, 5, 0.9f);
        Assert.Equal((5f, 1f), (yellow.transform.position.x, (float)System.Math.Round(yellow.transform.position.y, 4)));
        Assert.True(yellow.connectionPoints[1].isOccupied && green.connectionPoints[0].isOccupied && !yellow.connectionPoints[0].isOccupied);
    }

    [Fact]
    public void Job31_TheTogglesMustMatchEachStage()
    {
        var image = Make("Stage").AddComponent<Image>();
        var toggles = new List<Toggle> { Make("Camera").AddComponent<Toggle>(), Make("Gps").AddComponent<Toggle>() };
        var sprites = Sprites(2);
        int won = 0;
        // Stage 0 wants only the first toggle on and stage 1 only the second; the first frame
        // shows stage 0's sprite.
        var manager = Add<ChooseDronManager>("Choose", ("_stageImage", image), ("_toggles", toggles), ("_onWin", Counter(() => won++)),
            ("_stages", new List<ChooseDronManager.StageData> {
                new ChooseDronManager.StageData { CorrectCombination = new[] { true, false }, StageSprite = sprites[0] },
                new ChooseDronManager.StageData { CorrectCombination = new[] { false, true }, StageSprite = sprites[1] } }));
        Host.Frame();
        Assert.Equal(sprites[0], image.sprite);

        // A wrong combination keeps the current stage and leaves the toggles as they were set.
        toggles[1].isOn = true;
        manager.CheckStage();
        Assert.Equal(sprites[0], image.sprite);
        Assert.True(toggles[1].isOn);
        // The right combination moves on to stage 1's sprite and is expected to switch the toggles
        // off again.
        toggles[0].isOn = true;
        toggles[1].isOn = false;
        manager.CheckStage();
        Assert.Equal(sprites[1], image.sprite);
        Assert.False(toggles[0].isOn);
        // Only the second toggle on then matches stage 1, which wins once.
        toggles[1].isOn = true;
        manager.CheckStage();
        Assert.Equal(1, won);
    }
}
