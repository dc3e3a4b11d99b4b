/*
 * Each test feeds a word script to Program.Play, then inspects the scene through GameObject.Find,
 * Program.Shows and the console output. xUnit builds a new instance per test, so the constructor
 * gives each test a fresh writer and Count sees only that test's prints. Time.time and the loaded
 * objects are static and carry across Play calls. For that reason the assertions compare values
 * before and after a step, or check state right after a reload.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The stand-in's state is static, like the engine's, so all tests stay in this one class.
public class GameTests
{
    readonly StringWriter output = new();

    public GameTests() => Console.SetOut(output);

    static void Play(string words) => Program.Play(new StringReader(words));

    static UIController Dashboard(string car) => GameObject.Find(car + "Dashboard").GetComponent<UIController>();

    /// <summary>
    /// Null when no active object has that name; otherwise the text Screen would print for it.
    /// </summary>
    static string Shown(string name) => GameObject.Find(name) == null ? null : Program.Shows(GameObject.Find(name));

    /// <summary>
    /// Counts the output lines equal to the given text. For example, "sound: click\nsound: click\n"
    /// splits into three pieces and counts 2.
    /// </summary>
    int Count(string line) => output.ToString().Split(line + "\n").Length - 1;

    [Fact]
    public void StartLoadsTheRaceWithTimeFrozenUntilGo()
    {
        Play("Start 1");
        var time = Time.time;
        // Time.time stays the same after 60 more frames, which shows that scaled time stays at
        // zero until Go is clicked.
        Program.Word("1");
        Assert.NotNull(GameObject.Find("Go"));
        Assert.Null(GameObject.Find("P1"));
        Assert.Equal(time, Time.time);
    }

    [Fact]
    public void ExitEndsTheRunAfterItsClick()
    {
        // Exit stops Play before Start is read, so no race is built and the last thing printed is
        // Exit's click.
        Play("Exit Start");
        Assert.EndsWith("sound: click\n", output.ToString());
        Assert.DoesNotContain("[Go]", output.ToString());
    }

    [Fact]
    public void SettingsShowsTheSoundButtonsAndASecondClickHidesThem()
    {
        Play("Settings");
        Assert.NotNull(GameObject.Find("SoundOn"));
        Program.Word("Settings");
        Assert.Null(GameObject.Find("SoundOff"));
    }

    [Fact]
    public void SoundOffSilencesClicksUntilSoundOn()
    {
        // Heard: Settings, SoundOff before it switches off, and the click after SoundOn.
        Play("Settings SoundOff Settings Settings SoundOn Settings");
        Assert.Equal(3, Count("sound: click"));
    }

    [Fact]
    public void EveryButtonClicksItsSound()
    {
        // Twelve of these words are visible button names when they are read; w is a key and 0.1 is
        // a wait.
        Play("Settings SoundOn Start Go Pause Unpause SoundOn w 0.1 Restart Go w 0.1 Menu Settings SoundOff");
        Assert.Equal(12, Count("sound: click"));
    }

    [Fact]
    public void GoStartsTimeShowsTheRaceAndGivesTheCarsDifferentSkins()
    {
        Play("Start Go");
        Assert.Equal(1, Time.timeScale);
        Assert.Null(GameObject.Find("Go"));
        Assert.NotNull(GameObject.Find("Light"));
        Assert.NotNull(GameObject.Find("P2Dashboard"));
        Assert.NotEqual(Shown("P1Skin"), Shown("P2Skin"));
    }

    [Fact]
    public void TheLightShowsASpriteASecondAllowsTheStartOnGreenThenHides()
    {
        // Each later "1" is 60 frames, so the light is checked about 1.5, 2.5, 3.5 and 4.5 seconds
        // after Go.
        Play("Start Go 1.5");
        var light = GameObject.Find("Traffic").GetComponent<TraficLight>();
        Assert.Equal("red", Shown("Light"));
        Program.Word("1");
        Assert.Equal(("yellow", false), (Shown("Light"), light.start));
        Program.Word("1");
        Assert.Equal(("green", true), (Shown("Light"), light.start));
        Program.Word("1");
        Assert.Null(GameObject.Find("Light"));
        Assert.NotNull(GameObject.Find("Traffic"));
    }

    [Fact]
    public void ShiftingStepsTheGearUpToFiveAndKeepsTheRoadSpeed()
    {
        // Every race script here waits 3.2 s after Go before its first w; the early-start test
        // below loses by shifting at 2 s.
        Play("Start Go 3.2 w 2");
        var ui = Dashboard("P1");
        var (speed, rpm) = (ui.speed, ui.engineSpeed);
        Program.Word("w");
        Assert.Equal((2, "2"), (ui.gear, Shown("P1Transmission")));
        Assert.Equal(speed, ui.speed, 3);
        Assert.True(ui.engineSpeed < rpm);
        // Six w's after neutral ask for gear six, and the gear stays at 5.
        Play("Start Go 3.2 w w w w w w");
        Assert.Equal((5, "5"), (Dashboard("P1").gear, Shown("P1Transmission")));
    }

    [Fact]
    public void InGearTheRpmRisesAndTheDashboardFollowsIt()
    {
        Play("Start Go 3.2 w 1");
        var ui = Dashboard("P1");
        var rpm = ui.engineSpeed;
        Program.Word("1");
        Assert.True(ui.engineSpeed > rpm && ui.speed > 0);
        // The four digit labels spell the whole rpm padded to four digits, so 912.7 shows as 0, 9,
        // 1, 2.
        Assert.Equal(((int)ui.engineSpeed).ToString("0000"), Shown("P1T1") + Shown("P1T2") + Shown("P1T3") + Shown("P1T4"));
        Assert.Equal(("Gear = 1", "Speed = " + ui.speed, "EngineSpeed = " + ui.engineSpeed), (Shown("P1Gear"), Shown("P1Speed"), Shown("P1EngineSpeed")));
        // For 4400 rpm the needle must read between 20 and 21 degrees.
        Assert.InRange(ui.arrow.transform.eulerAngles.z, 120 - ui.engineSpeed / 44, 121 - ui.engineSpeed / 44);
        Assert.True(GameObject.Find("P1").transform.position.x > 0);
    }

    [Fact]
    public void NitroBoostsForThreeSecondsOnceARaceWithItsSound()
    {
        // n shifts P2 into first, and q fires P1's nitro at 0.5 s; 2.9 s later it still burns and
        // 0.2 s more puts it out. The second q shows that nitro cannot be fired again.
        Play("Start Go 3.2 w n 0.5 q 2.9");
        Assert.NotNull(GameObject.Find("P1Nitro"));
        Assert.True(Dashboard("P1").engineSpeed > Dashboard("P2").engineSpeed + 1000);
        Program.Word("0.2");
        Assert.Null(GameObject.Find("P1Nitro"));
        Program.Word("q");
        Assert.Null(GameObject.Find("P1Nitro"));
        Assert.Equal(1, Count("sound: nitro"));
    }

    [Fact]
    public void ShiftingIntoFirstBeforeGreenLoses()
    {
        // n is P2's shift key; pressing it 2 s after Go, before green, ends the race with P2
        // losing.
        Play("Start Go 2 n 0.1");
        Assert.Equal("P2LOSE", Shown("Result"));
        Assert.Equal(0, Time.timeScale);
        Assert.Null(GameObject.Find("Traffic"));
        Assert.Null(GameObject.Find("P2"));
    }

    [Fact]
    public void TheFirstCarIntoTheFinishWinsAndTimeFreezes()
    {
        // P1 shifts through four gears and then gets 20 s to reach the finish at x = 3, while P2
        // never leaves neutral.
        Play("Start Go 3.2 w 3 w 3 w 3 w 20");
        Assert.Equal("P1WIN", Shown("Result"));
        Assert.True(GameObject.Find("Restart") != null && Time.timeScale == 0);
    }

    [Fact]
    public void PauseFreezesTimeAndKeysAndUnpauseResumes()
    {
        // The w after Pause must not shift, and the next second must not move the car or advance
        // time.
        Play("Start Go 3.2 w 1 Pause 1 w");
        var (x, time) = (GameObject.Find("P1").transform.position.x, Time.time);
        Program.Word("1");
        Assert.Equal((1, x, time), (Dashboard("P1").gear, GameObject.Find("P1").transform.position.x, Time.time));
        Program.Word("Unpause");
        Program.Word("w");
        Program.Word("1");
        Assert.True(Dashboard("P1").gear == 2 && GameObject.Find("P1").transform.position.x > x);
    }

    [Fact]
    public void RestartReloadsTheRaceAndMenuLoadsTheMenu()
    {
        Play("Start Go 1 w 0.1 Restart");
        Assert.NotNull(GameObject.Find("Go"));
        Assert.Null(GameObject.Find("Result"));
        Play("Start Go 1 w 0.1 Menu");
        Assert.NotNull(GameObject.Find("Start"));
    }
}
