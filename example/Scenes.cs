// What Unity's scene files would hold for the game, built in code: the Menu (build index 0) and
// one builder for Level1..Level30 (build index N). Art is left out; objects carry the colliders,
// animations and sounds that the scripts ask for, named so that typed commands can reach them.
using StandIn;
using UnityEngine;

/// <summary>
/// Builds every scene from code: Register hands Engine one builder per build index, the Menu as 0
/// and each LevelN as N, and Program calls it before loading scene 0. In the builders, objects that
/// a script needs are wired into its fields right after they are made.
/// </summary>
public static class Scenes {
    public static void Register () {
        Engine.RegisterScene("Menu", 0, BuildMenu);
        for (int n = 1; n <= 30; n++) {
            // A copy made inside the loop so each lambda keeps its own number; capturing n itself
            // would give every builder the one shared loop variable, which ends at 31.
            int level = n;
            Engine.RegisterScene("Level" + n, n, () => BuildLevel(level));
        }
    }

    /// <summary>
    /// Creates a named object with a tag and layer, hangs it under parent and sets its position
    /// relative to that parent. Example: TitleLight, made under MenuCamera at root position (0, 0,
    /// -5) with local (0, 3, 8), ends at world (0, 3, 3).
    /// </summary>
    static GameObject Make (string name, GameObject parent, float x, float y, float z, string tag = "Untagged", int layer = 0) {
        GameObject go = new GameObject(name) { tag = tag, layer = layer };
        // A null parent leaves the object at the scene root, where its local position is its world
        // position.
        go.transform.parent = parent?.transform;
        go.transform.localPosition = new Vector3(x, y, z);
        return go;
    }

    /// <summary>
    /// The centre stays at the default zero, so callers that need the box raised, such as Car and
    /// Person, set center on the returned collider.
    /// </summary>
    static BoxCollider Box (GameObject go, float x, float y, float z, bool trigger = false) {
        BoxCollider box = go.AddComponent<BoxCollider>();
        box.size = new Vector3(x, y, z);
        box.isTrigger = trigger;
        return box;
    }

    /// <summary>
    /// With no clip name the object gets an empty Animation. The first clip added also becomes the
    /// default clip, and animationEvent names a message that the stub sends to the object's scripts
    /// when that clip ends.
    /// </summary>
    static Animation Anim (GameObject go, string clip = null, float length = 0.5f, string animationEvent = null) {
        Animation anim = go.AddComponent<Animation>();
        if (clip != null) {
            anim.AddClip(clip, length, animationEvent);
        }
        return anim;
    }

    static TextMesh Text (GameObject go) => go.AddComponent<TextMesh>();

    // Something to click: a collider, a press clip and a click sound.
    static GameObject Button (string name, GameObject parent, float x, float y, float z, string clip, string tag = "Untagged") {
        GameObject button = Make(name, parent, x, y, z, tag);
        // A solid 2 by 1 by 1 box, the given press clip lasting 0.3 s, and an AudioSource that
        // holds the click clip but is not played here.
        Box(button, 2, 1, 1);
        Anim(button, clip, 0.3f);
        button.AddComponent<AudioSource>().clip = new AudioClip("click");
        return button;
    }

