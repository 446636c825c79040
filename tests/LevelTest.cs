/*
 * Plays level 1 or 2 for simulated seconds and checks the level rules: quest briefing, moving the
 * panels to the top, car queues, anger and taps at red stops, people at the crossing, quest
 * counters and the timer, crashes, stars with unlocks, the bus's distance keeping and weighted
 * spawning. Positions are fixed points of the level 1 map: (2, −10) is the south stop, (−10, −2)
 * the west stop, and z 14 the pedestrian walk. Most facts poll with Play.Until, which waits in
 * tenths of a second, so a failing wait shows up as a false result, not a hang.
 */
using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;

public class LevelTest {
    /// <summary>
    /// Quest panel n, from 1 to 3, is child n + 1 of QuestPanel, and its first child holds the
    /// quest texts; for level 1, Texts(1) gives the two timer strings 01:00.
    /// </summary>
    static string[] Texts (int panel) => Play.Find("QuestPanel").transform.GetChild(panel + 1).GetChild(0).GetComponentsInChildren<TextMesh>().Select(t => t.text).ToArray();
    /// <summary>
    /// Whether the given icon child of panel n is shown; level 1 shows icons 1, 2 and 3 on panels
    /// 1, 2 and 3.
    /// </summary>
    static bool Icon (int panel, int icon) => Play.Find("QuestPanel").transform.GetChild(panel + 1).GetChild(icon).gameObject.activeSelf;
    static Controller Controller () => GameObject.FindGameObjectWithTag("GameController").GetComponent<Controller>();
    /// <summary>
    /// Top slots 1 to 3 are camera children 0 to 2: the timer, the car count and the people count,
    /// as in 00:58, 0/3 and 0/2.
    /// </summary>
    static string Top (int slot) => Play.Text(Camera.main.transform.GetChild(slot - 1).gameObject);

    // Level 1 started, until a car waits at each red stop: the south one, then the west one.
    static (AI, AI) HeadsWaiting () {
        Play.Level(1);
        Play.Run("click Start");
        // Both stops must be held by a car at the same moment, within 15 seconds.
        Assert.True(Play.Until(() => Play.CarAt(2, -10) != null && Play.CarAt(-10, -2) != null, 15));
        return (Play.CarAt(2, -10), Play.CarAt(-10, -2));
    }

    [Fact]
    public void BriefingPutsEachQuestOnItsPanel () {
        Play.Level(1);
        Assert.True(Icon(1, 1) && Icon(2, 2) && Icon(3, 3));
        Assert.Equal(new[] { "01:00", "01:00" }, Texts(1));
        Assert.Equal("3", Texts(2)[0]);
        Assert.Equal("2", Texts(3)[0]);
        Play.Level(2);
        Assert.True(Icon(1, 2) && Icon(2, 4) && Icon(3, 4));
        Assert.Equal(new[] { "4", "1", "1" }, new[] { Texts(1)[0], Texts(2)[0], Texts(3)[0] });
        // Level 2's panels 2 and 3 carry instantiated Taxi and Nerd models, named with (Clone),
        // under icon 4.
        Assert.Equal("Taxi(Clone)", Play.Find("QuestPanel").transform.GetChild(3).GetChild(4).GetChild(0).name);
        Assert.Equal("Nerd(Clone)", Play.Find("QuestPanel").transform.GetChild(4).GetChild(4).GetChild(0).name);
    }

    [Fact]
    public void StartMovesThePanelsToTheTopAndShowsPause () {
        Play.Level(1);
        Assert.Null(Play.Find("Pause"));
        Play.Run("click Start", "wait 2");
        Transform top = Camera.main.transform;
        Assert.Equal(new Vector3(-20, 15.5f, 2), top.GetChild(0).localPosition);
        // Two seconds after Start, the one-minute timer reads 00:58.
        Assert.Equal(new[] { "00:58", "0/3", "0/2" }, new[] { Top(1), Top(2), Top(3) });
        Assert.NotNull(Play.Find("Pause"));
        Assert.Null(Play.Find("Start"));
    }

