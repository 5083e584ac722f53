/*
 * These tests start the game through Game.Start with a PlayerPrefs file of their own, feed it text
 * commands through Game.Run (clicks, keys, collisions, triggers, drags and timed waits), and then
 * check scene objects, component fields and engine statics. The constructor redirects the console
 * before starting, so everything the game prints lands in one writer. Play empties that writer
 * before each batch, so it returns only what that batch printed. Restart can overwrite the prefs
 * file and then starts again on the same path, which lets persistence tests read back what the
 * previous run saved.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The engine's state is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test drives the scene that the start builds, from a fresh start with a PlayerPrefs file of
/// its own, through the start's commands.
/// </summary>
public class GameTests : IDisposable
{
    /// <summary>
    /// Captures every Console write for the test's lifetime; Play clears it rather than replacing
    /// it, so the Console target set once in the constructor stays valid.
    /// </summary>
    readonly StringWriter output = new StringWriter();
    /// <summary>
    /// GetTempFileName creates a new file for each test instance, so tests that never call Restart
    /// begin with whatever the start makes of an unused file; the tests that expect only level 1
    /// open rely on this.
    /// </summary>
    readonly string prefs = Path.GetTempFileName();

    public GameTests()
    {
        // Redirected before Game.Start so that anything printed while starting is captured too;
        // the first Play discards it.
        Console.SetOut(output);
        Game.Start(prefs);
    }

    /// <summary>
    /// xUnit calls Dispose after each test, which removes that test's prefs file.
    /// </summary>
    public void Dispose() => File.Delete(prefs);

    // Plays the commands and returns what they printed.
    string Play(params string[] commands)
    {
        // Clearing the builder drops earlier output, so the returned text holds only these
        // commands.
        output.GetStringBuilder().Clear();
        foreach (var command in commands)
        {
            // Commands run in the given order, and each one sees the state the earlier ones left.
            Game.Run(command);
        }
        return output.ToString();
    }

    // Starts the program again, from the given saved PlayerPrefs or from what the last run saved.
    void Restart(string saved = null)
    {
        // A null argument keeps the file exactly as the last run left it, which is how the save
        // tests check persistence.
        if (saved != null)
        {
            // WriteAllText replaces the whole file, so only the given entries exist for the next
            // start.
            File.WriteAllText(prefs, saved);
        }
        Game.Start(prefs);
    }

    static T Get<T>(string name) => Game.Find(name).GetComponent<T>();

    static bool Active(string name) => Game.Find(name).activeInHierarchy;

    /// <summary>
    /// Tests pass the level number, 1 to 3, to pick that level's button.
    /// </summary>
    static LevelButton Button(int n) => Get<LevelButton>("LevelButton(Clone)#" + n);

    /// <summary>
    /// Both properties look their object up again on each use, so after Restart or a reload they
    /// reach the new objects, not stale ones.
    /// </summary>
    static LevelManager Levels => LevelManager.Instance;

    static RCC_CarControllerV3 Car => Get<RCC_CarControllerV3>("Player");

    static string Text(string name) => Get<Text>(name).text;

    [Fact]
    public void LevelSelectShowsButtonsFromSavedProgress()
    {
        // With progress 1, buttons 1 and 2 are expected to be unlocked and button 3 locked, white
        // and without visible text.
        Restart("LevelProgress01=1");
        for (int n = 1; n <= 3; n++)
        {
            bool unlocked = n <= 2;
            Assert.Equal(unlocked, Button(n).GetComponent<Button>().interactable);
            Assert.Equal(unlocked ? Button(n).unlockedColor : Color.white, Button(n).image.color);
            Assert.Equal(unlocked ? "Unlocked" : "Locked", Button(n).image.sprite.name);
            Assert.Equal(unlocked, Button(n).levelText.gameObject.activeSelf);
            Assert.Equal(n.ToString(), Button(n).levelText.text);
        }
        // Clicking a locked button is reported as not interactable instead of opening the level.
        Assert.Contains("not interactable", Play("click LevelButton(Clone)#3 OpenLevel"));
    }

    [Fact]
    public void LevelButtonOpensThatLevel()
    {
        Restart("LevelProgress01=1");
        Play("click LevelButton(Clone)#2 OpenLevel");
        // Only the chosen level's root is active, and the car is placed on that level's start
        // point.
        Assert.Equal(new[] { false, true, false }, new[] { "Level1", "Level2", "Level3" }.Select(Active));
        Assert.True(Active("End2"));
        Assert.Equal(Game.Find("Start2").transform.position, Game.Find("Player").transform.position);
        Assert.True(Car.canControl);
        Assert.Equal("L 2", Text("LevelText"));
        Assert.True(Active("GamePlayGUI"));
        Assert.False(Active("LevelSelectGUI"));
        Assert.Equal(1, Get<Image>("HealthFill").fillAmount);
    }

    [Fact]
    public void FinishingALevelPaysAndUnlocksTheNext()
    {
        // Finishing level 1 after one wall hit pays 400, while finishing it without damage pays
        // 500 (see the save test), so the wall hit is expected to lower the payout by 100.
        Play("click LevelButton(Clone)#1 OpenLevel", "collide Player Wall", "trigger End1 Player");
        Assert.Equal("400", Text("CoinText"));
        Assert.True(Button(2).GetComponent<Button>().interactable);
        Assert.False(Button(3).GetComponent<Button>().interactable);
        Assert.True(Active("LevelUnlockedGUI"));
        Assert.False(Car.canControl);
        // Finishing level 1 from a fresh start raises currentLevel from 0 to 1.
        Assert.Equal(1, Levels.currentLevel);
    }

    [Fact]
    public void ReplayingAnEarlierOrTheLastLevelUnlocksNothing()
    {
        // Progress 1 already covers level 1, so replaying it pays 0 and leaves currentLevel at 1.
        Restart("LevelProgress01=1");
        Play("click LevelButton(Clone)#1 OpenLevel", "trigger End1 Player");
        Assert.Equal("0", Text("CoinText"));
        Assert.False(Button(3).GetComponent<Button>().interactable);
        Assert.Equal(1, Levels.currentLevel);

        // Level 3 is the last level: finishing it prints Complete01, pays nothing, keeps
        // currentLevel at 2 and still shows the unlock screen.
        Restart("LevelProgress01=2");
        Assert.Contains("Complete01", Play("click LevelButton(Clone)#3 OpenLevel", "trigger End3 Player"));
        Assert.Equal("0", Text("CoinText"));
        Assert.Equal(2, Levels.currentLevel);
        Assert.True(Active("LevelUnlockedGUI"));
    }

    [Fact]
    public void CrashAtNoHealthFailsTheLevelThenPauses()
    {
        // The raised damage factor is set before the level opens so that four wall hits are
        // expected to empty health.
        Get<TakeDamage>("Player").damageFactor = 25;
        var printed = Play("click LevelButton(Clone)#1 OpenLevel", "collide Player Wall", "collide Player Wall", "collide Player Wall", "collide Player Wall");
        Assert.Contains("AudioSource.Play: Crash", printed);
        Assert.True(Active("LevelFailGUI"));
        Assert.False(Car.canControl);
        // Once the level has failed, further crashes play no crash sound.
        Assert.DoesNotContain("Crash", Play("collide Player Wall"));
        // The pause is delayed: time still runs right after the failure and stops only after half
        // a second.
        Assert.Equal(1, Time.timeScale);
        Play("wait 0.5");
        Assert.Equal(0, Time.timeScale);
    }

    [Fact]
    public void DamageSkipsGroundIsCappedAndFailsOnlyAtNoHealth()
    {
        // Hitting Ground costs no health; a default wall hit costs 15, taking hearts from 100 to
        // 85 and the health bar to 0.85.
        Play("click LevelButton(Clone)#1 OpenLevel", "collide Player Ground");
        Assert.Equal(100, Levels.hearts);
        Play("collide Player Wall");
        Assert.Equal(85, Levels.hearts);
        Assert.False(Active("LevelFailGUI"));
        Assert.Equal(0.85f, Get<Image>("HealthFill").fillAmount);
        // Capping damage at 10 limits the next hit to 10, so hearts go from 85 to 75 and the level
        // does not fail.
        Levels.maxDamage = 10;
        Play("collide Player Wall");
        Assert.Equal(75, Levels.hearts);
        Assert.True(Car.canControl);
    }

    [Fact]
    public void RestartBringsBackHealthStartAndTime()
    {
        Get<TakeDamage>("Player").damageFactor = 25;
        // The level fails and the one-second wait lets the pause take hold, then the car is moved
        // away so that restarting has to restore its start position.
        Play("click LevelButton(Clone)#1 OpenLevel", "collide Player Wall", "collide Player Wall", "collide Player Wall", "collide Player Wall", "wait 1");
        Game.Find("Player").transform.position = new Vector3(3, 0, 70);
        Play("click Settings RestartLevel");
        Assert.Equal(100, Levels.hearts);
        Assert.Equal(Game.Find("Start1").transform.position, Game.Find("Player").transform.position);
        Assert.Equal(1, Time.timeScale);
        Assert.True(Car.canControl);
    }

    [Fact]
    public void ProgressAndCoinsAreSavedEveryFiveSeconds()
    {
        // The five-second wait lets the periodic save run before Restart reads the file back.
        Play("click LevelButton(Clone)#1 OpenLevel", "trigger End1 Player", "wait 5");
        Restart();
        Assert.True(Button(2).GetComponent<Button>().interactable);
        Assert.Equal("500", Text("CoinText"));
    }

    [Fact]
    public void FinishedAdUnlocksTheNextLevel()
    {
        // A finished rewarded ad unlocks the next level: currentLevel goes from 0 to 1 and the
        // reward text names level 2.
        Assert.Contains("Finished", Play("click UnityAdsHandler ShowRewardedVideo"));
        Assert.True(Active("RewardGUI"));
        Assert.Equal("LEVEL 2 UNLOCKED!", Text("RewardText"));
        Assert.Equal(1, Levels.currentLevel);
    }

    [Fact]
    public void AdSkippedOrFailedSaySoAndFinishedStopsAtTheLastLevel()
    {
        // HandleShowResult takes the result as an argument; skipped and failed results change only
        // the text, leaving currentLevel at 0.
        Play("click UnityAdsHandler HandleShowResult Skipped");
        Assert.Equal("AD WAS SKIPPED!", Text("RewardText"));
        Play("click UnityAdsHandler HandleShowResult Failed");
        Assert.Equal("AD FAILED TO LOAD!", Text("RewardText"));
        Assert.Equal(0, Levels.currentLevel);

        // At the last level a finished ad still names level 3, and restarting keeps the level
        // label at L 3.
        Restart("LevelProgress01=2");
        Play("click LevelButton(Clone)#3 OpenLevel", "click UnityAdsHandler ShowRewardedVideo", "click Settings RestartLevel");
        Assert.Equal("LEVEL 3 UNLOCKED!", Text("RewardText"));
        Assert.Equal("L 3", Text("LevelText"));
    }

    [Fact]
    public void ClutchButtonHandsTheClutchToThePlayer()
    {
        // A value of 1 turns the automatic clutch off and sets the clutch input to 1; a value of 0
        // turns it back on.
        Play("click LevelManager Clutch 1");
        Assert.False(Car.automaticClutch);
        Assert.Equal(1, Car.clutchInput);
        Play("click LevelManager Clutch 0");
        Assert.True(Car.automaticClutch);
    }

    [Fact]
    public void CancelPausesThenAsksThenQuits()
    {
        // Cancel pauses both time and audio and swaps the gameplay GUI for the pause menu.
        Play("click LevelButton(Clone)#1 OpenLevel", "key Cancel");
        Assert.True(Active("PauseMenu"));
        Assert.False(Active("GamePlayGUI"));
        Assert.Equal(0, Time.timeScale);
        Assert.True(AudioListener.pause);
        Play("click Settings Resume");
        Assert.Equal(1, Time.timeScale);
        Assert.False(AudioListener.pause);
        // After resuming, two Escape presses reach the quit prompt without quitting; the third one
        // quits.
        Play("key Escape", "key Escape");
        Assert.True(Active("QuitGameMenu"));
        Assert.False(Active("PauseMenu"));
        Assert.False(PlayerLoop.quit);
        Assert.Contains("Application.Quit", Play("key Escape"));
        Assert.True(PlayerLoop.quit);
    }

    [Fact]
    public void MuteToggleSilencesAndTheIconFollows()
    {
        // The same click toggles the mute state, the listener volume and the icon sprite.
        Play("click Settings MuteAudio MuteButton");
        Assert.Equal("MuteOn", Get<Image>("MuteButton").sprite.name);
        Assert.Equal(0, AudioListener.volume);
        Play("click Settings MuteAudio MuteButton");
        Assert.Equal("MuteOff", Get<Image>("MuteButton").sprite.name);
        Assert.Equal(1, AudioListener.volume);
    }

    [Fact]
    public void QualityChangeIsShownSavedAndRestored()
    {
        // The default quality is the lowest level, so one step up shows Low at level 1, and the
        // choice survives a restart.
        Play("click Settings IncreaseQualityLevel");
        Assert.Equal("Low", Text("QualityLabel"));
        Restart();
        Assert.Equal("Low", Text("QualityLabel"));
        Assert.Equal(1, QualitySettings.GetQualityLevel());
    }

    [Fact]
    public void QualityStopsAtTheLowestAndHighestLevels()
    {
        Play("click Settings DecreaseQualityLevel");
        Assert.Equal("Very Low", Text("QualityLabel"));
        // Level 5 is the top: stepping up from it stays at Ultra, just as stepping down from the
        // lowest stays at Very Low.
        Restart("QualityLevel=5");
        Play("click Settings IncreaseQualityLevel");
        Assert.Equal("Ultra", Text("QualityLabel"));
        Assert.Equal(5, QualitySettings.GetQualityLevel());
    }

    [Fact]
    public void ShareSendsTheSystemIntent()
    {
        var settings = Get<Settings>("Settings");
        var printed = Play("click Settings Share");
        // Share is expected to print an Android send intent whose subject and text come from the
        // component's fields.
        Assert.Contains("startActivity: setAction(android.content.Intent.ACTION_SEND) setType(text/plain)", printed);
        Assert.Contains("EXTRA_SUBJECT, " + settings.subject + ")", printed);
        Assert.Contains("EXTRA_TEXT, " + settings.body + ")", printed);
    }

    [Fact]
    public void ConnectionLabelShowsWhenANetworkIsReachable()
    {
        Assert.False(Active("ConnectedInfo"));
        Play("click Settings CheckInternetConn");
        // The expected state follows the machine's actual reachability, so the test holds both
        // online and offline.
        Assert.Equal(Application.internetReachability != NetworkReachability.NotReachable, Active("ConnectedInfo"));
    }

    [Fact]
    public void SoundsPlayByNameThroughOneManagerThatOutlivesReloads()
    {
        // A known sound name plays a looping source, while an unknown name plays nothing and
        // prints nothing.
        Assert.Equal("AudioSource.Play: Engine (loop)\n", Play("click Settings PlayAudio Engine"));
        Assert.Equal("", Play("click Settings PlayAudio Horn"));
        var manager = AudioManager.Instance;
        // After an R reload, the same audio manager instance must remain and be the only one in
        // the scene.
        Play("key R", "wait 0.1");
        Assert.Same(manager, AudioManager.Instance);
        Assert.Single(PlayerLoop.Objects(), g => g.GetComponent<AudioManager>());
        Play("click LevelButton(Clone)#1 OpenLevel");
        // Ten hearts make the next wall hit fatal, which shows that the crash sound still plays
        // through the kept manager.
        Levels.hearts = 10;
        Assert.Contains("AudioSource.Play: Crash", Play("collide Player Wall"));
    }

    [Fact]
    public void LinksRateUsAndQuitOpenWhatTheyName()
    {
        // Each link name maps to its own URL; an unknown name opens nothing, and RateUs builds a
        // store URL from the id it is given.
        Assert.Equal("Application.OpenURL: https://example.com/privacy\n", Play("click OpenLinks Open Privacy"));
        Assert.Equal("", Play("click OpenLinks Open Nowhere"));
        Assert.Equal("Application.OpenURL: market://details?id=com.example.game\n", Play("click UnityAdsHandler RateUs com.example.game"));
        Play("click Quit QuitGame");
        Assert.True(PlayerLoop.quit);
    }

    [Fact]
    public void RKeyReloadsTheScene()
    {
        // No five-second save happens before the reload, so the unlock is lost: currentLevel
        // returns to 0, button 2 is locked, and there are still exactly three buttons.
        Play("click LevelButton(Clone)#1 OpenLevel", "trigger End1 Player", "key R", "wait 0.1");
        Assert.True(Active("LevelSelectGUI"));
        Assert.Equal(0, Levels.currentLevel);
        Assert.Equal(3, PlayerLoop.Objects().Count(g => g.name == "LevelButton(Clone)"));
        Assert.False(Button(2).GetComponent<Button>().interactable);
    }

    [Fact]
    public void LookSidewaysInFirstPersonOnly()
    {
        var pivot = Game.Find("Pivot").transform;
        var gui = Get<CanvasGroup>("LookSidewaysGUI");
        // In the third-person mode, looking sideways leaves the pivot alone and the side-look GUI
        // is faded to 0.2 and not interactable.
        Play("click Camera LookLeft", "wait 0.2");
        Assert.Equal(Quaternion.Euler(0, 0, 0), pivot.localRotation);
        Assert.Equal(0.2f, gui.alpha);
        Assert.False(gui.interactable);
        // The C key switches the camera to first person, and after 0.2 seconds the GUI is fully
        // shown and usable.
        Play("key C", "wait 0.2");
        Assert.Equal(1, gui.alpha);
        Assert.True(gui.interactable);
        Play("key Keypad4");
        // Keypad 4 or LookLeft turns the pivot to a yaw of -30 degrees, LookRight to 30, and
        // Keypad 5 recenters it.
        Assert.Equal(Quaternion.Euler(0, -30, 0), pivot.localRotation);
        Play("click Camera LookRight");
        Assert.Equal(Quaternion.Euler(0, 30, 0), pivot.localRotation);
        Play("key Keypad5");
        Assert.Equal(Quaternion.Euler(0, 0, 0), pivot.localRotation);
    }

    [Fact]
    public void TouchDragReachesTheOrbitCamera()
    {
        // The drag's delta is forwarded to the orbit camera, and isDragging is false again once
        // the drag ends.
        Play("drag TouchOrbitCamera 10 -5");
        Assert.Equal(new Vector2(10, -5), RCC_CameraOrbit.Instance.dragData.delta);
        Assert.False(RCC_CameraOrbit.Instance.isDragging);
    }

    [Fact]
    public void GearLightsFollowTheSlider()
    {
        var lights = Get<TransmissionLights>("TransmissionLights");
        // Slider values of 0.2, 0.5 and 0.8 light drive only, neither light, and reverse only.
        foreach (var (value, drive, reverse) in new[] { (0.2f, true, false), (0.5f, false, false), (0.8f, false, true) })
        {
            Play("click TransmissionLights OnGearChange " + value);
            Assert.Equal(drive ? lights.colorOn : lights.colorOff, lights.drive.color);
            Assert.Equal(reverse ? lights.colorOn : lights.colorOff, lights.reverse.color);
        }
    }

    [Fact]
    public void TollGateTogglesWhileSeenAndOpensWhenHitWhileMoving()
    {
        var gate = Get<Animator>("Gate");
        // A collision at the start does not play the open state; while the gate mesh is visible,
        // the TollOpen flag flips after five seconds.
        Play("collide Player Gate");
        Assert.Null(gate.state);
        Assert.False(gate.GetBool("TollOpen"));
        Play("wait 5");
        Assert.True(gate.GetBool("TollOpen"));
        // A later collision plays the TollOpen state and leaves the flag true.
        Play("wait 5", "collide Player Gate");
        Assert.Equal("TollOpen", gate.state);
        Assert.True(gate.GetBool("TollOpen"));
        // Once the mesh is not visible, the flag stops flipping and stays true through another
        // five seconds.
        Get<Renderer>("GateMesh").isVisible = false;
        Play("wait 5");
        Assert.True(gate.GetBool("TollOpen"));
    }

    [Fact]
    public void BrokenBarrierComesBackAtItsFirstPlace()
    {
        // The position is recorded before the barrier is moved, so the check proves the respawn
        // uses its first place, not its current one.
        var place = Game.Find("Barrier").transform.position;
        Game.Find("Barrier").transform.position = new Vector3(9, 0, 9);
        // At 9.9 seconds the broken barrier still exists; by 10.1 seconds it is gone and a clone
        // stands in its first place under Barriers, linked to the GameController's respawner
        // parent.
        Play("break Barrier", "wait 9.9");
        Assert.True(Active("Barrier"));
        Play("wait 0.2");
        Assert.Contains("no object", Play("show Barrier"));
        var clone = Game.Find("Barrier(Clone)");
        Assert.Equal(place, clone.transform.position);
        Assert.Equal("Barriers", clone.transform.parent.name);
        Assert.Equal(Get<JointPrefabRespawnerParent>("GameController"), clone.GetComponent<JointPrefabRespawner>().parent);
    }

    [Fact]
    public void FrameRateIsCappedAndGarbageCollectedEveryInterval()
    {
        // At the 30 fps cap, one second of waiting advances 30 frames, and at least one full
        // garbage collection runs in that time.
        Assert.Equal(30, Application.targetFrameRate);
        int frame = Time.frameCount, collections = GC.CollectionCount(2);
        Play("wait 1");
        Assert.Equal(frame + 30, Time.frameCount);
        Assert.True(GC.CollectionCount(2) > collections);
    }

    [Fact]
    public void LevelGizmosDrawStartEndAndPath()
    {
        // Selecting Level1 draws a red start sphere, green path lines through each point in order,
        // and a green end sphere.
        Assert.Equal(
            "Gizmos.DrawSphere (100, 0, 0) radius 1 RGBA(1, 0, 0, 1)\n" +
            "Gizmos.DrawLine (100, 0, 0) to (100, 0, 50) RGBA(0, 1, 0, 1)\n" +
            "Gizmos.DrawLine (100, 0, 50) to (100, 0, 100) RGBA(0, 1, 0, 1)\n" +
            "Gizmos.DrawSphere (100, 0, 100) radius 1 RGBA(0, 1, 0, 1)\n",
            Play("select Level1"));
    }
}
