using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The stand-in's world is static: one test at a time, each from a freshly loaded scene.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    readonly StringWriter output = new StringWriter();

    public GameTests()
    {
        Console.SetOut(output);
    }

    /// <summary>
    /// Loads the scene that example/ registers, then runs the frame in which its scripts start.
    /// </summary>
    static void Load(string scene)
    {
        Scenes.Register();
        SceneManager.LoadScene(scene);
        Run(2);
    }

    static void Run(int frames)
    {
        for (int i = 0; i < frames; i++) {
            Host.Frame();
        }
    }

    static T Get<T>(string name) => Host.Objects.First(o => o.name == name).GetComponent<T>();

    int Sounds(string name) => output.ToString().Split('\n').Count(l => l.Trim() == "sound: " + name);

    [Fact]
    public void NewGame_LoadsIntroHalfASecondLater()
    {
        Load("MainMenu");
        Get<MainMenuController>("MainMenu").OnNewGame();
        Assert.Equal(1, Sounds("click"));
        Run(29);
        Assert.Equal("MainMenu", Host.SceneName);
        Run(3);
        Assert.Equal("Intro", Host.SceneName);
    }
}