    [Fact]
    public void CarsQueueRunTheLightWhenAngryAndGoBackToThePoolForReuse () {
        Play.Level(1);
        Play.Run("click Start");
        Assert.True(Play.Until(() => Play.CarAt(-10, -2) != null, 10));
        AI first = Play.CarAt(-10, -2);
        // Child 2 of the waiting car comes on within five seconds, and its AudioSource plays along
        // with it.
        Assert.True(Play.Until(() => first.transform.GetChild(2).gameObject.activeSelf, 5));
        Assert.True(first.GetComponent<AudioSource>().isPlaying);
        // A car queued behind, west of x −12, has frontBusy set while the way ahead is taken.
        Assert.True(Play.Until(() => Play.Cars().Any(c => c.frontBusy && c.transform.position.x < -12), 10));
        // The first car is deactivated, and the car count has moved off 0/3 by then.
        Assert.True(Play.Until(() => !first.gameObject.activeSelf, 20));
        Assert.NotEqual("0/3", Top(2));
        // The same object is handed out again, active, within 40 seconds, which shows it was
        // reused from the pool.
        Assert.True(Play.Until(() => first.gameObject.activeSelf, 40));
        Assert.Contains(Play.Cars(), c => c.transform.GetChild(3).gameObject.activeSelf);
    }

    [Fact]
    public void ACarAtARedStopWaitsUntilTappedOrUntilItsAngerPassesItsIgnoreLevel () {
        var (south, west) = HeadsWaiting();
        // While the west car's anger is still just short of its ignoreLevel it stays at x −10; one
        // second later it has moved past x −9 without being tapped.
        Assert.True(Play.Until(() => west.anger > west.ignoreLevel - 10, 10));
        Assert.Equal(-10, west.transform.position.x, 0);
        Play.Run("wait 1");
        Assert.True(west.transform.position.x > -9);
        Play.Run("wait 10");
        // Ten seconds on, the south car's anger is past its ignoreLevel, yet it still stands at z
        // −10; only the tap below moves it past z −7.
        Assert.True(south.anger > south.ignoreLevel);
        Assert.Equal(-10, south.transform.position.z, 0);
        Play.Run(Play.Click(south.gameObject), "wait 1");
        Assert.True(south.transform.position.z > -7);
    }

    [Fact]
    public void TappingAWaitingCarSendsItOn () {
        Play.Level(1);
        Play.Run("click Start");
        Assert.True(Play.Until(() => Play.CarAt(2, -10) != null, 15));
        AI car = Play.CarAt(2, -10);
        Play.Run(Play.Click(car.gameObject), "wait 3");
        // The car has either gone straight on, past z −5, or turned toward negative x, below −1.
        Assert.True(car.transform.position.z > -5 || car.transform.position.x < -1);
    }

    [Fact]
    public void PeopleWaitAtTheRedCrossingGetAngryCrossAndCount () {
        Play.Level(1);
        Play.Run("click Start");
        PeopleAI person = null;
        // Picks an active person standing still (speed 0) east of x −8, which is one waiting at
        // the crossing.
        Assert.True(Play.Until(() => (person = Engine.behaviours.OfType<PeopleAI>().FirstOrDefault(p => p.gameObject.activeInHierarchy && p.speed == 0 && p.transform.position.x > -8)) != null, 10));
        Assert.True(Play.Until(() => person.transform.GetChild(1).gameObject.activeSelf, 3));
        Assert.True(Play.Until(() => person.transform.position.x > 0, 6));
        // The crossing person is counted, so the people slot reads 1 of 2.
        Assert.True(Play.Until(() => Top(3) == "1/2", 6));
        Assert.True(Play.Until(() => !person.gameObject.activeSelf, 6));
        // One who may not turn back finds a dead end after the final node: back is its only way.
        Waypoint[] walk = Engine.behaviours.OfType<Waypoint>().Where(w => w.transform.position.z == 14).ToArray();
        // Node 3 of the z 14 walk gets node 2 as its only next node. With dontBackTrack set on
        // every person, the wait checks that someone still walks from node 3 back to node 2.
        walk[3].possibleNodes = new[] { walk[2].gameObject };
        foreach (PeopleAI p in Engine.behaviours.OfType<PeopleAI>()) {
            p.dontBackTrack = true;
        }
        Assert.True(Play.Until(() => Engine.behaviours.OfType<PeopleAI>().Any(p => p.preNode == walk[3].gameObject && p.curNode == walk[2].gameObject), 40));
    }

