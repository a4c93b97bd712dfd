/*
 * Runs the example scenes through Host frame by frame and checks the game's behaviour. Each test
 * loads a scene, queues keys or calls button handlers, runs a counted number of frames, and then
 * reads positions, which camera and listener are on, the scene name and the sound lines caught
 * from the console. At the default 60 frames a second, 30 frames are half a second, so timing
 * checks bracket each delay between a frame count just short of it and one just past it. Host
 * keeps the world in static fields, so the tests run one at a time.
 */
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
        // xUnit makes a new instance for each test, so each test counts sounds only in its own
        // writer.
        Console.SetOut(output);
    }

    /// <summary>
    /// Loads the scene that example/ registers, then runs the frame in which its scripts start.
    /// </summary>
    static void Load(string scene)
    {
        Scenes.Register();
        SceneManager.LoadScene(scene);
        // In the first frame the pending load removes all objects except kept ones and their
        // children, then builds the new scene. The second frame runs Start and Update of the new
        // scripts.
        Run(2);
    }

    static void Run(int frames)
    {
        for (int i = 0; i < frames; i++) {
            Host.Frame();
        }
    }

    /// <summary>
    /// The key is down for the given frames, then up for one.
    /// </summary>
    static void Hold(KeyCode key, int frames)
    {
        // GetKeyDown is true only in the first of the frames, and GetKeyUp only in the frame after
        // them.
        Host.QueueKey(key, true);
        Run(frames);
        Host.QueueKey(key, false);
        Run(1);
    }

    static void Press(KeyCode key)
    {
        // No up is queued, so GetKeyUp never becomes true for this key.
        Host.QueueKey(key, true);
        Run(1);
    }

    static GameObject Obj(string name) => Host.Objects.First(o => o.name == name);

    static T Get<T>(string name) => Obj(name).GetComponent<T>();

    static Vector3 At(string name) => Obj(name).transform.position;

    /// <summary>
    /// Keeps the object's height and moves it only in x and z.
    /// </summary>
    static void Place(string name, float x, float z) => Obj(name).transform.position = new Vector3(x, At(name).y, z);

    static GameManager Manager => Get<GameManager>("GameManager");

    static void AssertControlled(string name)
    {
        // Exactly one camera and one listener may be on, both on the named piece.
        Assert.Same(Get<GameCharacterController>(name), Manager.currentCharacter);
        Assert.Equal(name, Assert.Single(Host.Objects, o => o.GetComponent<Camera>()?.enabled == true).name);
        Assert.Equal(name, Assert.Single(Host.Objects, o => o.GetComponent<AudioListener>()?.enabled == true).name);
    }

    int Sounds(string name) => output.ToString().Split('\n').Count(l => l.Trim() == "sound: " + name);

    /// <summary>
    /// The click sound plays at once; what the button does follows half a second later, not before.
    /// </summary>
    void ClickThenHalfASecond(Action click, Func<bool> done)
    {
        click();
        Assert.Equal(1, Sounds("click"));
        // 29 frames are just under half a second and 32 just over, so the action has to land in
        // frames 30 to 32.
        Run(29);
        Assert.False(done());
        Run(3);
        Assert.True(done());
    }

    [Fact]
    public void NewGame_LoadsIntroHalfASecondLater()
    {
        Load("MainMenu");
        ClickThenHalfASecond(Get<MainMenuController>("MainMenu").OnNewGame, () => Host.SceneName == "Intro");
    }

    [Fact]
    public void Quit_QuitsHalfASecondLater()
    {
        Load("MainMenu");
        ClickThenHalfASecond(Get<MainMenuController>("MainMenu").OnQuit, () => Host.HasQuit);
    }

    [Fact]
    public void Begin_LoadsLevel1HalfASecondLater()
    {
        Load("Intro");
        ClickThenHalfASecond(Get<IntroController>("Intro").OnBegin, () => Host.SceneName == "Level1");
    }

    [Fact]
    public void LevelStart_ControlsFullPieceAtStartMarker()
    {
        Load("Level1");
        // y = 1 is half the full piece's size of 2, standing on the ground.
        Assert.Equal(new Vector3(At("Start").x, 1, At("Start").z), At("Full"));
        AssertControlled("Full");
        Assert.All(Host.Objects.Select(o => o.GetComponent<GameCharacterController>()).Where(c => c != null),
            c => Assert.NotNull(c.collideWithSelfDelegate));
    }

    [Fact]
    public void Move_KeysMoveAndFaceThePiece_UntilReleasedOrADoorIsInTheWay()
    {
        Load("Level1");
        Hold(KeyCode.W, 30);
        // 30 frames of 1/60 s at 500/60 ≈ 8.33 units a second: 30 × 500 / 3600 ≈ 4.167.
        Assert.Equal(30 * 500f / 3600, At("Full").z, 3);
        Assert.Equal(0, At("Full").x, 3);
        Assert.Equal(1, Obj("FullBody").transform.forward.x, 3);
        // With W released, 10 more frames leave z where it was.
        Run(10);
        Assert.Equal(30 * 500f / 3600, At("Full").z, 3);

        // Half a second at 30 frames a second goes as far back.
        Host.frameTime = 1.0 / 30;
        Hold(KeyCode.S, 15);
        // frameTime is static, so it is restored at once before any later frame or test uses it.
        Host.frameTime = 1.0 / 60;
        Assert.Equal(0, At("Full").z, 3);

        Hold(KeyCode.W, 120);
        // Door1 spans z 11.75 to 12.25 and Full is 2 deep, so Full halts once one more step of
        // about 0.139 would take its centre past 10.75.
        Assert.InRange(At("Full").z, 10.6f, 10.75f);
    }

    [Fact]
    public void Split_FullIntoHalves_HalfIntoQuarters_QuarterNot()
    {
        Load("Level1");
        var start = At("Full");
        Press(KeyCode.T);
        Assert.Equal(start + new Vector3(0, -1, -1.5f), At("Half1"));
        Assert.Equal(start + new Vector3(0, -1, 1.5f), At("Half2"));
        Assert.False(Obj("Full").activeSelf);
        AssertControlled("Half1");
        Assert.Equal(1, Sounds("split"));

        Press(KeyCode.T);
        Assert.Equal(At("Half1") + new Vector3(0, 0, -1.5f), At("Quarter1"));
        Assert.Equal(At("Half1") + new Vector3(0, 0, 1.5f), At("Quarter2"));
        Assert.False(Obj("Half1").activeSelf);
        AssertControlled("Quarter1");

        // A quarter does not split: Quarter3 stays off and the split count stays at 2.
        Press(KeyCode.T);
        Assert.False(Obj("Quarter3").activeSelf);
        AssertControlled("Quarter1");
        Assert.Equal(2, Sounds("split"));
    }

    [Fact]
    public void Switch_PassesControlToTheNextPiece()
    {
        Load("Level1");
        Press(KeyCode.T);
        Press(KeyCode.Y);
        AssertControlled("Half2");
        Assert.Equal(1, Sounds("switch"));
    }

    [Fact]
    public void Switch_SkipsPiecesOutOfTheWorld_AndWrapsAfterQuarter4()
    {
        Load("Level1");
        Press(KeyCode.T);
        Press(KeyCode.T);
        Press(KeyCode.Y);
        AssertControlled("Quarter2");
        // Half1, Full, Quarter3 and Quarter4 are off here, so from Quarter2 control reaches Half2.
        Press(KeyCode.Y);
        AssertControlled("Half2");
    }

    [Fact]
    public void Join_HalvesMakeTheFull_QuartersMakeAFreeHalf()
    {
        Load("Level1");
        Press(KeyCode.T);
        // The halves start 3 apart and are 1.4 deep, leaving a 1.6 gap, which 12 steps of about
        // 0.139 (1.67 in total) close.
        Hold(KeyCode.W, 12);
        AssertControlled("Full");
        Assert.Equal((At("Half1") + At("Half2")) * 0.5f, At("Full"));
        Assert.False(Obj("Half1").activeSelf || Obj("Half2").activeSelf);
        Assert.Equal(1, Sounds("join"));

        Press(KeyCode.T);
        Press(KeyCode.T);
        // The quarters are 3 apart and 1 deep, leaving a 2.0 gap; 15 steps cover about 2.08.
        Hold(KeyCode.W, 15);
        AssertControlled("Half1");
        Assert.Equal((At("Quarter1") + At("Quarter2")) * 0.5f, At("Half1"));
        Assert.False(Obj("Quarter1").activeSelf || Obj("Quarter2").activeSelf);
        // The join leaves the other half where it was.
        Assert.True(Obj("Half2").activeSelf);
        Assert.Equal(2, Sounds("join"));
    }

    [Fact]
    public void Join_PiecesOfDifferentSizesOnlyStop()
    {
        Load("Level1");
        Press(KeyCode.T);
        Press(KeyCode.Y);
        Press(KeyCode.T);
        // Quarter1 starts 1.5 ahead of Half1, with 0.3 between their faces, so walking back is
        // stopped before their half-depths (0.5 + 0.7 = 1.2) meet.
        Hold(KeyCode.S, 10);
        AssertControlled("Quarter1");
        Assert.True(At("Quarter1").z > At("Half1").z + 1.2f);

        Press(KeyCode.Y);
        Press(KeyCode.Y);
        // Half1 walks into the quarter, but differing sizes give no join.
        Hold(KeyCode.W, 5);
        AssertControlled("Half1");
        Assert.True(Obj("Quarter1").activeSelf);
        Assert.Equal(0, Sounds("join"));
    }

    [Fact]
    public void Button_PressesOnceAndOpensItsDoor()
    {
        Load("Level1");
        // Full's front face is at z = 7 and the button's back face at 7.5, so it hits the button
        // within a few steps.
        Place("Full", -5, 6);
        Hold(KeyCode.W, 20);
        Run(60);
        // 0.5 plus the −0.4 press offset.
        Assert.Equal(0.1f, At("Button").y, 5);
        // 1.5 plus the door's open height of 3.
        Assert.Equal(4.5f, At("Door1").y);
        Assert.Equal(1, Sounds("Button"));
        Assert.Equal(1, Sounds("Door1"));
    }

    [Fact]
    public void Door_StaysShutWhileAnyEntryIsOff_OpensOnTheLast()
    {
        Load("Level1");
        var door = Get<DoorController>("Door1");
        // A separate entry that stays off keeps the door shut even after the button press.
        var other = new GameObject("Other");
        door.SetActivationState(other, false);
        Place("Full", -5, 6);
        Hold(KeyCode.W, 5);
        Run(60);
        Assert.Equal(1.5f, At("Door1").y);

        door.SetActivationState(other, true);
        // 62 frames is just over the door's one-second open time.
        Run(62);
        Assert.Equal(4.5f, At("Door1").y);
    }

    [Fact]
    public void ToggleButton_PressesWhileEntered_ReleaseLeavesItsDoorRaised()
    {
        Load("Level1");
        // Full's front face is at 15.5 and the trigger spans 17 to 19; 15 steps (about 2.08) carry
        // it in, and 20 steps back carry it out again.
        Place("Full", 5, 14.5f);
        Hold(KeyCode.W, 15);
        Run(30);
        Assert.Equal(0.1f, At("ToggleButton").y, 5);
        Hold(KeyCode.S, 20);
        Run(60);
        Assert.Equal(0.5f, At("ToggleButton").y);
        Assert.Equal(4.5f, At("Door2").y);
        Assert.False(Get<DoorController>("Door2").IsReady());
        Assert.Equal(1, Sounds("ToggleButton"));
    }

    [Fact]
    public void DoorStop_FirstEntryRaisesItsDoor()
    {
        Load("Level1");
        // Full's front face starts on the trigger's near face at 22.5, and walking forward takes
        // it inside.
        Place("Full", 0, 21.5f);
        Hold(KeyCode.W, 5);
        Run(62);
        Assert.Equal(4.5f, At("Door3").y);
        Assert.Equal(1, Sounds("Door3"));
    }

    [Fact]
    public void Instructions_ShowOnEntry_HideOnSpace_GameOverReturnsToMainMenu()
    {
        Load("Level1");
        var panel = Get<GameInstructionController>("InstructionPanel");
        // Full's front face moves from 1 to about 3.78, into the Hint trigger, which begins at
        // 3.5.
        Hold(KeyCode.W, 20);
        Run(30);
        Assert.Equal(new Vector3(0, 5, 0), At("InstructionPanel"));
        Assert.StartsWith("W A S D move.", panel.instructionTextObject.text);
        Assert.Equal("Space: continue", panel.buttonTextObject.text);
        Press(KeyCode.Space);
        Run(35);
        Assert.False(panel.gameObject.activeSelf);

        // Its front face lands on the GameOver trigger's near face at 30.5.
        Place("Full", 0, 29.5f);
        Hold(KeyCode.W, 5);
        Assert.Equal("You made it through!", panel.instructionTextObject.text);
        Assert.Equal("Space: main menu", panel.buttonTextObject.text);
        Press(KeyCode.Space);
        Run(29);
        Assert.Equal("Level1", Host.SceneName);
        Run(3);
        Assert.Equal("MainMenu", Host.SceneName);
        // panel still refers to the Level1 object, which the load took out of the world; its
        // button text reads the default again.
        Assert.Equal("Space: continue", panel.buttonTextObject.text);
    }

    [Fact]
    public void ToMainMenu_LoadsMainMenu()
    {
        Load("Level1");
        Get<GameplayManager>("GameplayManager").OnToMainMenu();
        Run(1);
        Assert.Equal("MainMenu", Host.SceneName);
    }

    [Fact]
    public void Bobbing_RisesAndSinksWithoutEnd_FollowingThePiece()
    {
        Load("Level1");
        // Frame counts add up: 90, 181 and 272 frames after the load give top, bottom and top
        // again, for the question mark and Full's body alike.
        foreach (var (frames, y) in new[] { (90, 1), (91, 0), (91, 1) }) {
            Run(frames);
            Assert.Equal(2f + y, At("QuestionMark").y);
            Assert.Equal(1f + y, At("FullBody").y);
        }

        Hold(KeyCode.D, 30);
        Assert.Equal(At("Full").x, At("FullBody").x);
        Assert.InRange(At("FullBody").y, 1, 2);
    }

    [Fact]
    public void Animations_OneHelperKeptAcrossLoads_EndOnExactlyTheEndState()
    {
        Load("MainMenu");
        var helper = Get<AnimationHelper>("AnimationHelper");
        Load("Intro");
        Load("Level1");
        // Each scene builds an AnimationHelper object, yet after two more loads only the first one
        // is in the world.
        Assert.Same(helper, Assert.Single(Host.Objects.Select(o => o.GetComponent<AnimationHelper>()), h => h != null));

        float last = 0;
        bool finished = false;
        // 0.25 s is 15 frames: after 14 frames t is still below 1, and after 16 it is exactly 1
        // and the finish callback has run.
        AnimationHelper.Animate(Time.time, 0.25f, t => last = t, () => finished = true);
        Run(14);
        Assert.True(last < 1);
        Run(2);
        Assert.Equal(1f, last);
        Assert.True(finished);
    }
}
