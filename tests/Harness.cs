using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Runs the player: as its own process with a fresh profile folder, or once inside the test process
/// for the paths that need a test's own call (the store's paid answer) or the game's inner state.
/// </summary>
public static class Harness
{
    [ModuleInitializer]
    public static void UseOwnDataFolder()
    {
        Environment.SetEnvironmentVariable("UNITY_DATA_PATH", NewFolder());
    }

    public static string NewFolder()
    {
        string folder = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        return folder;
    }

    /// <summary>The player's output for a script of commands, one a line.</summary>
    public static string Run(string script, string dataFolder = null)
    {
        var start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Player.dll"))
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
        };
        start.Environment["UNITY_DATA_PATH"] = dataFolder ?? NewFolder();
        using (var process = Process.Start(start))
        {
            process.StandardInput.Write(script.Replace("; ", "\n") + "\nquit\n");
            process.StandardInput.Close();
            string output = process.StandardOutput.ReadToEnd();
            Assert.True(process.WaitForExit(60000));
            Assert.DoesNotContain("Exception", output);
            return output;
        }
    }

    /// <summary>What one command printed: the last (or first) time it was given.</summary>
    public static string After(string output, string command, bool first = false)
    {
        string echo = "> " + command + "\n";
        int start = first ? output.IndexOf(echo, StringComparison.Ordinal) : output.LastIndexOf(echo, StringComparison.Ordinal);
        Assert.True(start >= 0, "not run: " + command);
        int end = output.IndexOf("\n> ", start + 2, StringComparison.Ordinal);
        return end < 0 ? output.Substring(start) : output.Substring(start, end - start);
    }

    public const string ToMenu = "frames 2; type Phone 09123456789; click GetPhone OKButton_Click; frames 2; ";
    public const string FirstRound = "click MainMenu ToPlay; frames 2; click GameManager StartGame; frames 70; ";
    public const string RightBasket = "hit HoopRight(Clone)/UpCollider; hit HoopRight(Clone)/DownCollider; ";
    public const string LeftBasket = "hit HoopLeft(Clone)/UpCollider; hit HoopLeft(Clone)/DownCollider; ";

    static bool booted;
    static StringWriter log = new StringWriter();

    /// <summary>Runs commands in the one game inside the test process, started on first use, and returns what they printed.</summary>
    public static string Do(string script)
    {
        Console.SetOut(log);
        log.GetStringBuilder().Clear();
        if (!booted)
        {
            booted = true;
            Program.Boot();
            Program.Run(new StringReader(ToMenu.Replace("; ", "\n")));
        }
        Program.Run(new StringReader(script.Replace("; ", "\n")));
        string output = log.ToString();
        Assert.DoesNotContain("Exception", output);
        return output;
    }

    /// <summary>Loads a scene in the in-process game, as the game's own LoadScene calls do.</summary>
    public static void Load(string scene)
    {
        Do("frames 1");
        SceneManager.LoadScene(scene);
        Do("frames 2");
    }

    public static T Find<T>() where T : UnityEngine.Object
    {
        return UnityEngine.Object.FindObjectOfType<T>();
    }

    public static GameObject At(string path)
    {
        return Program.Find(path.Split(' '), out _);
    }
}
