using System;
using System.Diagnostics;
using System.IO;
using System.Linq;

/// <summary>
/// Starts the example as a player does, on its own saved PlayerPrefs, and returns what it printed.
/// </summary>
sealed class Game
{
    readonly string prefs = Path.GetTempFileName();
    readonly string language;

    public Game(string language = "en_US.UTF-8") => this.language = language;

    public string Play(params string[] commands)
    {
        var start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "example.dll"))
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
        };
        start.Environment["PLAYERPREFS_FILE"] = prefs;
        start.Environment["LANG"] = language;
        using var process = Process.Start(start);
        process.StandardInput.Write(string.Join("\n", commands) + "\n");
        process.StandardInput.Close();
        var output = process.StandardOutput.ReadToEnd();
        process.WaitForExit();
        return output;
    }

    /// <summary>What each `show` printed for the object, in order; null where it was not shown.</summary>
    public static string[] Shown(string output, string name) =>
        output.Split("\nVolume ").SkipLast(1).Select(show => show.Split('\n').FirstOrDefault(l => l.StartsWith(name + ":"))).ToArray();
}
