// The start: registers the scenes, loads scene 0 and hands each line of standard input to the
// device until input ends.
using System;
using StandIn;

public static class Program {
    public static void Main () {
        Scenes.Register();
        UnityEngine.Random.InitState(1);
        Engine.LoadScene(Engine.SceneName(0));
        string line;
        while ((line = Console.ReadLine()) != null) {
            Console.WriteLine("> " + line);
            Device.Run(line);
        }
    }
}
