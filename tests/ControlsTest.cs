/*
 * Tests the in-game controls through the Play helpers: pause, mute, back, replay, start after a
 * finished level, close and hide, plus the audio, the FPS readout, anger signs, the spawn check,
 * the debug overlay and the screenshot key. Each fact builds a fresh run through Started, Finished
 * or Play.Level, so nothing carries over between facts. The checks read the clips each Animation
 * last played, Time.timeScale, AudioListener.volume, the loaded scene name and the text printed
 * while commands run.
 */
using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;

public class ControlsTest {
    /// <summary>
    /// Looks up the Controller by the GameController tag, so it always gives the one in the scene
    /// loaded now; look it up again after a scene load instead of keeping an old one.
    /// </summary>
    static Controller Controller () => GameObject.FindGameObjectWithTag("GameController").GetComponent<Controller>();
    static string Clip (string name) => Play.Get<Animation>(name).lastPlayed;

    /// <summary>
    /// The second of waiting lets the game react to Start before the test acts on it.
    /// </summary>
    static void Started (int level) {
        Play.Level(level);
        Play.Run("click Start", "wait 1");
    }

    // Every quest done: the game is over and its stars are given.
    static void Finished (int level) {
        Started(level);
        // Sets all three quest flags directly; the four seconds of waiting let the game see them
        // and play its end sequence.
        Controller().completed1 = Controller().completed2 = Controller().completed3 = true;
        Play.Run("wait 4");
    }

    [Fact]
    public void PauseNearlyStopsTimeAndBringsInThePanelAndButtonsUntilPressedAgain () {
        Started(1);
        Play.Run("click Pause");
        // The timescale drops to 0.0001, not 0, and that is enough to keep the timer text
        // unchanged over the two seconds of waiting below.
        Assert.Equal(0.0001f, Time.timeScale);
        Assert.NotNull(Play.Find("PausePanel"));
        // The clips are listed in the order PausePanel, Back, Mute, Replay; Mute and Replay both
        // slide with the same MuteToLeft clip.
        Assert.Equal(new[] { "PausePanelDown", "pauseButtonToRight", "MuteToLeft", "MuteToLeft" }, new[] { Clip("PausePanel"), Clip("Back"), Clip("Mute"), Clip("Replay") });
        Assert.False(Play.Get<Animation>("Pause").isPlaying);
        string timer = Play.Text(Camera.main.transform.GetChild(0).gameObject);
        Play.Run("wait 2");
        Assert.Equal(timer, Play.Text(Camera.main.transform.GetChild(0).gameObject));
        Play.Run("click Pause");
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(new[] { "PausePanelUp", "pauseButtonToLeft", "MuteToRight", "MuteToRight" }, new[] { Clip("PausePanel"), Clip("Back"), Clip("Mute"), Clip("Replay") });
        // After unpausing, the Pause button's ButtonPress state plays at normal speed again.
        Assert.Equal(1, Play.Get<Animation>("Pause")["ButtonPress"].speed);
    }

    [Fact]
    public void MuteTurnsAllSoundOffAndOnAndSwapsTheIcons () {
        Started(1);
        Play.Run("click Mute");
        Assert.Equal(0, AudioListener.volume);
        // Skip(1) drops the Mute object itself, which GetComponentsInChildren lists first, so only
        // its one child icon is left.
        Assert.Equal(new[] { "Off" }, Play.Find("Mute").GetComponentsInChildren<Transform>().Skip(1).Select(t => t.name));
        Play.Run("click Mute");
        Assert.Equal(1, AudioListener.volume);
        Assert.Equal(new[] { "On" }, Play.Find("Mute").GetComponentsInChildren<Transform>().Skip(1).Select(t => t.name));
    }

    [Fact]
    public void BackWhilePausedRestoresTimeAsksForAnAdAndLoadsTheMenu () {
        Started(1);
        string log = Play.Run("click Pause", "click Back");
        Assert.Equal(1, Time.timeScale);
        Assert.Contains("video ad asked for", log);
        Assert.Equal("Menu", Engine.sceneName);
    }

    [Fact]
    public void ReplayReportsTheRestartAndLoadsTheSameLevelAfresh () {
        Started(3);
        GameObject old = Play.Find("QuestPanel");
        string log = Play.Run("click Pause", "click Replay");
        Assert.Contains("level restart", log);
        Assert.Contains("level start 3", log);
        Assert.Equal(1, Time.timeScale);
        Assert.Equal("Level3", Engine.sceneName);
        // The old panel and the new one are different objects, which shows the scene was built
        // again rather than reset in place.
        Assert.NotSame(old, Play.Find("QuestPanel"));
        Assert.NotNull(Play.Find("Start"));
    }

