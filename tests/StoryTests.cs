/*
 * Story-level checks of town life: citizens walking to a stop or house, NPC spawning and expiry,
 * and one random train. Further tests cover the first cutscene and the trigger objects that react
 * to the player, scene loading from a video intro through to quitting, and the music player
 * cycling through its clips. Each test builds its own objects and drives them with Host.Frame
 * calls or direct method calls, then asserts on object state, animator states and saved
 * PlayerPrefs.
 */
using System.IO;
using System.Linq;
using JALLAREX.InsideBuild;
using Player;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Video;
using Xunit;

public class StoryTests : Scene
{
    [Fact]
    public void Job19_CitizensWalkAndLeaveNpcsSpawnAndOneTrainShows()
    {
        // The stop at x 5 and the house at x -5 define the accepted end states checked below. A
        // citizen either walks on to about x 8 in Walk, waits between x 5 and 7.1 in AroundFace,
        // or stands at about x -5 in AroundBack.
        var stop = Make("Stop", tag: "Stop", x: 5);
        Make("House", tag: "House", x: -5);
        var citizens = Enumerable.Range(0, 6).Select(i =>
        {
            var go = Make("Citizen" + i);
            go.AddComponent<SpriteRenderer>();
            go.AddComponent<Animator>();
            go.AddComponent<CitizenController>();
            return go;
        }).ToArray();
        var npc = Make("Npc");
        npc.AddComponent<SpriteRenderer>();
        // The template NPC is marked as a prefab, so the spawner's copies come from it. The spawn
        // points sit at x -10 and x 10.
        With(npc.AddComponent<NPCBehavior>(), ("lifetime", 300f));
        Host.MarkPrefab(npc);
        Add<NPCSpawner>("Spawner", ("npcPrefabs", new[] { npc }), ("spawnPoints", new[] { Make("Left", x: -10).transform, Make("Right", x: 10).transform }));
        var trains = Enumerable.Range(0, 3).Select(i => Make("Train" + i)).ToArray();
        // Every train starts hidden; after 240 frames exactly one must be active.
        foreach (var train in trains) train.SetActive(false);
        Add<TrainController>("Trains", ("_trainLists", trains.ToList()));
        Host.Frames(240);

        Assert.Single(trains, t => t.activeSelf);
        var npcs = GameObject.FindGameObjectsWithTag("NPC");
        Assert.InRange(npcs.Length, 1, 5);
        // An NPC left of x 0 must be unflipped and one on the right must be flipped, so flipX
        // follows the side it came from.
        Assert.All(npcs, n => Assert.Equal(n.transform.position.x < 0, n.GetComponent<SpriteRenderer>().flipX == false));
        // At least one NPC has moved inward from the spawn points at x ±10.
        Assert.Contains(npcs, n => Mathf.Abs(n.transform.position.x) < 9);
        foreach (var citizen in citizens)
        {
            float x = citizen.transform.position.x;
            var animator = citizen.GetComponent<Animator>();
            bool walked = Mathf.Abs(x - 8) < 0.05f && IsPlaying(animator, "Walk");
            bool atStop = x > 5 && x < 7.1f && IsPlaying(animator, "AroundFace");
            bool atHouse = Mathf.Abs(x + 5) < 0.1f && IsPlaying(animator, "AroundBack");
            Assert.True(walked || atStop || atHouse, citizen.name + " at " + x);
        }
        Assert.Contains(citizens, c => c.transform.position.x > 5 && c.transform.position.x < 7.1f);
        // The bus lands inside the stop range. After one frame no waiting citizen may remain
        // there. The c != null guard skips citizens already destroyed.
        Make("Bus", tag: "Bus", x: 6);
        Host.Frame();
        Assert.DoesNotContain(citizens, c => c != null && c.transform.position.x > 5 && c.transform.position.x < 7.1f);
        Host.Frames(400);
        Assert.All(citizens, c => Assert.True(c == null));
        Host.Frames(2000, 0.1f);
        // The 50 objects captured here are checked again after more frames, so the last assert
        // needs each of them destroyed, not just a lower count.
        npcs = GameObject.FindGameObjectsWithTag("NPC");
        Assert.Equal(50, npcs.Length);
        Host.Frames(3000, 0.1f);
        Assert.All(npcs, c => Assert.True(c == null));

    }

