/*
 * Helpers that every test reaches through using static World: they load scenes, step the engine,
 * hold keys, find objects and capture what scripts log and whether they quit. The static
 * constructor adds Example.Build to SceneManager.sceneLoaded, so it receives each scene as it
 * loads. All tests share one engine, scene and input state, which is why parallel runs are turned
 * off.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The example's scenes, run frame by frame as the example runs them.
static class World
{
    static World() => SceneManager.sceneLoaded += Example.Build;

    public static void Load(string scene) {
        foreach (var key in Enum.GetValues<Key>()) Keyboard.current[key].isPressed = false;
        Run(1);
        SceneManager.LoadScene(scene);
        Run(2);
    }

    public static void Run(int frames) {
        for (var i = 0; i < frames; i++) Engine.Tick(1 / 60f);
    }

    public static void Hold(Key key, int frames) {
        Keyboard.current[key].isPressed = true;
        Run(frames);
        Keyboard.current[key].isPressed = false;
        // Hold takes frames + 1 frames in all, so Hold(Key.E, 1) is one frame pressed and one
        // released.
        Run(1);
    }

    public static GameObject Find(string name) => Example.Find(name);
    public static T Find<T>(string name) => Find(name).GetComponent<T>();
    public static Transform Player => Sandman.Instance.transform;
    public static string Scene => SceneManager.GetActiveScene().name;
    public static T Field<T>(object target, string name) => (T)target.GetType().GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(target);

    // What the scripts log while the action runs.
    public static string Log(Action action) {
        var output = Console.Out;
        var log = new StringWriter();
        Console.SetOut(log);
        try { action(); } finally { Console.SetOut(output); }
        return log.ToString();
    }

    public static bool Quits(Action action) {
        var quit = false;
        Action onQuit = () => quit = true;
        Application.quitting += onQuit;
        action();
        Application.quitting -= onQuit;
        return quit;
    }
}
