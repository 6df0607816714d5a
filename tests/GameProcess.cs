using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using Xunit;

// The games of one test share the machine's cores with no other test's.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One copy of the game, started as a player starts it (player/), driven by typed commands.
/// </summary>
public sealed class GameProcess : IDisposable
{
    private readonly Process _process;
    private readonly StringBuilder _output = new StringBuilder();
    private int _read;

    public string DataDir { get; }

    public string SessionsDir { get; }

    /// <param name="premium">a player who owns the premium DLC, started through the tests' PremiumHost</param>
    public GameProcess(string name, string dataDir = null, string sessionsDir = null, bool premium = false)
    {
        DataDir = dataDir ?? NewFolder();
        var info = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, premium ? "PremiumHost.dll" : "Player.dll"))
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
            UseShellExecute = false,
            WorkingDirectory = AppContext.BaseDirectory,
        };
        info.Environment["GAME_DATA_DIR"] = DataDir;
        info.Environment["STEAM_NAME"] = name;
        info.Environment["STEAM_ID"] = (76561190000000000UL + (ulong)name.Length * 1000 + name[0]).ToString();
        SessionsDir = sessionsDir ?? NewFolder();
        info.Environment["BOLT_SESSIONS_DIR"] = SessionsDir;
        info.Environment["GAME_SPEED"] = "10";
        info.Environment["HTTP_PROXY"] = "http://127.0.0.1:9";
        _process = Process.Start(info);
        _process.OutputDataReceived += (s, e) => { lock (_output) { _output.Append(e.Data).Append('\n'); } };
        _process.ErrorDataReceived += (s, e) => { lock (_output) { _output.Append(e.Data).Append('\n'); } };
        _process.BeginOutputReadLine();
        _process.BeginErrorReadLine();
    }

    public static string NewFolder()
    {
        string dir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        return dir;
    }

    public void Send(params string[] lines)
    {
        foreach (string line in lines)
        {
            _process.StandardInput.WriteLine(line);
        }
        _process.StandardInput.Flush();
    }

    /// <summary>
    /// Waits until the output not yet read holds the text; returns that output up to the end of the line.
    /// </summary>
    public string WaitFor(string text, int seconds = 60)
    {
        var clock = Stopwatch.StartNew();
        while (clock.Elapsed.TotalSeconds < seconds)
        {
            lock (_output)
            {
                string all = _output.ToString();
                int at = all.IndexOf(text, _read, StringComparison.Ordinal);
                if (at >= 0)
                {
                    int end = all.IndexOf('\n', at);
                    end = end < 0 ? all.Length : end + 1;
                    string seen = all.Substring(_read, end - _read);
                    _read = end;
                    return seen;
                }
            }
            if (_process.HasExited)
            {
                break;
            }
            Thread.Sleep(50);
        }
        lock (_output)
        {
            throw new TimeoutException("\"" + text + "\" not seen; the output since the last read:\n" + _output.ToString().Substring(_read));
        }
    }

    public string Screen()
    {
        Send("screen");
        WaitFor("=== screen ===");
        return WaitFor("=== end ===");
    }

    /// <summary>
    /// Looks at the screen until it shows the text.
    /// </summary>
    public string WaitForScreen(string text, int seconds = 60)
    {
        var clock = Stopwatch.StartNew();
        string screen = Screen();
        while (!screen.Contains(text) && clock.Elapsed.TotalSeconds < seconds)
        {
            Thread.Sleep(200);
            screen = Screen();
        }
        Assert.Contains(text, screen);
        return screen;
    }

    public void Dispose()
    {
        try
        {
            Send("quit");
            _process.StandardInput.Close();
        }
        catch (IOException)
        {
        }
        if (!_process.WaitForExit(10000))
        {
            _process.Kill(true);
        }
        _process.Dispose();
    }

    /// <summary>
    /// Runs a scenario of several games, whose crowd, spawn points, roles and network timing vary, again with fresh
    /// games, up to the given number of times; the last failure stands.
    /// </summary>
    public static void Attempts(int times, Action scenario)
    {
        for (int i = 1; ; i++)
        {
            try
            {
                scenario();
                return;
            }
            catch (Exception) when (i < times)
            {
            }
        }
    }
}