    [Fact]
    public void Job20_TheCutsceneRunsOnceAndTheTownTriggersAnswerThePlayer()
    {
        // The stranger collider has no Player tag. Every trigger below receives it first and the
        // player's collider second.
        var player = Make("Player", tag: "Player");
        var playerCollider = player.AddComponent<CircleCollider2D>();
        var stranger = Make("Cat").AddComponent<CircleCollider2D>();
        var movement = With(player.AddComponent<PlayerMovement>(), ("_joystick", Stick(0, 0)));
        // Each animated prop starts inactive, as the cutscene's own objects do.
        Animator Animated(string name) { var go = Make(name); go.SetActive(false); return go.AddComponent<Animator>(); }
        var scene = Make("CutScene");
        scene.AddComponent<CircleCollider2D>();
        var sceneAnimator = scene.AddComponent<Animator>();
        GameObject bus = Make("Bus"), fade = Make("Fade");
        fade.AddComponent<Animator>();
        fade.SetActive(false);
        var cutScene = With(scene.AddComponent<CutSceneOne>(), ("_spawnHumans", Make("Humans")), ("_spawnMachine", Make("Cars")), ("_animScene", sceneAnimator),
            ("_animEvacuator", Animated("Evacuator")), ("_animMoskvich", Animated("Moskvich")), ("_animVoditel", Animated("Driver")), ("_animEvac", Animated("Evac")),
            ("_player", movement), ("_fade", fade), ("_bus", bus));
        var building = Make("Entrance");
        var enterButton = Make("EnterButton");
        enterButton.SetActive(false);
        With(building.AddComponent<EnterBuilding>(), ("_btnInside", enterButton));
        var gull = Make("Gull");
        var gullAnimator = gull.AddComponent<Animator>();
        gull.AddComponent<GulsSalut>();
        var rasputin = Make("Rasputin");
        var speech = Make("Speech");
        speech.SetActive(false);
        var voice = Make("Voice").AddComponent<AudioSource>();
        // One second of mono audio, 44100 samples at 44100 Hz. The assert checks that the speaker
        // plays this exact clip.
        var clip = AudioClip.Create("Voice", 44100, 1, 44100, false);
        With(rasputin.AddComponent<CharacterRasputin>(), ("_dialoge", speech), ("_audioClip", new[] { clip }), ("_audioSource", voice));
        var valentina = Make("Valentina");
        valentina.SetActive(false);
        var office = Make("Office");
        With(office.AddComponent<MFCEvent>(), ("_valentinaCharacter", valentina));
        var camera = Make("Camera");
        var train = With(Make("Train").AddComponent<InsideTrain>(), ("_playerCharacter", player), ("_playerCamera", camera),
            ("_posCamera", new Vector3(40, 0, -10)), ("_posPlayer", new Vector3(40, -2, 0)));
        Host.Frame();

        foreach (var other in new Collider2D[] { stranger, playerCollider })
            foreach (var go in new[] { scene, building, gull, rasputin }) go.SendMessage("OnTriggerEnter2D", other);
        // Entering the cutscene trigger starts SceneOne and freezes the player. It also hides the
        // bus and disables the trigger's collider, so the cutscene cannot start a second time.
        Assert.True(IsPlaying(sceneAnimator, "SceneOne") && movement.IsScene);
        Assert.False(bus.activeSelf || scene.GetComponent<CircleCollider2D>().enabled);
        Assert.True(enterButton.activeSelf && speech.activeSelf && voice.isPlaying && voice.clip == clip);
        Assert.True(IsPlaying(gullAnimator, "Salut"));
        // Leaving hides the enter button and the speech again, and sends the gull back to Stay.
        foreach (var go in new[] { building, gull, rasputin }) go.SendMessage("OnTriggerExit2D", playerCollider);
        Assert.False(enterButton.activeSelf || speech.activeSelf);
        Assert.True(IsPlaying(gullAnimator, "Stay"));

        cutScene.EndCutScene();
        Assert.False(player.activeSelf);
        // EndCutScene hides the player first. End then shows the fade playing FadeIn.
        cutScene.End();
        Assert.True(fade.activeSelf && IsPlaying(fade.GetComponent<Animator>(), "FadeIn"));
        office.SendMessage("OnMouseDown");
        Assert.True(valentina.activeSelf);
        // The flipped scale must come back as Vector3.one after the move, together with the
        // configured camera and player positions.
        player.transform.localScale = new Vector3(-1, 1, 1);
        train.InsideTrainMethod();
        Assert.Equal((new Vector3(40, 0, -10), new Vector3(40, -2, 0), Vector3.one), (camera.transform.position, player.transform.position, player.transform.localScale));

        // With MiniGameCar already at 1, a new CutSceneOne must deactivate its own object within
        // one frame.
        PlayerPrefs.SetInt("MiniGameCar", 1);
        var later = Make("CutSceneAgain");
        later.AddComponent<CutSceneOne>();
        Host.Frame();
        Assert.False(later.activeSelf);
    }

