/*
 * Checks the example game end to end by feeding typed lines to Program.Main through a swapped
 * console and comparing the sound and scene lines it prints. Many tests keep only the last few
 * lines, so earlier prints do not affect them.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class GameTests
{
    /// <summary>
    /// FirstSelected shows the block at 0 in its selected material, marked with "*".
    /// </summary>
    const string LevelOne = "LevelOne: Red@0,0 Red@1,0 Red@2,0 Red@3,0", FirstSelected = "LevelOne: Red*@0,0 Red@1,0 Red@2,0 Red@3,0";

    // Types the lines into the example's Main and returns what it printed.
    static string[] Play(string input)
    {
        // Application.quit is static and stays set after the Escape test; without this reset a
        // later Main would skip its loop.
        Application.quit = false;
        var output = new StringWriter();
        Console.SetIn(new StringReader(input));
        Console.SetOut(output);
        Program.Main();
        return output.ToString().Split(Environment.NewLine, StringSplitOptions.RemoveEmptyEntries);
    }

    [Fact]
    public void ClickSelectsABlockAndASecondClickDeselectsIt() => Assert.Equal(
        new[] { "sound: click", FirstSelected, "sound: unclick", LevelOne },
        Play("click 0 0\nclick 0 0"));

    [Theory]
    [InlineData("click 0 0\nclick 1 0", "LevelOne: Orange@1,0 Red@2,0 Red@3,0")]
    [InlineData("key Alpha2\nclick 1 0\nclick 0 0", "LevelTwo: Yellow@0,0 Yellow@2,0 Yellow@3,0")]
    [InlineData("key Alpha2\nclick 2 0\nclick 3 0", "LevelTwo: Orange@0,0 Orange@1,0 Blue@3,0")]
    [InlineData("key Alpha3\nclick 1 0\nclick 0 0", "LevelThree: Green@0,0 Green@2,0")]
    public void APairMergesIntoTheNextColourWhereTheSecondStoodHalfASecondLater(string clicks, string merged) =>
        Assert.Equal(new[] { "sound: combine", merged }, Play(clicks + "\nwait 0.45\nwait 0.05")[^2..]);

    [Theory]
    [InlineData("click 0 0\nclick 2 0")]
    [InlineData("click 0 0\nclick 0 1")]
    [InlineData("key Alpha2\nclick 1 0\nclick 2 0")]
    [InlineData("click 0 0\nclick 1 0\nclick 0 0")]
    public void FartherOtherColouredEmptyOrMidMergeClicksAreNotTaken(string clicks) =>
        Assert.Single(Play(clicks)[^2..].Distinct());

    [Fact]
    public void AGreenPairWinsAndAfterLevelThreeComesLevelOne() => Assert.Equal(
        new[] { "sound: victory", "LevelThree:", LevelOne },
        Play("key Alpha3\nclick 0 0\nclick 1 0\nwait 0.5\nclick 1 0\nclick 2 0\nwait 1.7\nwait 0.05")[^3..]);

    [Fact]
    public void RReloadsTheLevelAsItFirstWasAQuarterSecondLater() => Assert.Equal(
        new[] { "sound: reset", FirstSelected, FirstSelected, LevelOne }, Play("click 0 0\nkey R\nwait 0.2\nwait 0.05")[^4..]);

    [Fact]
    public void KeysOneTwoAndThreeLoadTheirLevels() => Assert.Equal(
        new[] { "LevelTwo: Orange@0,0 Orange@1,0 Yellow@2,0 Yellow@3,0", "LevelThree: Blue@0,0 Blue@1,0 Green@2,0", LevelOne },
        Play("key Alpha2\nkey Alpha3\nkey Alpha1"));

    /// <summary>
    /// Main stops before reading the click line, so the only print is the scene after the Escape
    /// line.
    /// </summary>
    [Fact]
    public void EscapeQuits() => Assert.Equal(new[] { LevelOne }, Play("key Escape\nclick 0 0"));
}
