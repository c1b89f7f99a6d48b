using System;
using System.Diagnostics;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Runs the start, the example program, on typed commands with its own PlayerPrefs file.</summary>
sealed class Game : IDisposable
{
    public readonly string Prefs = Path.GetTempFileName();

    public Game(string prefs = null) => File.WriteAllText(Prefs, prefs ?? "{}");

    /// <summary>Scene 0's Play on a first visit, up to the level's first frames.</summary>
    public const string ToLevel = "click Play\nwait 21\n";

    /// <summary>Into the level and past its 7 s opening.</summary>
    public const string ToPlay = ToLevel + "wait 7.2\n";

    public string Run(string commands)
    {
        var start = new ProcessStartInfo("dotnet", $"exec \"{Path.Combine(AppContext.BaseDirectory, "Example.dll")}\" \"{Prefs}\"")
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
        };
        using var process = Process.Start(start);
        process.StandardInput.Write(commands);
        process.StandardInput.Close();
        string output = process.StandardOutput.ReadToEnd();
        process.WaitForExit();
        return output;
    }

    public void Dispose() => File.Delete(Prefs);
}

static class Expect
{
    /// <summary>Each part is printed, after the one before it.</summary>
    public static void InOrder(string output, params string[] parts)
    {
        int at = 0;
        foreach (var part in parts)
        {
            int found = output.IndexOf(part, at, StringComparison.Ordinal);
            Assert.True(found >= 0, $"'{part}' not printed after position {at} in:\n{output}");
            at = found + part.Length;
        }
    }
}
