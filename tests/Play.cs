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
}