    [Fact]
    public void SpecialQuestsCountTheirCarOrPersonToOkAndAreNeverWrittenAfter () {
        Play.Level(2);
        Controller controller = Controller();
        // The total quest's num is set to 99 before Start; the ids checked next are the top slots
        // the quests write: total in slot 1, car in slot 2 (0/1), human in slot 3.
        controller.totalCarQuest.num = 99;
        Play.Run("click Start", "wait 1");
        Assert.Equal(new[] { 1, 2, 3 }, new[] { controller.totalCarQuest.id, controller.carQuests[0].id, controller.humanQuests[0].id });
        Assert.Equal("0/1", Top(2));
        Assert.True(Play.Until(() => controller.humanQuests[0].finished, 90));
        Assert.Equal("OK!", Top(3));
        Assert.True(controller.completed3);
        // Overwriting slot 3 and waiting for a second counted person shows that a finished quest's
        // slot is no longer written.
        Camera.main.transform.GetChild(2).GetComponentInChildren<TextMesh>().text = "kept";
        Assert.True(Play.Until(() => controller.humanQuests[0].num > 1, 60));
        Assert.Equal("kept", Top(3));
    }

    [Fact]
    public void TimerCountsDownWithLeadingZerosAndShowsOkAtZero () {
        Play.Level(1);
        Play.Run("click Start", "wait 1");
        Controller controller = Controller();
        // Worked example: 605.4 s is 10 whole minutes and 5 seconds, so 10:05; 65.2 s gives 01:05,
        // padded with a leading zero.
        controller.timeQuest.seconds = 605.4f;
        Play.Run("wait 0.1");
        Assert.Equal("10:05", Top(1));
        controller.timeQuest.seconds = 65.2f;
        Play.Run("wait 0.1");
        Assert.Equal("01:05", Top(1));
        // Half a second runs out within the one-second wait, so the slot shows OK! and both flags
        // are set.
        controller.timeQuest.seconds = 0.5f;
        Play.Run("wait 1");
        Assert.Equal("OK!", Top(1));
        Assert.True(controller.completed1 && controller.timeQuest.finished);
    }

    [Fact]
    public void TwoCrossingCarsReleasedAtOnceCrashAndEndTheGame () {
        var (south, west) = HeadsWaiting();
        // Both heads are tapped in the same Run, so they enter the crossing together.
        string log = Play.Run(Play.Click(west.gameObject), Play.Click(south.gameObject), "wait 3");
        Assert.True(west.crashed && south.crashed);
        Assert.Equal("crash", west.GetComponent<AudioSource>().clip.name);
        Assert.Contains("Smoke(Clone)", Enumerable.Range(0, west.transform.childCount).Select(i => west.transform.GetChild(i).name));
        AudioSource fire = GameObject.FindGameObjectWithTag("AudioManager").GetComponent<AudioManager>().efxSource;
        Assert.True(fire.isPlaying && fire.loop && fire.clip.name == "fire");
        // Both crashed cars are still counted as inside the crossroad.
        Assert.Equal(2, Play.Get<CrossRoadCollider>("Crossroad").occupiedNum);
        Assert.True(Controller().gameOver);
        Assert.Contains("level fail", log);
    }

    [Fact]
    public void APersonHitByACarFalls () {
        // Seed 5 changes the random draws from the default seed 1.
        Play.Level(1, 5);
        Play.Run("click Start");
        PeopleAI person = null;
        // Waits for a person near the z 14 crossing, east of x −6.5, and then sends the south car
        // through it.
        Assert.True(Play.Until(() => (person = Engine.behaviours.OfType<PeopleAI>().FirstOrDefault(p => p.gameObject.activeInHierarchy && p.transform.position.x > -6.5f && p.transform.position.z > 13)) != null, 20));
        Play.Run(Play.Click(Play.CarAt(2, -10).gameObject), "wait 5");
        Assert.True(person.crashed);
        Assert.Equal("Death_01", person.GetComponent<Animator>().state);
        Assert.True(Controller().gameOver);
    }

