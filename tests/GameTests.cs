/*
 * Checks the game's scripts end to end. Each test loads a scene through Example.Play, steps
 * further frames with Run, and reads what the active objects, the player's velocity, the saved
 * preferences and the console output show. The constructor gives each test a fresh start: no
 * preferences file, the static flags cleared, a desktop platform and the scene builders
 * registered. Engine, Time and PlayerPrefs are process-wide, so the tests run one at a time. Times
 * are given in seconds and rounded to counts of 0.02 s frames.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The stand-in's state is static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    // Each test starts as a fresh launch: no saved keys, the scripts' static flags at their defaults.
    public GameTests()
    {
        File.Delete("PlayerPrefs.txt");
        // Static fields outlive a scene load, so a flag left set by one test would carry into the
        // next.
        GameController.gamePass = GameController.coinGet = GameController.gameOver = false;
        GameControllerFornew.gamePass = GameControllerFornew.gameOver = false;
        // One test switches this static to Android; resetting it keeps the other tests on keyboard
        // input.
        Application.platform = RuntimePlatform.WindowsEditor;
        // Registering again only overwrites the same three dictionary entries.
        Example.Register();
    }

    static void Run(double seconds)
    {
        // Run(0.5) is 25 steps and Run(0.02) is one; any input set by Act is used and cleared by
        // the first of them.
        for (int frame = (int)Math.Round(seconds / Example.Frame); frame > 0; frame--) Engine.Step(Example.Frame);
    }

    /// <summary>
    /// Destroyed objects leave Engine.objects and hidden ones are skipped, so Assert.Null on this
    /// covers both cases.
    /// </summary>
    static GameObject Find(string name) => Engine.objects.FirstOrDefault(o => o.name == name && o.activeSelf);
    static string TextOf(string name) => Find(name).GetComponent<Text>().text;
    static Vector2 Heading() => Find("Player").GetComponent<Rigidbody2D>().velocity;
    /// <summary>
    /// The turn from one angle to the other in [0, 360): 350 to 80 gives 90, and 90 to 45 gives
    /// 315.
    /// </summary>
    static float Turned(float from, float to) => ((to - from) % 360 + 360) % 360;

    /// <summary>
    /// Console.Out is restored even when the action throws, so later tests still write to the real
    /// console.
    /// </summary>
    static string Output(Action action)
    {
        var console = Console.Out;
        var output = new StringWriter();
        Console.SetOut(output);
        try { action(); }
        finally { Console.SetOut(console); }
        return output.ToString();
    }

    // Level1's quick route takes the last coin at about 3.3 s, the slow one at about 4.4 s; the goal is 5 s.
    static void ClearQuickly() => Example.Play("Level1", "2:Right", "5");
    /// <summary>
    /// The route is set by a right turn at 2 s, or by turns at 2.5 s and 4 s; the final bare time
    /// ends the run with the result on screen.
    /// </summary>
    static void ClearSlowly() => Example.Play("Level1", "2.5:Right", "4:Right", "6");

    [Fact]
    public void ClearingATimedLevelShowsTheTimeAndMarksItPassed()
    {
        Example.Play("Level1", "1.5");
        Assert.Equal("1.5", TextOf("TimeText"));
        Assert.Equal("1/3", TextOf("CoinText"));
        // Another 0.5 s brings the run to 2 s, where the quick route turns, as in ClearQuickly.
        Run(0.5);
        Example.Act("Right");
        Run(3);
        // Once the level is passed the player is gone, and the time and the best time are saved as
        // text with one decimal.
        Assert.Null(Find("Player"));
        Assert.Equal("3.3秒", TextOf("GamePassPanelTime"));
        Assert.Equal(1, PlayerPrefs.GetInt("Level1"));
        Assert.Equal("3.3", PlayerPrefs.GetString("Level1BestTime"));
    }

    [Fact]
    public void AWallCrashFailsTheLevelAndCountsTheDeathOnce()
    {
        // With no input the square runs straight up into the top wall. Running on to 8 s checks
        // that the crash is counted only once, in both the total and the per-level death keys.
        Example.Play("Level1", "8");
        Assert.Equal("毁坏", TextOf("GameOverReason"));
        Assert.Equal("3.2秒", TextOf("GameOverTime"));
        Assert.Null(Find("GamePassPanel"));
        Assert.Equal(1, PlayerPrefs.GetInt(LocalSave.deathTime));
        Assert.Equal(1, PlayerPrefs.GetInt("Level1DeathTime"));
    }

    [Fact]
    public void ArrowKeysAndButtonsTurnTheSquareAQuarterFromItsHeading()
    {
        Example.Play("Level1", "0.5");
        Assert.Equal(new Vector2(0, 3), Heading());
        // Left turns the heading (0, 3) a quarter turn counterclockwise to (-3, 0), and one step
        // is needed for the key to be read; the Turn buttons below change the heading at once.
        Example.Act("Left");
        Run(0.02);
        Assert.Equal(new Vector2(-3, 0), Heading());
        Example.Act("Right");
        Run(0.02);
        Assert.Equal(new Vector2(0, 3), Heading());
        Example.Act("TurnRight");
        Assert.Equal(new Vector2(3, 0), Heading());
        Example.Act("TurnLeft");
        Assert.Equal(new Vector2(0, 3), Heading());
    }

    [Fact]
    public void TheTutorialGivesItsHintsThenGoesHomeOnceEveryCoinIsTaken()
    {
        Example.Play("New", "1");
        // After a second the hint panel has spread to full width; the hint text changes by 4.1 s
        // and again by 12.1 s.
        Assert.Equal(1f, Find("Tutorial").transform.localScale.x, 0.01f);
        Assert.Equal("点击左/右半屏幕控制方块", TextOf("TutorialText"));
        Run(3.1);
        Assert.Equal("左/右指的是方块前进方向的左右！注意不要碰到墙壁", TextOf("TutorialText"));
        Run(8);
        Assert.StartsWith("吃掉上面所有的金币", TextOf("TutorialText"));
        Run(0.56);
        // A right turn at 12.66 s heads for Coin2, which sits 2 to the right. Taking both coins
        // loads Home and saves LocalSave.ifNew as 1.
        Example.Act("Right");
        Run(1);
        Assert.Equal("Home", Engine.scene);
        Assert.Equal(1, PlayerPrefs.GetInt(LocalSave.ifNew));
    }

    [Fact]
    public void AWatchedAdMarksTheLevelPassedAndGoesHome()
    {
        // Seven level deaths is the fewest that shows the ad button, as a later test checks with
        // six.
        PlayerPrefs.SetInt("Level1DeathTime", 7);
        // The video is still loading on the first frame; the button waits hidden until it is ready.
        Example.Play("Level1", "0.02");
        Assert.Equal(0f, Find("ADButton").transform.localScale.x);
        Run(0.48);
        Assert.Equal(1f, Find("ADButton").transform.localScale.x);
        Assert.Contains("[ad] interstitial shown", Output(() => Example.Act("NormalAd")));
        // Ad plays the video through to the end, so within the next steps the level is marked
        // passed and Home is loaded.
        Example.Act("Ad");
        Run(0.1);
        Assert.Equal("Home", Engine.scene);
        Assert.Equal(1, PlayerPrefs.GetInt("Level1"));
    }

    [Fact]
    public void TheGoalBannerShowsTheGoalTimeForThreeSeconds()
    {
        Example.Play("Level1", "0.1");
        // The goal time is wrapped in rich-text size and colour tags.
        Assert.Equal("目标时间：<size=50><color=blue>5秒</color></size>", TextOf("GoalText"));
        Run(3);
        Assert.Null(Find("GoalText"));
    }

    [Fact]
    public void HomeShowsTheDeathTotalAndOneOfTellsSentences()
    {
        PlayerPrefs.SetInt(LocalSave.deathTime, 4);
        Example.Play("Home", "0.1");
        Assert.Equal("纠结4次", TextOf("DeathTimeText"));
        // The sentence is chosen at random, so the test only checks that it is in Tell's list.
        Assert.Contains(TextOf("RandomText"), Tell.Sentence());
    }

    [Fact]
    public void TheCameraKeepsItsOffsetAndStaysPutOnceThePlayerIsGone()
    {
        Example.Play("Level1", "1");
        Assert.Equal(new Vector3(0, 0, -10), Find("Main Camera").transform.position - Find("Player").transform.position);
        Run(4);
        var stayed = Find("Main Camera").transform.position;
        Run(1);
        Assert.Null(Find("Player"));
        // After the player is destroyed, the camera stays where it was.
        Assert.Equal(stayed, Find("Main Camera").transform.position);
    }

    [Fact]
    public void ObstaclesSlideAndSpinBackAndForthAndCoinsSpin()
    {
        Example.Play("Level1", "0.5");
        // The expected values fit MoveWhite sliding at 2 per second from x -5.5 and turning back
        // after 1.5 s, RotateWhite turning 90° per second and reversing every 2 s, and the coin
        // spinning 150° per second. So from 3 s the bar has gone +45° and then -90°, which is 315°
        // modulo 360.
        float spin = Find("RotateWhite").transform.eulerAngles.z, coin = Find("Coin3").transform.eulerAngles.z;
        Run(1);
        Assert.Equal(-2.5f, Find("MoveWhite").transform.position.x, 0.1f);
        Assert.Equal(90f, Turned(spin, Find("RotateWhite").transform.eulerAngles.z), 2f);
        Assert.Equal(150f, Turned(coin, Find("Coin3").transform.eulerAngles.z), 0.01f);
        spin = Find("RotateWhite").transform.eulerAngles.z;
        Run(1.5);
        Assert.Equal(-5.5f, Find("MoveWhite").transform.position.x, 0.1f);
        Assert.Equal(360f - 45f, Turned(spin, Find("RotateWhite").transform.eulerAngles.z), 2f);
    }

    [Fact]
    public void APanelFadesToWhiteWhileActiveAndIsClearAgainOnceDisabled()
    {
        Example.Play("New", "1");
        var panel = Find("Tutorial");
        // The image starts clear black and is near opaque white after a second; disabling the
        // object resets it to clear black through a script's OnDisable.
        Assert.True(panel.GetComponent<Image>().color.a > 0.99f && panel.GetComponent<Image>().color.r > 0.99f);
        panel.SetActive(false);
        Assert.Equal(new Color(0, 0, 0, 0), panel.GetComponent<Image>().color);
    }

    [Fact]
    public void TakingEveryCoinAfterTheGoalTimeFailsWithATimeout()
    {
        // These turns take every coin only after the 5 s goal, so the level fails by timeout,
        // counts one death and is not marked passed.
        Example.Play("Level1", "0.1:Right", "1.6:Right", "2.6:Right", "4.1:Right", "7:Right", "9");
        Assert.Equal("超时", TextOf("GameOverReason"));
        Assert.Equal(0, PlayerPrefs.GetInt("Level1"));
        Assert.Equal(1, PlayerPrefs.GetInt("Level1DeathTime"));
    }

    [Fact]
    public void ABetterTimeReplacesTheBestTimeAndAWorseOneDoesNot()
    {
        ClearSlowly();
        Assert.Equal("4.4", PlayerPrefs.GetString("Level1BestTime"));
        // After a slow clear and then a quick one, the best time is 3.3. A slower clear afterwards
        // shows its own 4.4 s but keeps 3.3 as the best.
        ClearQuickly();
        Assert.Equal("最佳:3.3秒", TextOf("GamePassPanelBestTime"));
        ClearSlowly();
        Assert.Equal("4.4秒", TextOf("GamePassPanelTime"));
        Assert.Equal("最佳:3.3秒", TextOf("GamePassPanelBestTime"));
        Assert.Equal("3.3", PlayerPrefs.GetString("Level1BestTime"));
    }

    [Theory]
    [InlineData(25, false)]
    [InlineData(26, true)]
    public void TheInterstitialComesOnEvery27thDeath(int deathsBefore, bool shown)
    {
        PlayerPrefs.SetInt(LocalSave.deathTime, deathsBefore);
        // Five seconds without input ends in a crash at about 3.2 s, one more death. The
        // interstitial appears when that death brings the total to 27, and not when it brings it
        // to 26.
        Assert.Equal(shown, Output(() => Example.Play("Level1", "5")).Contains("[ad] interstitial shown"));
        Assert.Equal(deathsBefore + 1, PlayerPrefs.GetInt(LocalSave.deathTime));
    }

    [Fact]
    public void AnAndroidTapTurnsTowardTheHalfOfTheScreenItLandsOn()
    {
        Application.platform = RuntimePlatform.Android;
        // On Android a tap on the left half turns left; the bare 0.52 lets the frame with the tap
        // run.
        Example.Play("Level1", "0.5:Left", "0.52");
        Assert.Equal(new Vector2(-3, 0), Heading());
        Example.Act("Right");
        Run(0.02);
        Assert.Equal(new Vector2(0, 3), Heading());
    }

    [Fact]
    public void TheAdButtonHidesBelowSevenLevelDeathsAndCannotBeClicked()
    {
        PlayerPrefs.SetInt("Level1DeathTime", 6);
        Example.Play("Level1", "0.5");
        Assert.Null(Find("ADButton"));
        // The button is inactive, so Act finds no ADControll and the scene stays.
        Example.Act("Ad");
        Run(0.1);
        Assert.Equal("Level1", Engine.scene);
    }

    [Fact]
    public void ATutorialCrashReloadsTheScene()
    {
        // Turning left at 1 s sends the square into the left wall; after the reload the player is
        // back at x 0, heading up at 3.
        Example.Play("New", "1:Left", "2.5");
        Assert.Equal("New", Engine.scene);
        Assert.Equal(0f, Find("Player").transform.position.x);
        Assert.Equal(new Vector2(0, 3), Heading());
    }

    [Fact]
    public void ThePassedTutorialCanBePlayedAgain()
    {
        // Passing the tutorial leaves saved keys behind; a second load still starts with no coins
        // counted and shows the first hint.
        Example.Play("New", "12.66:Right", "14");
        Example.Play("New", "1");
        Assert.Equal("New", Engine.scene);
        Assert.Equal(0, GameControllerFornew.CoinCount);
        Assert.Equal("点击左/右半屏幕控制方块", TextOf("TutorialText"));
    }
}