    [Fact]
    public void StartAfterAFinishedLevelLoadsTheNextOneAndAfterTheLastTheMenu () {
        Finished(1);
        Play.Run("click Start");
        Assert.Equal(2, PlayerPrefs.GetInt("CurrentLevel"));
        Assert.Equal("Level2", Engine.sceneName);
        // Level 30 is the last one, so Start after finishing it goes to the Menu instead of a
        // Level31.
        Finished(30);
        Play.Run("click Start");
        Assert.Equal("Menu", Engine.sceneName);
    }

    [Fact]
    public void CloseAfterGameOverReportsQuitAndLoadsTheMenu () {
        Finished(1);
        // Half a second is enough for the close to take effect before the scene is checked.
        string log = Play.Run("click Close", "wait 0.5");
        Assert.Contains("level quit", log);
        Assert.Equal("Menu", Engine.sceneName);
    }

    [Fact]
    public void HideSlidesTheQuestPanelDownAndBringsBackTheSideButtons () {
        Finished(1);
        Assert.Equal("LevelQuestsUp", Clip("QuestPanel"));
        Play.Run("click Hide");
        Assert.Equal(new[] { "LevelQuestsDown", "pauseButtonToRight", "MuteToLeft" }, new[] { Clip("QuestPanel"), Clip("Back"), Clip("Replay") });
    }

    [Fact]
    public void MusicLoopsAndEffectsPlayThroughTheEffectsSource () {
        Play.Level(1);
        AudioManager audio = Play.Get<AudioManager>("AudioManager");
        Assert.True(audio.musicSource.isPlaying && audio.musicSource.loop);
        Assert.StartsWith("music", audio.musicSource.clip.name);
        audio.PlaySingle(new AudioClip("beep"));
        Assert.Equal("beep", audio.efxSource.clip.name);
        // Both candidates are the same clip, so the random pick is certain: whichever one is
        // drawn, the effects source plays a.
        audio.RandmoizeSfx(new AudioClip("a"), new AudioClip("a"));
        Assert.True(audio.efxSource.isPlaying && audio.efxSource.clip.name == "a");
    }

    [Fact]
    public void FpsReadoutShowsFrameTimeAndRate () {
        Play.Level(1);
        // The two numbers agree with each other: 1000 ms / 30 frames = 33.3 ms per frame.
        Assert.Contains("gui: 33.3 ms (30 fps)", Play.Run("wait 2", "show Ground"));
    }

    [Fact]
    public void AngerSignsTurnToFaceTheCamera () {
        Started(1);
        // The sign only appears once a car is angry, so this waits up to 15 seconds for it.
        Assert.True(Play.Until(() => Play.Find("Anger") != null, 15));
        Transform sign = Play.Find("Anger").transform;
        Play.Run("wait 0.1");
        // The direction from the sign toward the camera, flattened onto the ground, worked out as
        // if the camera stood above x 0, z 0.
        Vector3 toCamera = new Vector3(-sign.position.x, 0, -sign.position.z).normalized;
        // The sign's forward, turned −90° about y, must match that direction to three decimal
        // places.
        Assert.Equal(0, Vector3.Distance(sign.rotation * Quaternion.Euler(0, -90, 0) * Vector3.forward, toCamera), 3);
    }

    [Fact]
    public void SpawnCheckIsSetWhileACarStandsOnItsSpawnPoint () {
        Started(1);
        SpawnCheck check = Play.Get<SpawnCheck>("SpawnCheck");
        Assert.False(check.collide);
        // collide goes true when a car arrives on the spawn point and false again once it has
        // left; each change is given up to five seconds.
        Assert.True(Play.Until(() => check.collide, 5));
        Assert.True(Play.Until(() => !check.collide, 5));
    }

    [Fact]
    public void DebugOverlayCountsAndCopiesTheDemoCarOnAGroundClick () {
        Play.Level(1);
        string shown = Play.Run("click Node 1", "show Ground");
        // Clicking Node 1 shows the overlay, which counts 27 nodes and 2 AI.
        Assert.Contains("[# if nodes = 27] | [# if AI = 2] | [Left click to spawn more AI]", shown);
        Assert.Equal(new Vector3(2, -0.5f, 20), Play.Find("Demo(Clone)").transform.position);
        // The button command presses the immediate-mode GUI button drawn with the text Next Scene.
        Play.Run("button Next Scene");
        Assert.Equal("Menu", Engine.sceneName);
    }

    [Fact]
    public void SpaceAsksForAScreenshot () {
        Play.Level(1);
        Assert.Contains("Screenshot asked for: D:/Screenshots/yemp.png", Play.Run("key Space"));
    }
}