    /// <summary>
    /// Everything in the menu hangs under MenuCamera, so showing or hiding a branch is done by
    /// switching its top object.
    /// </summary>
    static void BuildMenu () {
        GameObject cam = Make("MenuCamera", null, 0, 0, -5, "MenuCamera");
        cam.AddComponent<Camera>();
        GameObject light = Make("TitleLight", cam, 0, 3, 8);
        // titleAnim runs 0.5 s, and its end sends BstStart to the light, whose TitleLight script
        // is added below with a reference to the title button.
        Anim(light, "titleAnim", 0.5f, "BstStart").playAutomatically = true;
        GameObject title = Button("TitleButton", cam, 0, -2, 8, "buttonPress");
        GameObject menu = Make("Menu", cam, 0, 0, 0);
        GameObject select = Button("Select", cam, 0, -4, 8, "selectPress");
        GameObject loading = Make("Loading", cam, 0, 4, 8);
        Text(loading);
        loading.AddComponent<LoadingText>();

        light.AddComponent<TitleLight>().btn = title;
        ButtonAnimation titleButton = title.AddComponent<ButtonAnimation>();
        titleButton.lght = light;
        titleButton.menu = menu;
        titleButton.nextButton = select;
        ButtonPress press = title.AddComponent<ButtonPress>();
        press.value = 0.05f;
        press.lowLimit = 0.2f;

        // Each level face below also has a child named Stars, so a typed command naming Stars
        // reaches whichever active one comes first in the engine's object list.
        GameObject total = Make("Stars", menu, 0, 4, 9);
        Text(total);
        GameObject levels = Make("Levels", menu, 0, 0, 9);
        Box(levels, 4, 3, 1);
        SwipeDetector swipe = levels.AddComponent<SwipeDetector>();
        swipe.calibrateLimit = 0.6f;
        swipe.slowdownValue = 0.05f;
        for (int n = 1; n <= 30; n++) {
            // Levels sit 5.8 units apart along x inside the Levels strip: Level1 at 0, Level2 at
            // 5.8, Level30 at 5.8 × 29 = 168.2. They share layer 4 and a 4 by 3 box the size of
            // the strip's own.
            GameObject level = Make("Level" + n, levels, 5.8f * (n - 1), 0, 0, layer: 4);
            Box(level, 4, 3, 1);
            Anim(level, "levelPress");
            level.AddComponent<LevelNumber>().levelNumber = n;
            GameObject face = Make("Face", level, 0, 0, 0);
            face.AddComponent<SpriteRenderer>().color = Color.grey;
            Text(Make("Label", face, 0, -1, 0));
            Make("Frame", face, 0, 0, 0.1f);
            Make("Shadow", face, 0, 0, 0.2f);
            GameObject stars = Make("Stars", face, 0, 1, 0);
            // Three stars at x -1, 0 and 1 on the face, all hidden at first.
            for (int s = 1; s <= 3; s++) {
                Make("Star" + s, stars, s - 2, 0, 0).SetActive(false);
            }
            // A thin 0.7-wide box on layer 12, centred on the level and separate from the level's
            // own layer-4 box.
            Box(Make("Snap", level, 0, 0, 0, layer: 12), 0.7f, 3, 1);
            Make("Lock", level, 0, 0, -0.5f);
        }
        GameObject selectLight = Make("SelectLight", menu, 0, 3, 8);
        Anim(selectLight);
        ProgressController progress = menu.AddComponent<ProgressController>();
        progress.levelPanel = levels;
        progress.starText = total;
        LevelSelectButton selectButton = select.AddComponent<LevelSelectButton>();
        selectButton.lght = selectLight;
        selectButton.menu = menu;

        // Switched off only now, after the scripts above hold references to them; MenuCamera and
        // TitleLight are all that stays active when the builder returns.
        title.SetActive(false);
        menu.SetActive(false);
        select.SetActive(false);
        loading.SetActive(false);
    }

    /// <summary>
    /// Builds a car template tagged with its own name on layer 8. The root carries the AI settings,
    /// a rigidbody and a solid box raised 0.6 so its bottom rests at y 0; a Body child repeats that
    /// box as a trigger with CarCollider.
    /// </summary>
    static GameObject Car (string name, GameObject holder, float length, bool bus) {
        GameObject car = Make(name, holder, 0, 0, 0, name, 8);
        AI ai = car.AddComponent<AI>();
        ai.maxSpeed = 6;
        ai.acceleration = 0.2f;
        ai.carSlowdown = 1;
        ai.lightSlowdown = 1;
        ai.clp = new AudioClip("horn");
        ai.crashSounds = new[] { new AudioClip("crash") };
        ai.fireClip = new AudioClip("fire");
        car.AddComponent<Rigidbody>();
        Box(car, 1.6f, 1.2f, length).center = new Vector3(0, 0.6f, 0);
        car.AddComponent<AudioSource>();
        GameObject body = Make("Body", car, 0, 0, 0, layer: 8);
        Box(body, 1.6f, 1.2f, length, true).center = new Vector3(0, 0.6f, 0);
        body.AddComponent<CarCollider>();
        // Front sits ahead of the body by half the length plus a gap: a 3-long sedan puts it at z
        // 1.5 + 1.3 = 2.8, the 6-long bus at 3 + 1.8 = 4.8.
        GameObject front = Make("Front", car, 0, 0.6f, length / 2 + (bus ? 1.8f : 1.3f), layer: 8);
        front.AddComponent<BoxTrigger>();
        // A bus front gets no collider here; it is scaled 1.4 by 1 by 3 and given
        // IntersectionTrigger with mask 1 << 8, the layer every car is built on.
        if (bus) {
            front.transform.localScale = new Vector3(1.4f, 1, 3);
            IntersectionTrigger check = front.AddComponent<IntersectionTrigger>();
            check.aiScript = ai;
            check.myMask = 1 << 8;
        } else {
            // Other cars get a 1.4 by 1 by 2.4 trigger box instead.
            Box(front, 1.4f, 1, 2.4f, true);
        }
        Make("Anger", car, 0, 2, 0).AddComponent<FaceCamera>();
        Make("LeftTurn", car, -0.8f, 0.5f, length / 2);
        Make("RightTurn", car, 0.8f, 0.5f, length / 2);
        // Hides children by index, so it relies on creation order: Body 0, Front 1, Anger 2,
        // LeftTurn 3, RightTurn 4. Adding a child earlier in Car would shift which three get
        // hidden.
        for (int i = 2; i < 5; i++) {
            car.transform.GetChild(i).gameObject.SetActive(false);
        }
        return car;
    }

