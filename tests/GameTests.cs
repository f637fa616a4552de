/*
 * xUnit tests drive the game through Program.Command, as typed input would, and check the printed
 * status line, the static flags of Player and UI, and the objects in GameObject.inPlay. Each test
 * first calls Start, which resets static state, reloads the scene through Program.Main and can
 * strip the level so that Spawn can place chosen platforms and power-ups. Parallel runs are turned
 * off because the scene list, Console, Input and flags are all shared statics. Rows lie 6 apart,
 * the player's jumpSpeed is 18 and a frame is 0.02 seconds.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    /// <summary>
    /// Set by each Start; Spawn takes its prefabs from here.
    /// </summary>
    static Level level;
    /// <summary>
    /// Looked up on each use, because every reload makes a new player object.
    /// </summary>
    static Transform Me => GameObject.FindGameObjectWithTag("Player").transform;

    // Runs the program on typed input from a new process's statics; the scene stays.
    static string Start(string input = "", bool clear = false)
    {
        // LoadScene rebuilds only objects, so statics left over from an earlier test are reset by
        // hand here.
        UI.inMenu = true;
        UI.gameOver = Player.isSlowMo = Player.isPowerJump = Player.isBig = Application.quit = false;
        Player.Score = 0;
        Input.horizontal = 0;
        var output = new StringWriter();
        Console.SetIn(new StringReader(input));
        Console.SetOut(output);
        // Main reads the given input to its end and returns, so later steps call Program.Command
        // directly.
        Program.Main();
        level = GameObject.Find("Level").GetComponent<Level>();
        // clear leaves only the ground of what the level has.
        if (clear) foreach (var g in GameObject.inPlay.Where(g => g.name is not ("Ground" or "Player") && (g.GetComponent<Level>() || g.GetComponent<Collider>())).ToList())
            Object.Destroy(g);
        return output.ToString();
    }

    // A copy of a level prefab in play at x, y; platforms stay where they are put.
    static GameObject Spawn(string prefab, float x, float y)
    {
        var copy = Object.Instantiate(level.platforms.Concat(level.powerups).First(p => p.name == prefab), new Vector3(x, y, 0), default);
        if (copy.GetComponent<Platform>() is Platform platform) platform.randomStartPosition = false;
        return copy;
    }

    /// <summary>
    /// The row at 6 lifts the score to 1; then the row and the ground are removed and 100 frames of
    /// falling end the run.
    /// </summary>
    static void GameOver()
    {
        Start(clear: true);
        var row = Spawn("Static", 0, 6);
        Program.Command("Play");
        Program.Command("0 150");
        Object.Destroy(row);
        Object.Destroy(GameObject.Find("Ground"));
        Program.Command("0 100");
    }

    [Fact]
    public void MenuShowsPlayAndExitAtStart() => Assert.EndsWith("| shown Play Exit", Start().Trim());

    [Fact]
    public void PlayHidesTheMenuAndShowsTheScore()
    {
        Start();
        Assert.EndsWith("| shown ScoreBox Score:\"0\"", Program.Command("Play"));
    }

    [Fact]
    public void ExitEndsTheProgramOnlyFromTheMenu()
    {
        // Two lines: the first status and the one after Exit. The loop then stops before it reads
        // "0 5".
        Assert.Equal(2, Start("Exit\n0 5\n").Trim().Split('\n').Length);
        // During play the Exit button is hidden, so the word is ignored.
        Start("Play\nExit\n");
        Assert.False(Application.quit);
    }

    [Fact]
    public void PlayerBouncesOncePerLandingAndSteers()
    {
        Start("Play\n", clear: true);
        var controller = Me.GetComponent<CharacterController>();
        // step is 6 × 0.02 = 0.12.
        float top = 0, step = 6 * Time.deltaTime;
        int landings = 0;
        for (int i = 0; i < 150; i++) {
            bool grounded = controller.isGrounded;
            float y = Me.position.y;
            Program.Command("");
            top = Math.Max(top, Me.position.y);
            // Grounded at the start of a frame means a bounce, so y must rise in that frame.
            if (grounded) { landings++; Assert.True(Me.position.y > y); }
        }
        // A center above 6.75 puts the player's bottom (half of 1) above a row top at 6.25.
        Assert.True(landings >= 2 && top - 0.75f > 6);

        // Waits for a landing so that "1 2" starts on the ground.
        for (int i = 0; i < 100 && !controller.isGrounded; i++) Program.Command("");
        // A frame on the ground at speed, then one in the air, which keeps it and adds 1.75 times more.
        float x = Me.position.x;
        Program.Command("1 2");
        // 3.75 × 0.12 = 0.45.
        Assert.Equal(3.75f * step, Me.position.x - x, 3);
    }

    [Fact]
    public void ScoreIsTheBestRowAndTheCameraFollowsAboveIt()
    {
        Start(clear: true);
        Spawn("Static", 0, 6);
        Program.Command("Play");
        float best = 0;
        for (int i = 0; i < 150; i++) {
            float camera = Camera.main.transform.position.y;
            Program.Command("");
            best = Math.Max(best, Me.position.y);
            // The camera moves to the player only while the player is above the best row's height
            // (Score × 6); otherwise it stays put.
            Assert.Equal(Me.position.y > Player.Score * 6 ? Me.position.y : camera, Camera.main.transform.position.y);
        }
        // The score keeps the best row even after the player drops below it.
        Assert.True(best > 12 && (int)(Me.position.y / 6) < Player.Score);
        Assert.EndsWith($"| shown ScoreBox Score:\"{(int)(best / 6)}\"", Program.Command(""));
    }

    [Fact]
    public void BreakablePlatformVanishesWhenTouched()
    {
        Start(clear: true);
        var breakable = Spawn("Breakable", 0, 6);
        breakable.GetComponent<Platform>().isStatic = true;
        Program.Command("Play");
        for (int i = 0; i < 100 && GameObject.inPlay.Contains(breakable); i++) Program.Command("");
        // 6 + 0.25 + 0.5: the player was set on top of the row in the same frame that removed it.
        Assert.Equal(6.75f, Me.position.y, 3);
    }

    [Fact]
    public void FallingTwelveBelowTheBestRowEndsTheRun()
    {
        Start(clear: true);
        Object.Destroy(GameObject.Find("Ground"));
        Program.Command("Play");
        Program.Command("0 100");
        // With score 0, a fall below -12 alone does not end the run.
        Assert.True(Me.position.y < -12 && !UI.gameOver);

        GameOver();
        var stopped = Me.position;
        // The player stops between 12 and 13 below the best row's height.
        Assert.InRange(stopped.y, Player.Score * 6 - 13, Player.Score * 6 - 12);
        Assert.EndsWith($"| shown Retry EndGameBox Score:\"Score: {Player.Score}\"", Program.Command("0 10"));
        // Frames after game over do not move the player.
        Assert.Equal(stopped, Me.position);
    }

    [Fact]
    public void RetryResetsAndGoesBackToTheMenu()
    {
        GameOver();
        // Set here so the test can check that Retry clears it.
        Player.isBig = true;
        Assert.EndsWith("| shown Play Exit", Program.Command("Retry"));
        Assert.False(UI.gameOver || Player.isBig || Player.Score > 0);
        Assert.Equal(new Vector3(0, 1, 0), Me.position);
        Assert.Equal(2, GameObject.Find("Level").GetComponent<Level>().platformsGenerated);
    }

    [Fact]
    public void LevelSpawnsRowsAheadAndPowerUpsOnlyWithoutEffects()
    {
        Start();
        int powerUps = 0;
        for (int i = 0; i < 100; i++) {
            // The effect is on for the first 50 frames, when no power-up may appear.
            Player.isBig = i < 50;
            float y = level.transform.position.y;
            Me.position = new Vector3(0, y - 6, 0);
            Program.Command("");
            Assert.Equal(y + 12, level.transform.position.y);
            foreach (var platform in GameObject.inPlay.Select(g => g.GetComponent<Platform>()).Where(p => p && p.gameObject.name != "Ground"))
                Assert.Equal(2 + 0.1f * (platform.transform.position.y / 6 - 1), platform.movementSpeed, 3);
            foreach (var p in GameObject.inPlay.Where(g => g.GetComponent<PowerUp>()).Select(g => g.transform.position)) {
                // Power-ups sit halfway between rows, within 5 of the center.
                Assert.True(p.y % 6 == 3 && Math.Abs(p.x) <= 5 && !Player.isBig);
                powerUps++;
            }
        }
        Assert.True(powerUps > 0);
    }

    [Fact]
    public void PlatformsSlideBetweenTheEdgesAndAreRemovedBelow()
    {
        Start(clear: true);
        var moving = Spawn("Moving", 0, 6).transform;
        var still = Spawn("Static", 0, 12).transform;
        // A plain copy keeps randomStartPosition, so it starts away from x 0.
        var random = Object.Instantiate(level.platforms[0], new Vector3(0, 18, 0), default).transform;
        var xs = new List<float>();
        for (int i = 0; i < 800; i++, xs.Add(moving.position.x)) Program.Command("");
        // 800 frames at speed 2 cover 32 units, enough for a full sweep between -8 and 8.
        Assert.True(xs.Min() is < -7.9f and > -8.1f && xs.Max() is > 7.9f and < 8.1f);
        Assert.True(still.position.x == 0 && random.position.x != 0);

        Player.isSlowMo = true;
        float x = moving.position.x;
        Program.Command("");
        // Slow-mo cuts the speed from 2 to 0.5, so 0.01 per frame.
        Assert.Equal(0.5f * Time.deltaTime, Math.Abs(moving.position.x - x), 4);

        // At y 25 the rows at 6 and 12 are removed and the one at 18 stays.
        Me.position = new Vector3(0, 25, 0);
        Program.Command("");
        Assert.Equal(new[] { random }, GameObject.inPlay.Where(g => g.GetComponent<Platform>()).Select(g => g.transform));
    }

    [Fact]
    public void PickUpStartsItsEffectsAndIsUsedUp()
    {
        Start("Play\n", clear: true);
        Spawn("Big", Me.position.x, Me.position.y);
        // Placed far below, so it is not touched and its effect stays off.
        Spawn("SlowMo", 0, -20);
        Program.Command("");
        // One frame after pick-up, the 6-second timer has lost 0.02.
        Assert.True(Player.isBig && !Player.isSlowMo && !Player.isPowerJump && Player.bigTimer > 5.9f);
        Assert.DoesNotContain(GameObject.inPlay, g => g.GetComponent<PowerUp>());
    }

    [Fact]
    public void EffectsRunOutAndWearOff()
    {
        Start("Play\n", clear: true);
        Spawn("SlowMo", Me.position.x, Me.position.y);
        // SlowMotionTime is 4, yet the effect ends between 95 and 105 frames, that is between 1.9
        // and 2.1 seconds.
        Program.Command("0 95");
        Assert.True(Player.isSlowMo);
        Program.Command("0 10");
        Assert.False(Player.isSlowMo);

        // 0.4 seconds is 20 frames.
        Spawn("Big", Me.position.x, Me.position.y).GetComponent<PowerUp>().BigTime = 0.4f;
        Program.Command("0 10");
        // jumpSpeed 27 is 1.5 × 18.
        Assert.True(Me.localScale.y > 2.4f && Me.GetComponent<Player>().jumpSpeed == 27);
        Program.Command("0 30");
        Assert.True(Me.localScale.y < 1.05f && Me.GetComponent<Player>().jumpSpeed == 18 && !Player.isBig);

        Spawn("PowerJump", Me.position.x, Me.position.y);
        Program.Command("");
        float y = Me.position.y;
        Program.Command("");
        // 2.5 × 18 × 0.02 = 0.9 rise in one frame.
        Assert.Equal(2.5f * 18 * Time.deltaTime, Me.position.y - y, 3);
        Assert.True(Me.localScale.y > 1.2f);
        for (int i = 0; i < 60 && Player.isPowerJump; i++) Program.Command("");
        y = Me.position.y;
        Program.Command("");
        // (9 − 0.4) × 0.02 = 0.172: half the jump speed, less 20 × 0.02, over one frame.
        Assert.Equal((0.5f * 18 - 20 * Time.deltaTime) * Time.deltaTime, Me.position.y - y, 3);
    }
}
