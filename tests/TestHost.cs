using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts scenes the way the host does, on a data folder of the tests' own.</summary>
public static class TestHost
{
    public static readonly string DataDir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

    [System.Runtime.CompilerServices.ModuleInitializer]
    internal static void Init()
    {
        Directory.CreateDirectory(DataDir);
        Application.SetPersistentDataPath(DataDir);
        Scenes.Register();
        // GlobalStatsManager seeds Random from the clock once; each scene starts from the same draws instead.
        foreach (var (name, build) in new (string, Action)[] { ("MainMenu", MainMenuScene.Build), ("Gameplay", GameplayScene.Build), ("Cutscene", CutsceneScene.Build) })
            SceneManager.RegisterSceneBuilder(name, () =>
            {
                System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(GlobalStatsManager).TypeHandle);
                UnityEngine.Random.InitState(1);
                build();
            });
    }

    public static void Load(string scene, int frames = 1)
    {
        SceneManager.LoadScene(scene);
        Frames(frames);
    }

    public static void Frames(int count, float dt = 1f / 30f)
    {
        for (int i = 0; i < count; i++) EngineLoop.RunFrame(dt);
    }
}