    /// <summary>
    /// Builds a person template on layer 9 tagged with its own name. Unlike a car, its Body trigger
    /// child carries the same tag, Anger is hidden directly rather than by index, and the boxes are
    /// raised 0.9 so the person stands on y 0.
    /// </summary>
    static GameObject Person (string name, GameObject holder) {
        GameObject person = Make(name, holder, 0, 0, 0, name, 9);
        PeopleAI ai = person.AddComponent<PeopleAI>();
        ai.maxSpeed = 2;
        ai.acceleration = 0.1f;
        ai.slowdown = 0.5f;
        ai.clpOk = new[] { new AudioClip("hello") };
        ai.clpDth = new[] { new AudioClip("scream") };
        person.AddComponent<Rigidbody>();
        Box(person, 0.6f, 1.8f, 0.6f).center = new Vector3(0, 0.9f, 0);
        person.AddComponent<Animator>();
        person.AddComponent<AudioSource>();
        GameObject front = Make("Front", person, 0, 0.9f, 0.8f, layer: 9);
        Box(front, 0.6f, 1.8f, 0.8f, true);
        front.AddComponent<BoxTrigger>();
        GameObject anger = Make("Anger", person, 0, 2.2f, 0);
        anger.AddComponent<FaceCamera>();
        anger.SetActive(false);
        GameObject body = Make("Body", person, 0, 0, 0, name, 9);
        Box(body, 0.6f, 1.8f, 0.6f, true).center = new Vector3(0, 0.9f, 0);
        body.AddComponent<PeopleCollider>();
        return person;
    }

    /// <summary>
    /// Reads xz as x, z pairs at height 0 and links each node to the next through a one-element
    /// possibleNodes; the last node's list keeps its default. Example: Path(h, 1, 2, 3, 4) gives
    /// nodes at (1, 0, 2) and (3, 0, 4), the first pointing to the second. An odd count drops the
    /// last value.
    /// </summary>
    static GameObject[] Path (GameObject holder, params float[] xz) {
        GameObject[] nodes = new GameObject[xz.Length / 2];
        for (int i = 0; i < nodes.Length; i++) {
            nodes[i] = Make("Node", holder, xz[2 * i], 0, xz[2 * i + 1], "Node");
            nodes[i].AddComponent<Waypoint>();
            if (i > 0) {
                nodes[i - 1].GetComponent<Waypoint>().possibleNodes = new[] { nodes[i] };
            }
        }
        return nodes;
    }

    static Waypoint Way (GameObject node) => node.GetComponent<Waypoint>();

    // Ends in a final node, then a destroy node.
    static GameObject Exit (GameObject holder, params float[] xz) {
        GameObject[] nodes = Path(holder, xz);
        // Needs at least two points; with three, as the turn exits use, the first node is the
        // entry, the second final and the third destroy.
        Way(nodes[^2]).final = true;
        Way(nodes[^1]).destroy = true;
        return nodes[0];
    }