    [Fact]
    public void Job21_TheVideoPlaysScenesLoadAndExitQuits()
    {
        string loaded = null;
        // Records the name of each loaded scene, so the asserts can tell which scene each call
        // loaded.
        SceneManager.sceneLoaded += (scene, mode) => loaded = scene.name;
        SceneManager.LoadScene("Town");
        var video = Make("Video").AddComponent<VideoPlayer>();
        var transitions = Add<TransitionsController>("Transitions", ("_videoPlayer", video), ("_videoName", "intro.mp4"), ("_nameScene", "Drone"));
        var spec = Make("Spec").AddComponent<SpecController>();
        Host.Frame();
        // The video address is built from streamingAssetsPath and the configured file name.
        Assert.Equal(Path.Combine(Application.streamingAssetsPath, "intro.mp4"), video.url);
        Assert.True(video.isPlaying);

        // Reloading Town destroys the objects made before it, which the spec == null check
        // confirms.
        spec.ReloadScene();
        Assert.Equal("Town", loaded);
        Assert.True(spec == null);

        // A fresh controller is needed because the first one was destroyed by the reload.
        // NextScene must both load Drone and make it the active scene.
        var next = Add<TransitionsController>("Transitions", ("_nameScene", "Drone"));
        next.NextScene();
        Assert.Equal(("Drone", "Drone"), (loaded, SceneManager.GetActiveScene().name));

        var clock = Add<TimeController>("Clock", ("_textTime", Make("Text").AddComponent<TMPro.TextMeshProUGUI>()));
        Host.Frame();
        // After Exit, Host.Frame is expected to return false and the clock to be destroyed. The
        // saved prefs file must contain a "Time" key, so the clock's time is written on the way
        // out.
        Add<TransitionsController>("Transitions").Exit();
        Assert.False(Host.Frame());
        Assert.True(clock == null);
        Assert.Contains("\"Time\"", File.ReadAllText(Path.Combine(Application.persistentDataPath, "PlayerPrefs.json")));
    }

    [Fact]
    public void Job22_TracksPlayInOrderAndWrap()
    {
        // Clip One is 60 samples at 60 Hz, one second long. Clip Two is 120 samples, two seconds
        // long.
        var clips = new[] { AudioClip.Create("One", 60, 1, 60, false), AudioClip.Create("Two", 120, 1, 60, false) };
        var source = Make("Music").AddComponent<AudioSource>();
        Add<MusicPleer>("Player", ("_musicTracks", clips), ("audioSource", source));
        Host.Frame();
        Assert.Equal(clips[0], source.clip);
        // Tracing the checks: One plays from the first frame, and 61 frames later Two has taken
        // over. After 100 more frames Two has played about 1.67 s, so it is still on. After 21
        // more it passes 2 s, and the list wraps to One, which keeps playing.
        Host.Frames(61);
        Assert.Equal(clips[1], source.clip);
        Host.Frames(100);
        Assert.Equal(clips[1], source.clip);
        Host.Frames(21);
        Assert.Equal(clips[0], source.clip);
        Assert.True(source.isPlaying);
    }
}
