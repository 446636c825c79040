using System;
using System.IO;
using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;

// The engine stand-in is static: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Play {
    // A new run of the game at the Menu, with the first random draws fixed.
    public static void Start (int seed = 1) {
        Engine.Reset();
        Scenes.Register();
        UnityEngine.Random.InitState(seed);
        Engine.LoadScene("Menu");
    }

    public static void Level (int n, int seed = 1) {
        Start(seed);
        PlayerPrefs.SetInt("CurrentLevel", n);
        Engine.LoadScene("Level" + n);
        Engine.Frame();
    }

    // Types the commands; returns what the game printed.
    public static string Run (params string[] commands) {
        TextWriter console = Console.Out;
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        try {
            foreach (string command in commands) {
                Device.Run(command);
            }
        } finally {
            Console.SetOut(console);
        }
        return output.ToString();
    }

    public static GameObject[] All (string name) => Engine.objects.Where(o => o.name == name && o.activeInHierarchy).ToArray();
    public static GameObject Find (string name) => All(name).FirstOrDefault();
    public static T Get<T> (string name) where T : class => Find(name).GetComponent<T>();
    public static string Text (GameObject o) => o.GetComponentInChildren<TextMesh>().text;

    public static AI[] Cars () => Engine.behaviours.OfType<AI>().Where(a => a.gameObject.activeInHierarchy && a.name != "Demo").ToArray();
    public static AI CarAt (float x, float z) => Cars().FirstOrDefault(a => Vector3.Distance(a.transform.position, new Vector3(x, 0, z)) < 0.5f);

    // The click command for that object: its name and its place among the active ones so named.
    public static string Click (GameObject o) => "click " + o.name + " " + (Array.IndexOf(All(o.name), o) + 1);

    // Waits in steps of a tenth of a second until the condition holds, for at most the seconds given.
    public static bool Until (Func<bool> condition, float seconds) {
        for (int i = 0; i < seconds * 10 && !condition(); i++) {
            Run("wait 0.1");
        }
        return condition();
    }
}
