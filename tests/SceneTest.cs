using System;
using System.IO;
using UnityEngine;
using Xunit;

// The engine stand-in's world is global, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from a freshly loaded main scene, with its own settings file and a seeded
/// random generator, and fails if game code threw during the test.
/// </summary>
public abstract class SceneTest : IDisposable
{
    protected static readonly string PrefsFile = Path.Combine(Path.GetTempPath(), "side-shooter-tests-prefs.txt");
    protected MainScene S;

    protected IGameController Game { get { return S.Game; } }
    protected IPlayerController Player { get { return S.Player; } }

    protected SceneTest()
    {
        File.Delete(PrefsFile);
        PlayerPrefs.FilePath = PrefsFile;
        UnityEngine.Random.InitState(7);
        S = MainScene.Build();
        Frames(1);
    }

    protected static void Frames(int count)
    {
        for (int i = 0; i < count; i++)
        {
            EngineHost.Frame(1f / 60);
        }
    }

    protected static void Run(float seconds)
    {
        Frames((int)Math.Round(seconds * 60));
    }

    /// <summary>Presses a key for one frame, then releases it for one frame.</summary>
    protected static void Tap(KeyCode key)
    {
        Input.PressKey(key);
        Frames(1);
        Input.ReleaseKey(key);
        Frames(1);
    }

    /// <summary>Starts a game from the home screen and waits out the title card and the fall to the floor.</summary>
    protected void StartStage1()
    {
        MainScene.Click(S.StartButton);
        Run(4.5f);
    }

    public void Dispose()
    {
        Assert.Empty(EngineHost.Errors);
    }
}
