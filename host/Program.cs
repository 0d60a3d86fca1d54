using System;
using System.IO;

// The start: builds the game's scenes, runs its frames, and reads commands from standard input.
// Settings: GAME_SERVER_URL (a server to use; else the server stand-in starts on 127.0.0.1),
// GAME_PREFS_DIR (the folder of saved prefs; else ~/.hopgame).
static class Program
{
    static int Main()
    {
        string prefs = Environment.GetEnvironmentVariable("GAME_PREFS_DIR");
        if (string.IsNullOrEmpty(prefs))
            prefs = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".hopgame");
        var host = GameHost.Start(Environment.GetEnvironmentVariable("GAME_SERVER_URL"), prefs, Console.Out);
        try
        {
            for (string line; (line = Console.ReadLine()) != null;)
                if (!host.Command(line)) break;
        }
        finally { host.Stop(); }
        return 0;
    }
}
