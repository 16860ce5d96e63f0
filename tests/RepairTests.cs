/*
 * Checks the car-repair mini-games one by one: slider-timing games, held nuts, lamp circles, the
 * pump, the balance, engine cleaning, wire cutting and scraping, and carrying a box. Each test
 * builds only the objects its manager reads, passes them in as field and value pairs, and counts
 * the end event through a Counter callback. Progress is read as the number of stage images that
 * have turned green.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RepairTests : Scene
{
    /// <summary>
    /// A stage counts as done only once its image is exactly Color.green.
    /// </summary>
    private static int Green(Image[] images) => images.Count(i => i.color == Color.green);

    [Fact]
    public void Job8_JackHitsInTheMiddleSwapSpritesAndTheThirdEndsTheGame()
    {
        var stages = Images(3);
        Sprite[] machine = Sprites(3), jack = Sprites(3);
        SpriteRenderer machineRenderer = Make("Car").AddComponent<SpriteRenderer>(), jackRenderer = Make("Jack").AddComponent<SpriteRenderer>();
        int ended = 0;
        var slider = Make("Slider").AddComponent<Slider>();
        Add<SliderGameController>("Game", ("_slider", slider), ("_targetImage", Images(1)[0]), ("_machine", machineRenderer), ("_jack", jackRenderer),
            ("_stagesMachine", machine), ("_stagesJack", jack), ("_stages", stages), ("_jackCursor", Make("Cursor")), ("OnEndMiniGameJack", Counter(() => ended++)));

        // A click at 0.2 misses. Hits come at 0.5, 1.5 and 2.5, and each one greens a stage and
        // shows the matching machine and jack sprites. The third hit ends the game on sprite index
        // 2.
        ClickAt(0.2f);
        Assert.Equal(0, Green(stages));
        ClickAt(0.5f);
        Assert.Equal((1, machine[0], jack[0]), (Green(stages), machineRenderer.sprite, jackRenderer.sprite));
        ClickAt(1.5f);
        Assert.Equal(0, ended);
        ClickAt(2.5f);
        Assert.Equal((3, 1, machine[2]), (Green(stages), ended, machineRenderer.sprite));
    }

    [Fact]
    public void Job9_SixHitsOnTheKnifeTargetEndTheGame()
    {
        var stages = Images(6);
        var slider = Make("Slider").AddComponent<Slider>();
        var indicator = Make("Target").AddComponent<Image>();
        int ended = 0;
        Add<SliderGame>("Game", ("slider", slider), ("targetIndicator", indicator), ("_stages", stages), ("_knifeCursor", Make("Cursor")),
            ("OnEndMiniGameKnife", Counter(() => ended++)));
        Host.Frame();
        // Maps the indicator's y onto the slider's range: a y of -50 gives 0, 0 gives 0.5, and 50
        // gives 1.
        float Target() => (indicator.rectTransform.position.y + 50) / 100;

        while (Mathf.Abs(slider.value - Target()) < 0.2f) Host.Frame();
        Click();
        Assert.Equal(0, Green(stages));
        float last = slider.value;
        for (int frame = 0; frame < 3000 && ended == 0; frame++)
        {
            // Clicks only when the slider has moved since the last frame and is within 0.02 of the
            // target. A second click at the same spot must not add another stage. The loop stops
            // at 3000 frames or at the end event.
            if (slider.value != last && Mathf.Abs(slider.value - Target()) < 0.02f)
            {
                int before = Green(stages);
                Click();
                Assert.Equal(before + 1, Green(stages));
                Click();
                Assert.Equal(before + 1, Green(stages));
            }
            last = slider.value;
            Host.Frame();
        }
        Assert.Equal((6, 1), (Green(stages), ended));
    }

    [Fact]
    public void Job10_EnergyHitsAtThreeMarksEndTheGame()
    {
        var stages = Images(3);
        var targets = new[] { Make("Target0"), Make("Target1"), Make("Target2") };
        targets[1].SetActive(false);
        targets[2].SetActive(false);
        int ended = 0;
        Add<EnergyManager>("Game", ("_slider", Make("Slider").AddComponent<Slider>()), ("_stages", stages), ("_targets", targets),
            ("OnEndMiniGameEnergy", Counter(() => ended++)));

        // Only the first mark starts out shown. A click at 0.1 misses, the hit at 0.3 hides mark 0
        // and shows mark 1, and hits at 0.5 and 0.7 finish the three.
        ClickAt(0.1f);
        Assert.Equal(0, Green(stages));
        ClickAt(0.3f);
        Assert.Equal((1, false, true), (Green(stages), targets[0].activeSelf, targets[1].activeSelf));
        ClickAt(0.5f);
        Assert.Equal(0, ended);
        ClickAt(0.7f);
        Assert.Equal((3, 1), (Green(stages), ended));
    }

    [Fact]
    public void Job11_HeldNutsComeOffAndTheLastSwapsTheWheel()
    {
        var stages = Images(2);
        var nuts = new List<NutController>();
        for (int i = 0; i < 2; i++)
        {
            var nut = Make("Nut" + i);
            nut.AddComponent<CircleCollider2D>();
            var image = Make("NutImage" + i);
            image.AddComponent<SpriteRenderer>();
            nuts.Add(With(nut.AddComponent<NutController>(), ("nutImage", image), ("progressBar", Make("Bar" + i).AddComponent<Image>()), ("holdDuration", 1f)));
        }
        GameObject tire = Make("Tire"), newTire = Make("NewTire"), arrowTwo = Make("ArrowTwo"), arrowFour = Make("ArrowFour");
        arrowTwo.SetActive(false);
        arrowFour.SetActive(false);
        int ended = 0;
        Add<MiniGameNutManager>("Wheel", ("controllerList", nuts), ("stageList", stages.ToList()), ("_tire", tire), ("_tireNew", newTire),
            ("_arrowTwo", arrowTwo), ("_arrowThour", arrowFour), ("_nutCursor", Make("Cursor")), ("OnEndMiniGameWrench", Counter(() => ended++)));
        Host.Frame();

        // With holdDuration 1, holding for 30 frames fills the bar past 0.4. Releasing before it
        // is full drains the bar back to 0 within 40 frames and gives no stage.
        nuts[0].SendMessage("OnMouseDown");
        Host.Frames(30);
        Assert.True(nuts[0].progressBar.fillAmount > 0.4f);
        nuts[0].SendMessage("OnMouseUp");
        Host.Frames(40);
        Assert.Equal((0, 0f), (Green(stages), nuts[0].progressBar.fillAmount));

        // A full hold of 62 frames removes the nut: its flag is set, its collider is off, its
        // image turns black, and one stage goes green.
        nuts[0].SendMessage("OnMouseDown");
        Host.Frames(62);
        Assert.True(nuts[0].isDisappeared);
        Assert.False(nuts[0].GetComponent<CircleCollider2D>().enabled);
        Assert.Equal(Color.black, nuts[0].nutImage.GetComponent<SpriteRenderer>().color);
        Assert.Equal(1, Green(stages));
        nuts[0].SendMessage("OnMouseUp");

        // Removing the last nut ends the game once and resets the greens to 0. It also shrinks the
        // old tire to 0.7 and the new one to 0.8, and shows the four-nut arrow instead of the
        // two-nut one.
        nuts[1].SendMessage("OnMouseDown");
        Host.Frames(62);
        Assert.Equal((1, 0), (ended, Green(stages)));
        Assert.Equal((new Vector3(0.7f, 0.7f, 0.7f), new Vector3(0.8f, 0.8f, 0.8f)), (tire.transform.localScale, newTire.transform.localScale));
        Assert.True(arrowFour.activeSelf);
        Assert.False(arrowTwo.activeSelf);
    }

    [Fact]
    public void Job11_AWheelWithOnlyTheTwoNutArrowStillEnds()
    {
        int ended = 0;
        GameObject arrowTwo = Make("ArrowTwo"), nut = Make("Nut");
        arrowTwo.SetActive(false);
        nut.AddComponent<CircleCollider2D>();
        var wheel = Add<MiniGameNutManager>("Wheel", ("controllerList", new List<NutController> { With(nut.AddComponent<NutController>(), ("progressBar", Images(1)[0])) }),
            ("stageList", Images(1).ToList()), ("_tire", Make("Tire")), ("_tireNew", Make("NewTire")), ("_arrowTwo", arrowTwo),
            ("OnEndMiniGameWrench", Counter(() => ended++)));
        Host.Frame();
        // Only _arrowTwo is set and the lone nut has no image, yet calling CheckNut directly still
        // ends the game once.
        wheel.CheckNut();
        Assert.Equal(1, ended);
    }

    [Fact]
    public void Job12_TouchedCirclesLightTheLamps()
    {
        var lamps = Images(3);
        var circles = new List<GameObject> { Make("Circle0"), Make("Circle1"), Make("Circle2") };
        circles.ForEach(c => c.SetActive(false));
        int ended = 0;
        var oil = Add<OilManager>("Oil", ("lampList", lamps.ToList()), ("circleList", circles), ("_onEndOil", Counter(() => ended++)));
        // Each round waits 61 frames for exactly one circle to show, and touching it hides it and
        // lights one more lamp. After the third lamp the game ends once, and no circle reappears
        // over the next 120 frames.
        for (int lamp = 1; lamp <= 3; lamp++)
        {
            Host.Frames(61);
            Assert.Single(circles, c => c.activeSelf);
            oil.TouchCircle();
            Assert.DoesNotContain(circles, c => c.activeSelf);
            Assert.Equal(lamp, Green(lamps));
        }
        Assert.Equal(1, ended);
        Host.Frames(120);
        Assert.DoesNotContain(circles, c => c.activeSelf);
    }

    [Fact]
    public void Job13_PumpingTurnsTheArrowDownAndEnds()
    {
        var arrow = Make("Arrow");
        var sprites = Sprites(2);
        var body = Make("Pump").AddComponent<SpriteRenderer>();
        int ended = 0;
        var pump = With(Make("Game").AddComponent<PumpManager>(), ("arrow", arrow.transform), ("sprites", sprites), ("_spriteRenderer", body),
            ("_pumpCursor", Make("Cursor")), ("OnEndMiniGamePump", Counter(() => ended++)));
        // Left alone, the arrow reads 58 degrees after 60 frames. A pedal click brings it to about
        // 47 after another 60.
        Host.Frames(60);
        Assert.Equal(58f, arrow.transform.eulerAngles.z, 2);

        pump.OnPedalClick();
        Host.Frames(60);
        Assert.Equal(47f, arrow.transform.eulerAngles.z, 0);
        // The pump sprite stays null until 600 frames after the click and then shows sprites[0].
        // The end event follows 60 frames later.
        Assert.Null(body.sprite);
        Host.Frames(540);
        Assert.Equal(sprites[0], body.sprite);
        Assert.Equal(0, ended);
        Host.Frames(60);
        Assert.Equal(1, ended);
    }

    [Fact]
    public void Job14_BalanceDrainsAndEndsAtFive()
    {
        var current = Make("Current").AddComponent<TextMeshProUGUI>();
        var normal = Make("Normal").AddComponent<TextMeshProUGUI>();
        int ended = 0;
        var balance = Add<BalanceManager>("Balance", ("_textCurrentValue", current), ("_textNormalValue", normal), ("_plusValue", 1),
            ("_endBalance", Counter(() => ended++)));
        // The normal value shows 5. MathBalance(8) does not end the game within 60 frames, but it
        // does within 120.
        Host.Frames(60);
        Assert.Equal("5", normal.text);
        Assert.Equal(0, ended);
        balance.MathBalance(8f);
        Host.Frames(60);
        Assert.Equal(0, ended);
        Host.Frames(60);
        Assert.True(ended > 0);
    }

    [Fact]
    public void Job15_CleaningFillsTheSliderAndEnds()
    {
        var slider = Make("Slider").AddComponent<Slider>();
        int ended = 0;
        var cleaner = Add<ClearEngineManager>("Engine", ("_sliderFill", slider), ("_onEndClearEngine", Counter(() => ended++)));
        // Touching for 29 frames is not enough. Two more frames and one more touch fill the slider
        // to 1 and end the game once.
        for (int i = 0; i < 29; i++) { Host.Frame(); cleaner.TouchClear(); }
        Assert.Equal(0, ended);
        Host.Frames(2);
        cleaner.TouchClear();
        Assert.Equal((1, 1f), (ended, slider.value));
    }

    [Fact]
    public void Job16_EachWireAndScrapeCountsOnce()
    {
        int cut = 0, scraped = 0;
        var cutSprite = new Sprite();
        var wires = Enumerable.Range(0, 2).Select(i => Make("Wire" + i)).ToList();
        wires.ForEach(w => { w.AddComponent<SpriteRenderer>(); w.AddComponent<PolygonCollider2D>(); });
        var wireList = wires.Select(w => With(w.AddComponent<Wire>(), ("_sprite", cutSprite))).ToList();
        Add<WireCutterManager>("Cutter", ("_wire", wireList), ("_wireCursor", Make("Cursor")), ("_onCutterEnd", Counter(() => cut++)));
        var parts = Enumerable.Range(0, 2).Select(i => Make("Part" + i)).ToList();
        parts.ForEach(p => p.AddComponent<SpriteRenderer>().color = Color.gray);
        Add<ScrepManager>("Scraper", ("_wire", parts.Select(p => p.AddComponent<Screp>()).ToList()), ("_screpCursor", Make("Cursor")),
            ("_onScrepEnd", Counter(() => scraped++)));
        Host.Frame();

        // Each object is clicked twice. The first click swaps the wire's sprite and disables its
        // collider, or whitens the part, and the repeat must not count. Only the second object of
        // each kind finishes its manager.
        wires[0].SendMessage("OnMouseDown");
        wires[0].SendMessage("OnMouseDown");
        parts[0].SendMessage("OnMouseDown");
        parts[0].SendMessage("OnMouseDown");
        Assert.Equal((0, 0), (cut, scraped));
        Assert.Equal(cutSprite, wires[0].GetComponent<SpriteRenderer>().sprite);
        Assert.False(wires[0].GetComponent<PolygonCollider2D>().enabled);
        Assert.Equal(Color.white, parts[0].GetComponent<SpriteRenderer>().color);
        wires[1].SendMessage("OnMouseDown");
        parts[1].SendMessage("OnMouseDown");
        Assert.Equal((1, 1), (cut, scraped));
    }

    [Fact]
    public void Job17_ThePlayerPicksTheBoxUpAndItIsPlaced()
    {
        var box = Make("Box", y: 1);
        box.AddComponent<Rigidbody>().useGravity = false;
        box.AddComponent<Collider>();
        int picked = 0, placed = 0;
        With(box.AddComponent<BoxConnect>(), ("OnPickUp", Counter(() => picked++)));
        var player = Make("Player", tag: "Player", x: 3);
        var playerBody = player.AddComponent<Rigidbody>();
        playerBody.useGravity = false;
        var place = Add<BoxPlace>("Place", ("OnPlaceBox", Counter(() => placed++)));
        Host.Frame();

        // From x 3 the collision leaves the box's FixedJoint unconnected. From (1,0,1) the joint
        // connects to the player's body, and the box snaps to the player's x and z while keeping
        // its y of 1.
        box.SendMessage("OnCollisionEnter", new Collision(player));
        Assert.Null(box.GetComponent<FixedJoint>().connectedBody);
        player.transform.position = new Vector3(1, 0, 1);
        box.SendMessage("OnCollisionEnter", new Collision(player));
        Assert.Equal(1, picked);
        Assert.Equal(playerBody, box.GetComponent<FixedJoint>().connectedBody);
        Assert.Equal(new Vector3(1, 1, 1), box.transform.position);

        // The place ignores the player and reacts only to the box. After a frame it fires
        // OnPlaceBox once, and the box's joint is gone.
        place.SendMessage("OnCollisionEnter", new Collision(player));
        Assert.Equal(0, placed);
        place.SendMessage("OnCollisionEnter", new Collision(box));
        Host.Frame();
        Assert.Equal(1, placed);
        Assert.Null(box.GetComponent<FixedJoint>());
    }
}
