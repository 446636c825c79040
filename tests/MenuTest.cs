/*
 * Checks the title and the level map: the title button's intro and press, which levels show as
 * locked, the star total, the one-time first-start reset, swiping with snapping onto a level, and
 * Select with the loading text. OpenMenu goes from the title to the map in two seconds of game
 * time.
 */
using UnityEngine;
using Xunit;

public class MenuTest {
    static void OpenMenu () {
        Play.Start();
        Play.Run("wait 1", "click TitleButton", "wait 1");
    }

    static GameObject Level (int n) => Play.Find("Level" + n);
    /// <summary>
    /// Child 2 of a level button is its lock; it is active while the level is locked.
    /// </summary>
    static bool Locked (int n) => Level(n).transform.GetChild(2).gameObject.activeSelf;

    [Fact]
    public void TitleIntroShowsTheButtonWhosePressBouncesAndOpensTheMenu () {
        Play.Start();
        Assert.Null(Play.Find("TitleButton"));
        Play.Run("wait 1");
        GameObject title = Play.Find("TitleButton");
        Play.Run("click TitleButton");
        Assert.True(title.transform.position.y < -2);
        Play.Run("wait 1");
        Assert.NotNull(Play.Find("Menu"));
        Assert.NotNull(Play.Find("Select"));
        Assert.Null(Play.Find("TitleButton"));
        Assert.Null(Play.Find("TitleLight"));
    }

    [Fact]
    public void MapUnlocksOnlyLevelOneAtFirstAndShowsTheTotal () {
        OpenMenu();
        Assert.False(Locked(1));
        Assert.Equal(Color.white, Level(1).GetComponentInChildren<SpriteRenderer>().color);
        for (int n = 2; n <= 30; n++) {
            Assert.True(Locked(n));
            Assert.Equal("Lvl." + n, Play.Text(Level(n)));
        }
        Assert.Equal("0/90", Play.Text(Play.Find("Stars")));
        // Each press of F prints the new state of something it toggles: True, then False.
        Assert.Equal("True\nFalse\n", Play.Run("key F", "key F").Replace("\r", ""));
    }

    [Fact]
    public void FirstStartResetRunsOnceAndLaterStartsShowSavedProgress () {
        Play.Start();
        PlayerPrefs.SetInt("Level3Unlocked", 1);
        Play.Run("wait 1", "click TitleButton", "wait 1");
        // A value set before the first menu opening is wiped by the first-start reset, so level 3
        // stays locked.
        Assert.True(Locked(3));
        PlayerPrefs.SetInt("Level3Unlocked", 1);
        PlayerPrefs.SetInt("Level2Quest3", 1);
        PlayerPrefs.SetInt("CurrentLevel", 3);
        StandIn.Engine.LoadScene("Menu");
        Play.Run("wait 1", "click TitleButton", "wait 1");
        Assert.False(Locked(3));
        Assert.True(Level(2).transform.GetChild(0).GetChild(3).GetChild(2).gameObject.activeSelf);
        Assert.Equal("1/90", Play.Text(Play.Find("Stars")));
        // One level step is 5.8 units, as the swipe test shows; with CurrentLevel 3 the map opens
        // two steps in, at −11.6.
        Assert.Equal(-11.6f, Play.Find("Levels").transform.localPosition.x, 3);
    }

    [Fact]
    public void SwipeMovesTheMapAndStopsWithALevelUnderTheCamera () {
        OpenMenu();
        Play.Run("drag Levels -290", "wait 3");
        // A short swipe of −290 moves the map exactly one level step.
        Assert.Equal(-5.8f, Play.Find("Levels").transform.localPosition.x, 3);
        Play.Run("drag Levels -1000", "wait 1");
        float flung = Play.Find("Levels").transform.localPosition.x;
        Play.Run("wait 3");
        float x = Play.Find("Levels").transform.localPosition.x;
        // A strong fling keeps moving after the drag, but less than 3 more units over the next
        // three seconds.
        Assert.True(x < flung && x > flung - 3);
        // Layer 12 is hit straight ahead of the camera, which means a level has come to rest under
        // it.
        Assert.True(Physics.Raycast(new Vector3(0, 0, -5), Vector3.forward, 10, 1 << 12));
        Play.Run("drag Levels 5000", "wait 3");
        // Dragging far to the right stops at 0.15, the map's right edge.
        Assert.Equal(0.15f, Play.Find("Levels").transform.localPosition.x, 3);
    }

    [Fact]
    public void SelectLoadsAnUnlockedLevelAndIgnoresALockedOne () {
        OpenMenu();
        Play.Run("drag Levels -290", "wait 3", "click Select", "wait 3");
        // Level 2 is still locked, so Select shows no Loading text.
        Assert.Null(Play.Find("Loading"));
        Play.Run("drag Levels 290", "wait 3", "click Select", "wait 0.4");
        var shown = new System.Collections.Generic.List<string>();
        for (int i = 0; i < 4; i++) {
            shown.Add(Play.Text(Play.Find("Loading")));
            Play.Run("wait 0.3");
        }
        // One dot is added every 0.3 s, up to three.
        Assert.Equal(new[] { "Loading", "Loading.", "Loading..", "Loading..." }, shown);
        Assert.Equal(1, PlayerPrefs.GetInt("CurrentLevel"));
        Assert.Contains("level start 1", Play.Run("wait 1"));
        Assert.Equal("Level1", StandIn.Engine.sceneName);
    }
}
