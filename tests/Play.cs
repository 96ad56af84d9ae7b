using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

// The remote control binds UDP 5678 while it runs: one player at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Runs the player as a user does: a scene, typed commands, and what it prints.
/// </summary>
internal static class Play {
    public static Process Start(string folder, params string[] args) {
        var info = new ProcessStartInfo("dotnet") { WorkingDirectory = folder, RedirectStandardInput = true, RedirectStandardOutput = true };
        info.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Player.dll"));
        args.ToList().ForEach(info.ArgumentList.Add);
        return Process.Start(info);
    }

    public static string Run(string folder, string commands, params string[] args) {
        using var player = Start(folder, args);
        player.StandardInput.Write(commands);
        player.StandardInput.Close();
        var output = player.StandardOutput.ReadToEnd();
        player.WaitForExit();
        return output;
    }

    /// <summary>
    /// Each show's screen, in order.
    /// </summary>
    public static string[] Screens(string output) =>
        output.Split("\n\n").Where(x => x.Contains(": ")).ToArray();

    public static string[] Titles(string screen, string list = "MainMenuView") =>
        Regex.Matches(screen, list + "/List/Content/Row\\(Clone\\)(#\\d+)?/Title: \"(.*)\"").Select(x => x.Groups[2].Value).ToArray();
}
