/*
 * Checks that, started with -steam, the rate button links to the Steam store URL and stays
 * enabled. The test runs this assembly's Main in a child dotnet process with that argument and
 * reads what it prints.
 */
using System;
using System.Diagnostics;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SteamArgumentTests
{
    // The test assembly's entry point: prints the rate button's link as a player started with these arguments sees it.
    static void Main(string[] args)
    {
        TestGame.Start();
        var go = new GameObject("Rate");
        // Inactive while UIRateButton gets its URL, so the components see it set when the object
        // wakes.
        go.SetActive(false);
        go.AddComponent<UIRateButton>().SteamStoreUrl = "steam";
        var link = go.AddComponent<OpenUrlButtonHandler>();
        go.AddComponent<Text>();
        go.AddComponent<Button>();
        go.SetActive(true);
        Console.Write(link.url + "|" + go.GetComponent<Button>().enabled);
    }

    [Fact]
    public void RateButton_StartedWithSteamLinksToTheSteamStore()
    {
        var info = new ProcessStartInfo("dotnet", "\"" + typeof(SteamArgumentTests).Assembly.Location + "\" -steam") { RedirectStandardOutput = true };
        using (var run = Process.Start(info))
        {
            // Output is read to the end before WaitForExit, so a full output pipe cannot stall the
            // child process.
            Assert.Equal("steam|True", run.StandardOutput.ReadToEnd());
            run.WaitForExit();
        }
    }
}