    [Fact]
    public void AllQuestsDoneGivesStarsOneByOneAndUnlocksTheNextLevel () {
        Play.Start();
        // The level is reached from the menu, as a player would reach it, so the menu's own start
        // path runs as well.
        Play.Run("wait 1", "click TitleButton", "wait 1", "click Select", "wait 3", "click Start");
        // Sixty-one seconds let the one-minute timer run out; the other two level 1 quests finish
        // in that time too, as the checks below require.
        string log = Play.Run("wait 61");
        Assert.Contains("event level1", log);
        Assert.Contains("level finish", log);
        Transform panel = Play.Find("QuestPanel").transform;
        Assert.Equal("LevelQuestsUp", panel.GetComponent<Animation>().lastPlayed);
        // The stars come one at a time: child 6 first, child 7 0.2 s later, then child 8 0.3 s
        // after that.
        Play.Until(() => panel.GetChild(6).gameObject.activeSelf, 4);
        Assert.False(panel.GetChild(7).gameObject.activeSelf);
        Play.Run("wait 0.2");
        Assert.True(panel.GetChild(7).gameObject.activeSelf);
        Play.Run("wait 0.3");
        Assert.True(panel.GetChild(8).gameObject.activeSelf);
        Assert.NotNull(Play.Find("Start"));
        Assert.NotNull(Play.Find("Close"));
        Assert.Equal(1, PlayerPrefs.GetInt("Level2Unlocked"));
        Engine.LoadScene("Menu");
        Play.Run("wait 1", "click TitleButton", "wait 1");
        // Three stars earned out of 90: 30 levels with 3 quests each.
        Assert.Equal("3/90", Play.Text(Play.Find("Stars")));
        Assert.False(Play.Find("Level2").transform.GetChild(2).gameObject.activeSelf);
        // Level 1's star holder has three children besides itself, one for each earned star.
        Assert.Equal(3, Play.Find("Level1").transform.GetChild(0).GetChild(3).GetComponentsInChildren<Transform>().Length - 1);
    }

    [Fact]
    public void AStarIsSavedOnceAndOnlyANewStarUnlocksTheNextLevel () {
        Play.Level(1);
        // Quests 1 and 2 are already saved, so finishing them again adds no new star, and
        // Level2Unlocked stays 0.
        PlayerPrefs.SetInt("Level1Quest1", 1);
        PlayerPrefs.SetInt("Level1Quest2", 1);
        Play.Run("click Start", "wait 1");
        Controller controller = Controller();
        controller.completed1 = controller.completed2 = true;
        controller.GameOver();
        Play.Run("wait 4");
        Assert.Equal(0, PlayerPrefs.GetInt("Level2Unlocked"));
        Assert.Equal(3, Play.Get<QuestButton>("Start").pressed);
        Play.Level(1);
        Play.Run("click Start", "wait 1");
        // Only quest 3 is new this time; saving it is what unlocks level 2.
        Controller().completed3 = true;
        Controller().GameOver();
        Play.Run("wait 4");
        Assert.Equal(1, PlayerPrefs.GetInt("Level1Quest3"));
        Assert.Equal(1, PlayerPrefs.GetInt("Level2Unlocked"));
    }

    [Fact]
    public void TheBusKeepsItsDistanceThroughItsIntersectionTrigger () {
        Play.Level(1);
        // A layer 8 collider in the bus's lane at x −26; the bus starts at x −40 facing +x, its
        // rotation of 90° about y.
        GameObject block = new GameObject("Block") { layer = 8 };
        block.transform.position = new Vector3(-26, 0.6f, -2);
        block.AddComponent<BoxCollider>();
        AI bus = ObjectPool.instance.GetObjectForType("Bus", false).GetComponent<AI>();
        bus.transform.position = new Vector3(-40, 0, -2);
        bus.transform.rotation = Quaternion.Euler(0, 90, 0);
        bus.decisionList = new[] { 1 };
        bus.Init();
        Play.Run("wait 4");
        Assert.True(bus.frontBusy);
        // After four seconds the bus has stopped 3 to 6.5 units short of the block, with frontBusy
        // set.
        Assert.InRange(bus.transform.position.x, -33, -29.5f);
    }

    [Fact]
    public void CarsAndPeopleArePickedByWeight () {
        Play.Level(1);
        // PickCar and PickHuman are private, so they are called through reflection on the live
        // spawners.
        var pick = typeof(CarSpawner).GetMethod("PickCar", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
        CarSpawner spawner = Play.Get<CarSpawner>("CarsWest");
        var picks = Enumerable.Range(0, 400).Select(i => (string)pick.Invoke(spawner, null)).ToList();
        // Of 400 draws, 200 to 280 are Sedan (50% to 70%) and 50 to 110 are Bus (12.5% to 27.5%).
        Assert.InRange(picks.Count(p => p == "Sedan"), 200, 280);
        Assert.InRange(picks.Count(p => p == "Bus"), 50, 110);
        HumanSpawner people = Play.Get<HumanSpawner>("People");
        // With the weight of people[1] at zero, each of the 20 picks gives Nerd.
        people.people[1].chance = 0;
        var humanPick = typeof(HumanSpawner).GetMethod("PickHuman", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
        Assert.All(Enumerable.Range(0, 20), i => Assert.Equal("Nerd", humanPick.Invoke(people, null)));
    }
}
