/*
 * The car mini-game accepts tools only in stage order. A wrong tool shows the current stage's fail
 * message. The right tool invokes that tool's event, shows the success message and advances
 * currentStage, which lets the jack lower once it reaches stage 2. The last stage invokes
 * OnEndMiniGame and writes the save values to PlayerPrefs.
 */
using TMPro;
using Tools;
using UnityEngine;
using Xunit;

public class ToolChoiceTests : Scene
{
    [Fact]
    public void Job7_RightToolUsesItAndTheLastStageEndsTheGame()
    {
        int oilUsed = 0, ended = 0, jackDown = 0;
        var oil = Add<Oil>("Oil", ("_useOil", Counter(() => oilUsed++)));
        var dipstick = Add<Dipstick>("Dipstick");
        var text = Add<TextMeshProUGUI>("Feedback");
        var manager = Add<MiniGameManager>("Manager",
            ("stages", new System.Collections.Generic.List<MiniGameManager.Stage> {
                new MiniGameManager.Stage { stageNumber = 1, requiredTool = "Oil", toolScr = oil, IsNext = true, successMessage = "ok", failMessage = "no" },
                new MiniGameManager.Stage { stageNumber = 2, requiredTool = "Dipstick", toolScr = dipstick, successMessage = "done", failMessage = "no" } }),
            ("feedbackText", text), ("_audioSource", Make("Audio").AddComponent<AudioSource>()),
            ("_playerPerfsSaveName", "MiniGameCar"), ("_saveNumber", 2),
            ("OnEndMiniGame", Counter(() => ended++)));
        var jack = Add<JackController>("Jack", ("_needStage", 2), ("gameManager", manager), ("_jackDown", Counter(() => jackDown++)));
        Host.Frame();

        manager.SetSelectedTool("Dipstick");
        manager.CheckCurrentTool();
        Assert.Equal("no", text.text);
        jack.Active();
        // The jack needs stage 2, so it ignores Active while the game is still on stage 1.
        Assert.Equal(0, jackDown);

        manager.SetSelectedTool("Oil");
        manager.CheckCurrentTool();
        Assert.Equal(("ok", 1, 2), (text.text, oilUsed, manager.currentStage));
        jack.Active();
        Assert.Equal(1, jackDown);

        // Oil is still selected but stage 1 is done, so this check fails. It neither ends the game
        // nor saves.
        manager.CheckCurrentTool();
        Assert.Equal(("no", 0, 0), (text.text, ended, PlayerPrefs.GetInt("MiniGameCar")));

        manager.SetSelectedTool("Dipstick");
        manager.CheckCurrentTool();
        Assert.Equal(("done", 1), (text.text, ended));
        // The _saveNumber of 2 is written under the configured pref name.
        Assert.Equal(2, PlayerPrefs.GetInt("MiniGameCar"));
        Assert.Equal(10800f, PlayerPrefs.GetFloat("Time"));
    }
}
