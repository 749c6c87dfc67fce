// The start: does the engine's part. Sets the data folder, registers the scene builders, loads the
// first scene (or the one named on the command line), runs the frame loop and quits.
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    /// <summary>Usage: Host [scene] [frames] [stage index]</summary>
    public static int Main(string[] args)
    {
        var dataDir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
        if (string.IsNullOrEmpty(dataDir)) dataDir = System.IO.Path.Combine(Environment.CurrentDirectory, "savedata");
        System.IO.Directory.CreateDirectory(dataDir);
        Application.SetPersistentDataPath(dataDir);
        Scenes.Register();

        var scene = args.Length > 0 ? args[0] : Scenes.First;
        var frames = args.Length > 1 ? int.Parse(args[1]) : 300;
        if (args.Length > 2) Scenes.Stage = int.Parse(args[2]);

        SceneManager.LoadScene(scene);
        for (int i = 0; i < frames; i++) EngineLoop.RunFrame(1f / 30f);
        EngineLoop.Quit();
        return 0;
    }
}