    // From the spawn to a red stop node, then a decision node: [left, forward, right].
    static GameObject[] Road (GameObject holder, float[] xz, params GameObject[] turns) {
        // Needs at least three points. The decision node's possibleNodes is replaced by the turns,
        // dropping any link Path made from it to a fourth point.
        GameObject[] nodes = Path(holder, xz);
        Way(nodes[1]).redLight = true;
        Way(nodes[2]).decision = true;
        Way(nodes[2]).possibleNodes = turns;
        return nodes;
    }

    /// <summary>
    /// Places the spawner at the root, turned yaw degrees about y (0 faces +z, 90 faces +x), with a
    /// 2 by 2 by 4 trigger raised 1. Timing and anger values are the same for every spawner; layer,
    /// chillOut and the car list come from the caller.
    /// </summary>
    static CarSpawner Spawner (string name, float x, float z, float yaw, int layer, bool chillOut, params CarChance[] cars) {
        GameObject go = Make(name, null, x, 0, z);
        go.transform.rotation = Quaternion.Euler(0, yaw, 0);
        Box(go, 2, 2, 4, true).center = new Vector3(0, 1, 0);
        CarSpawner spawner = go.AddComponent<CarSpawner>();
        spawner.startWait = 1;
        spawner.carsCount = 2;
        spawner.spawnWait = 3;
        spawner.waveWait = 6;
        spawner.myLayer = layer;
        spawner.anger = 150;
        spawner.alertShow = 50;
        spawner.angerRandomRange = 10;
        spawner.chillOut = chillOut;
        spawner.cars = cars;
        return spawner;
    }

