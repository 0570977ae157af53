/*
 * xUnit tests that drive the game through the engine's static state, one test at a time. The
 * constructor resets the held keys and the quit flag before loading scene 0. Press holds a key for
 * one frame and then runs on for a given time. The helpers find the player, the steps and the
 * controller by searching the running scene. Most checks read positions, step colours, Layout
 * claims and the name of the scene built last.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts the game as the example does: its scenes, scene 0 loaded, two frames run.</summary>
public class GameTests
{
    /// <summary>
    /// Tests share static state (the object list, held keys and the requested scene), which is why
    /// parallel runs are switched off at assembly level and this constructor resets what it can.
    /// </summary>
    public GameTests()
    {
        Scenes.Setup();
        Input.Held.Clear();
        Application.QuitRequested = false;
        SceneManager.LoadScene(0);
        // The first frame builds the requested scene at its end; the second runs Start and the
        // first Update.
        Run(0.04f);
    }

    private static void Run(float seconds)
    {
        // Frames are counted by adding 0.02 each time, so 0.04 gives exactly two frames, 0.02
        // gives one and 0 gives none.
        for (float time = 0f; time < seconds; time += Time.deltaTime) Application.RunFrame();
    }

    private static void Press(KeyCode key, float seconds = 3f)
    {
        // GetKeyDown sees only keys added since the last frame, so holding the key for exactly one
        // frame gives a single press.
        Input.Held.Add(key);
        Application.RunFrame();
        Input.Held.Clear();
        Run(seconds);
    }

    /// <summary>
    /// Single throws unless exactly one Player is live, so each use also checks the player count.
    /// </summary>
    private static Transform Player => Object.FindObjectsOfType<Player>().Single().transform;

    private static Step[] Steps => Object.FindObjectsOfType<Step>();

    /// <summary>
    /// The exact float match relies on steps sitting at whole-number x and z.
    /// </summary>
    private static Step StepAt(int x, int z) => Steps.Single(s => s.transform.position.x == x && s.transform.position.z == z);

    private static GameController Controller => Object.FindObjectsOfType<GameController>().Single();

    /// <summary>
    /// Each axis is compared within 0.01, to allow for drift from the physics step.
    /// </summary>
    private static void At(float x, float y, float z, Transform t)
    {
        Assert.Equal(x, t.position.x, 0.01f);
        Assert.Equal(y, t.position.y, 0.01f);
        Assert.Equal(z, t.position.z, 0.01f);
    }

    /// <summary>
    /// The distance is measured on the ground plane only, with height ignored.
    /// </summary>
    private static float Distance(Transform a, Transform b) => Vector2.Distance(new Vector2(a.position.x, a.position.z), new Vector2(b.position.x, b.position.z));

    [Fact]
    public void Start_BuildsLevelOneAndStandsThePlayerOnTheTopStep()
    {
        // Steps fill the cells of a 5 by 5 grid where x + z >= 0, each at height x + z: that is 15
        // steps, with the top one at (2, 4, 2).
        var pyramid = from x in Enumerable.Range(-2, 5) from z in Enumerable.Range(-2, 5) where x + z >= 0 select new Vector3(x, x + z, z);
        Assert.Equal(pyramid.OrderBy(p => p.x).ThenBy(p => p.z), Steps.Select(s => s.transform.position).OrderBy(p => p.x).ThenBy(p => p.z));
        Assert.All(Steps, s => Assert.Equal(SideColor.Blue, s.Color));
        // The player stands one unit above the centre of the top step, which is at height 4.
        At(2f, 5f, 2f, Player);
        Assert.True(Player.GetComponent<Mover>().CanMove);
        // As the Layout test below expects, claims match by x and z, so a query at y 0 finds the
        // top step.
        Assert.True(Layout.IsClaimed(new Vector3(2f, 0f, 2f)));
    }

    [Fact]
    public void Hop_LandsOnTheNextStepAndClaimsIt()
    {
        // From (2, 5, 2), S lands the player one step toward -z and one level lower, at (2, 4, 1).
        Press(KeyCode.S);
        At(2f, 4f, 1f, Player);
        Assert.True(Layout.IsClaimed(new Vector3(2f, 0f, 1f)));
        Assert.False(Layout.IsClaimed(new Vector3(2f, 0f, 2f)));

        Press(KeyCode.W);
        At(2f, 5f, 2f, Player);
    }

    [Fact]
    public void Landing_FlipsTheStepsTop_AndOnACyclingLevelFlipsItBack()
    {
        // The Cheat test expects every step to be red after P, which is level two's first top
        // colour; only one frame follows the press.
        Press(KeyCode.P, 0.02f);
        Press(KeyCode.S);
        Assert.Equal(SideColor.Yellow, StepAt(2, 1).Color);
        Assert.Equal(SideColor.Red, StepAt(2, 2).Color);

        // Yellow is the last top colour of this cycling level, so one more landing on the same
        // step wraps it back to red.
        Press(KeyCode.Space);
        Assert.Equal(SideColor.Red, StepAt(2, 1).Color);
    }

    [Fact]
    public void EveryStepInTheVictoryColor_BuildsTheNextLevel_ThenWins()
    {
        Press(KeyCode.S);
        // Steps are triggered directly, without hops. From Blue they reach Yellow, level one's
        // victory colour; the step already yellow from the hop stays yellow, because colours stop
        // at the last one on a non-cycling level.
        foreach (Step step in Steps) step.Trigger();
        Run(0.04f);
        // Level two rebuilds the same 15-step pyramid in Red, its first top colour, and puts the
        // player back on top.
        Assert.Equal(15, Steps.Length);
        Assert.All(Steps, s => Assert.Equal(SideColor.Red, s.Color));
        At(2f, 5f, 2f, Player);

        // Standard error is captured because Send writes a script's exceptions there instead of
        // throwing them; the empty string shows that the switch to Win raised none.
        var errors = new System.IO.StringWriter();
        System.IO.TextWriter stderr = Console.Error;
        Console.SetError(errors);
        foreach (Step step in Steps) step.Trigger();
        Application.RunFrame();
        Console.SetError(stderr);
        Assert.Equal("Win", Scenes.Current);
        Assert.Equal("", errors.ToString());
    }

    [Fact]
    public void NextColor_StaysAtTheLast_CyclesOnACyclingLevel_AndLeavingTheVictoryColorUncountsIt()
    {
        // On level one, Blue goes to Yellow, and a second trigger leaves the step at Yellow.
        Step first = StepAt(0, 0);
        first.Trigger();
        first.Trigger();
        Assert.Equal(SideColor.Yellow, first.Color);

        Press(KeyCode.P, 0.02f);
        Step[] steps = Steps;
        steps[0].Trigger();
        // steps[0] enters Yellow and then leaves it. The Game check below therefore passes only if
        // leaving the victory colour lowers the count of finished steps.
        steps[0].Trigger();
        Assert.Equal(SideColor.Red, steps[0].Color);
        // Every step but steps[0] ends at Yellow, so one step is still missing.
        foreach (Step step in steps.Skip(1)) step.Trigger();
        Application.RunFrame();
        Assert.Equal("Game", Scenes.Current);

        // One more trigger turns steps[0] back to Yellow, which completes the board, and the next
        // frame loads Win.
        steps[0].Trigger();
        Application.RunFrame();
        Assert.Equal("Win", Scenes.Current);
    }

    [Fact]
    public void HopOffThePyramid_Loses()
    {
        // From the top corner, D hops the player off the pyramid, and 3 seconds is long enough for
        // the fall to end the game.
        Press(KeyCode.D);
        Assert.Equal("Lose", Scenes.Current);
    }

    [Fact]
    public void Snakey_AppearsAfterItsDelay_ComesNearer_AndItsTouchLoses()
    {
        // Setting the slime limit to 0 leaves the Snakey as the only enemy that can end the game.
        Controller.Levels[0].MaximumSlimes = 0;
        Press(KeyCode.S);
        // About 3 seconds after the hop, exactly one Snakey must be live.
        Run(3f);
        Transform snakey = Object.FindObjectsOfType<Snakey>().Single().transform;
        float start = Distance(snakey, Player), nearest = start;
        // The loop runs at most 3000 frames (60 seconds) and stops as soon as the scene changes.
        for (int frame = 0; frame < 3000 && Scenes.Current == "Game"; frame++)
        {
            nearest = Math.Min(nearest, Distance(snakey, Player));
            Application.RunFrame();
        }
        Assert.True(nearest < start);
        Assert.Equal("Lose", Scenes.Current);
    }

    [Fact]
    public void Slime_AppearsAboveTheFreeTopStep_HopsDown_AndIsRemovedOnceItFallsOff()
    {
        Controller.Levels[0].MaximumSnakeys = 0;
        // The player's death mask is cut down to the Death layer, so touching the slime cannot end
        // the game while it is watched.
        Player.GetComponent<Mover>().DeathLayer = 1 << Scenes.Death;
        Press(KeyCode.S);
        Run(2.1f);
        Slime slime = Object.FindObjectsOfType<Slime>().Single();
        // The player has left the top step, so the slime appears where a body standing there would
        // be.
        At(2f, 5f, 2f, slime.transform);

        float lowest = 5f;
        // The loop runs at most 5000 frames (100 seconds), until the slime is removed.
        for (int frame = 0; frame < 5000 && Object.FindObjectsOfType<Slime>().Contains(slime); frame++)
        {
            lowest = Math.Min(lowest, slime.transform.position.y);
            Application.RunFrame();
        }
        // The lowest steps are centred at height 0, so going below 0 means the slime has left the
        // pyramid.
        Assert.True(lowest < 0f);
        Assert.DoesNotContain(slime, Object.FindObjectsOfType<Slime>());

        // Within one more second, a single new slime has appeared.
        Run(1f);
        Assert.Single(Object.FindObjectsOfType<Slime>());
    }

    [Fact]
    public void Cheat_CountsTheBoardAsDone()
    {
        Press(KeyCode.P, 0.02f);
        Assert.All(Steps, s => Assert.Equal(SideColor.Red, s.Color));
    }

    [Fact]
    public void Restart_LoadsTheGameAnewAtLevelOne()
    {
        Press(KeyCode.P, 0.02f);
        Press(KeyCode.P, 0.02f);
        Assert.Equal("Win", Scenes.Current);

        Press(KeyCode.R, 0.02f);
        Assert.Equal("Game", Scenes.Current);
        Assert.All(Steps, s => Assert.Equal(SideColor.Blue, s.Color));
    }

    [Fact]
    public void Escape_Quits()
    {
        // With 0 seconds, Press runs only the frame that holds the key.
        Press(KeyCode.Escape, 0f);
        Assert.True(Application.QuitRequested);
    }

    [Fact]
    public void Layout_ClaimsAndReleases_AndGivesOnlyAnUnclaimedPlace()
    {
        // Layout is static, so it is cleared first to drop the steps that the game registered.
        Layout.Clear();
        Vector3 a = new Vector3(0f, 0f, 0f), b = new Vector3(1f, 1f, 0f), c = new Vector3(-1f, 0f, 1f);
        Layout.RegisterStep(a);
        Layout.RegisterStep(b);
        Layout.RegisterStep(c);
        Layout.ClaimPosition(a);
        // Claiming (1, 0, 0) also claims b at (1, 1, 0): the asserts below expect matching by x
        // and z only.
        Layout.ClaimPosition(new Vector3(1f, 0f, 0f));
        Assert.True(Layout.IsClaimed(b));
        Assert.False(Layout.IsClaimed(c));
        // A place with no registered step is never claimed.
        Assert.False(Layout.IsClaimed(new Vector3(5f, 0f, 5f)));
        // Only c is registered and unclaimed, so all 20 calls must return it; the repetition
        // guards against a lucky random pick.
        for (int i = 0; i < 20; i++) Assert.Equal(c, Layout.GetEmptyPosition());

        // Releasing a and claiming c leaves a as the only free place.
        Layout.ReleasePosition(a);
        Layout.ClaimPosition(c);
        Assert.False(Layout.IsClaimed(a));
        for (int i = 0; i < 20; i++) Assert.Equal(a, Layout.GetEmptyPosition());
    }
}