    /// <summary>
    /// Every level shares one layout; only the quests change with n. The templates go under
    /// Prefabs, which is switched off at once, so they are not active in the hierarchy and the
    /// stub's physics and typed commands pass over them.
    /// </summary>
    static void BuildLevel (int n) {
        GameObject prefabs = Make("Prefabs", null, 0, -50, 0);
        prefabs.SetActive(false);
        GameObject sedan = Car("Sedan", prefabs, 3, false);
        GameObject taxi = Car("Taxi", prefabs, 3.2f, false);
        GameObject bus = Car("Bus", prefabs, 6, true);
        GameObject nerd = Person("Nerd", prefabs);
        GameObject grandma = Person("Grandma", prefabs);
        GameObject smoke = Make("Smoke", prefabs, 0, 0, 0);

        GameObject cam = Make("Main Camera", null, 0, 40, 0, "MainCamera");
        // Raised 40 and pitched 90 degrees, the camera looks straight down on the crossing; its
        // MainCamera tag is what Camera.main looks up.
        cam.transform.rotation = Quaternion.Euler(90, 0, 0);
        cam.AddComponent<Camera>();
        cam.AddComponent<FPSDisplay>();
        CameraGUI cameraGui = cam.AddComponent<CameraGUI>();
        cameraGui.stats = true;
        cameraGui.nextScene = "Menu";

        Controller controller = Make("GameController", null, -60, 0, 0, "GameController").AddComponent<Controller>();
        controller.smoke = smoke;
        controller.totalCarQuest.active = true;
        // Odd levels get a 60 s time quest with 3 cars and 2 people; even levels set 4 cars plus a
        // taxi quest and a nerd quest with goal 1 each. Level1 takes the first branch, Level2 the
        // second, and the car total quest is active in both.
        if (n % 2 == 1) {
            controller.timeQuest.active = true;
            controller.timeQuest.seconds = 60;
            controller.totalCarQuest.num = 3;
            controller.totalHumanQuest.active = true;
            controller.totalHumanQuest.num = 2;
        } else {
            controller.totalCarQuest.num = 4;
            controller.carQuests = new[] { new CarQuest { car = taxi, goalNum = 1 } };
            controller.humanQuests = new[] { new HumanQuest { human = nerd, goalNum = 1 } };
        }
        // ObjectPool looks templates up by name, so the spawnable types are Sedan, Taxi, Bus, Nerd
        // and Grandma.
        Make("Pool", null, -60, 0, 4).AddComponent<ObjectPool>().objectPrefabs = new[] { sedan, taxi, bus, nerd, grandma };
        GameObject audio = Make("AudioManager", null, -60, 0, 8, "AudioManager");
        AudioManager audioManager = audio.AddComponent<AudioManager>();
        // Two AudioSources on one object: the first added goes to effects, the second to music.
        audioManager.efxSource = audio.AddComponent<AudioSource>();
        audioManager.musicSource = audio.AddComponent<AudioSource>();
        audioManager.music = new[] { new AudioClip("music1"), new AudioClip("music2") };

        GameObject panel = Make("QuestPanel", null, -50, 20, 0);
        Anim(panel);
        Make("Title", panel, 0, 6, 0);
        GameObject hide = Make("Hide", panel, 8, 6, 0);
        Box(hide, 1, 1, 1);
        hide.AddComponent<HidePanel>();
        // Three quest slots at x -6, 0 and 6, each with two text meshes (Shade offset 0.1 from
        // Goal) and four icons that start hidden.
        for (int p = 1; p <= 3; p++) {
            GameObject quest = Make("Panel" + p, panel, (p - 2) * 6, 0, 0);
            GameObject texts = Make("Texts", quest, 0, -2, 0);
            Text(Make("Goal", texts, 0, 0, 0));
            Text(Make("Shade", texts, 0.1f, -0.1f, 0.1f));
            foreach (string icon in new[] { "Time", "Cars", "Humans", "Model" }) {
                Make(icon, quest, 0, 1, 0).SetActive(false);
            }
        }
        Make("Frame", panel, 0, 0, 0.5f);
        // Three stars above the slots at the same x spacing, hidden at first.
        for (int s = 1; s <= 3; s++) {
            Make("Star" + s, panel, (s - 2) * 6, 4, 0).SetActive(false);
        }
        QuestPanel questPanel = panel.AddComponent<QuestPanel>();

        // The control buttons stand at the root rather than under a panel, each with its own tag;
        // Back and Replay sit under holders tagged Back2 and Replay2, each with a frame.
        GameObject start = Button("Start", null, -42, 20, -8, "questPress", "Replay");
        GameObject close = Button("Close", null, -38, 20, -8, "closePress", "Close");
        GameObject pause = Button("Pause", null, -58, 20, 10, "ButtonPress", "Pause");
        GameObject pausePanel = Make("PausePanel", null, -50, 20, 10);
        Anim(pausePanel);
        pausePanel.AddComponent<PausePanel>();
        GameObject back2 = Make("Back2", null, -46, 20, 10, "Back2");
        Make("Frame", back2, 0, 0, 0.5f);
        GameObject back = Button("Back", back2, 0, 0, 0, "ButtonPress");
        GameObject replay2 = Make("Replay2", null, -42, 20, 10, "Replay2");
        Make("Frame", replay2, 0, 0, 0.5f);
        GameObject replay = Button("Replay", replay2, 0, 0, 0, "ButtonPress");
        GameObject mute = Button("Mute", null, -38, 20, 10, "ButtonPress");
        // Mute shows its On child; Off starts hidden.
        Make("On", mute, 0, 0, 0);
        Make("Off", mute, 0, 0, 0).SetActive(false);
        Make("TopPanel", null, 0, 30, 0, "TopPanel");
        start.AddComponent<QuestButton>().lght = panel;
        close.AddComponent<QuestButtonMenu>().lght = panel;
        PauseButton pauseButton = pause.AddComponent<PauseButton>();
        pauseButton.lght = pausePanel;
        pauseButton.back = back;
        pauseButton.mute = mute;
        pauseButton.replay = replay;
        back.AddComponent<BackButton>();
        replay.AddComponent<ReplayButton>();
        mute.AddComponent<MuteButton>();
        // Hidden only after PauseButton has taken its reference.
        pausePanel.SetActive(false);

        // Ground's box centre is offset back to the origin: (25, 0, 25) + (-25, -1, -25) = (0, -1,
        // 0), so the 120-wide slab's top face lies at y -0.5.
        GameObject ground = Make("Ground", null, 25, 0, 25, "Ground");
        Box(ground, 120, 1, 120).center = new Vector3(-25, -1, -25);
        GameObject crossroad = Make("Crossroad", null, 0, 0, 0);
        // A trigger over the crossing, spanning x and z from -4 to 4 and y from 0 to 2.
        Box(crossroad, 8, 2, 8, true).center = new Vector3(0, 1, 0);
        crossroad.AddComponent<CrossRoadCollider>();

        // Right-hand traffic round a crossing at the origin: cars come from the west (z -2) and
        // from the south (x 2); people cross the north road at z 14.
        GameObject nodes = Make("Nodes", null, 0, 0, 0);
        // The north and east exits start with their final node: north runs (2, 20) to (2, 34),
        // east (20, -2) to (34, -2).
        GameObject north = Exit(nodes, 2, 20, 2, 34);
        GameObject east = Exit(nodes, 20, -2, 34, -2);
        // The west road runs from (-37, -2) through its stop node at x -8 to the decision at -4;
        // left turns north through (1, 1), forward reuses the east exit, right turns south to (-2,
        // -34). Only this road's nodes are kept, for the demo car.
        GameObject[] west = Road(nodes, new float[] { -37, -2, -8, -2, -4, -2 }, Exit(nodes, 1, 1, 2, 20, 2, 34), east, Exit(nodes, -1, -5, -2, -20, -2, -34));
        // The south road mirrors it along x 2: stop at z -8, decision at -4, left to the west end
        // (-34, 2), forward into the north exit, right to the east end (34, -2).
        Road(nodes, new float[] { 2, -37, 2, -8, 2, -4 }, Exit(nodes, -1, 1, -20, 2, -34, 2), north, Exit(nodes, 5, -1, 20, -2, 34, -2));
        // A footpath across the north road at z 14 from x -10 to 16: the node at x -6 is a traffic
        // node with a red light, the node at x 10 is final and the one at 16 destroy.
        GameObject[] walk = Path(nodes, -10, 14, -6, 14, 6, 14, 10, 14, 16, 14);
        Way(walk[1]).trafficNode = true;
        Way(walk[1]).redLight = true;
        Way(walk[3]).final = true;
        Way(walk[4]).destroy = true;

        // Each spawner stands 3 units behind its road's first node, facing along it: CarsWest at x
        // -40 faces +x, CarsSouth at z -40 faces +z. West sends only forward; south sends left and
        // forward and has chillOut set.
        Spawner("CarsWest", -40, -2, 90, 8, false, new CarChance { car = sedan, chance = 3 }, new CarChance { car = taxi, chance = 1 }, new CarChance { car = bus, chance = 1 }).forward = true;
        CarSpawner south = Spawner("CarsSouth", 2, -40, 0, 8, true, new CarChance { car = sedan, chance = 2 }, new CarChance { car = taxi, chance = 1 });
        south.left = true;
        south.forward = true;
        // A second trigger on the south spawner, the same size, watching layer 8.
        GameObject check = Make("SpawnCheck", south.gameObject, 0, 0, 0);
        Box(check, 2, 2, 4, true).center = new Vector3(0, 1, 0);
        check.AddComponent<SpawnCheck>().myLayer = 8;
        // The people spawner stands 3 units before the footpath's first node at x -10, turned to
        // face +x.
        GameObject people = Make("People", null, -13, 0, 14);
        people.transform.rotation = Quaternion.Euler(0, 90, 0);
        Box(people, 1, 2, 1, true).center = new Vector3(0, 1, 0);
        HumanSpawner humans = people.AddComponent<HumanSpawner>();
        humans.startWait = 2;
        humans.carsCount = 1;
        humans.spawnWait = 4;
        humans.waveWait = 10;
        humans.anger = 90;
        humans.alertShow = 30;
        // HumanChance keeps its object in a field named car, here holding a person.
        humans.people = new[] { new HumanChance { car = nerd, chance = 1 }, new HumanChance { car = grandma, chance = 1 } };

        // A still copy of the sedan template placed by hand, renamed Demo and tagged Player, so
        // its tag no longer matches the template name and a command reaches it as Demo. Its AI
        // starts on the west road's spawn node with maxSpeed 0, and the camera GUI is given it.
        GameObject demo = Object.Instantiate(sedan, new Vector3(-20, 0, 20), Quaternion.identity);
        demo.name = "Demo";
        demo.tag = "Player";
        AI demoAi = demo.GetComponent<AI>();
        demoAi.maxSpeed = 0;
        demoAi.curNode = west[0];
        demoAi.wp = Way(west[0]);
        cameraGui.AI = demo;
    }
}
