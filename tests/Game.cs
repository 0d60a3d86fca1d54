using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// A game started through the host's own code, against the server stand-in, with its own prefs folder.
public sealed class Game : IDisposable
{
    public readonly GameHost host;
    public readonly StringWriter output = new StringWriter();
    public readonly string prefs;

    public Game(string prefsFolder = null)
    {
        prefs = prefsFolder ?? Directory.CreateTempSubdirectory("hopgame").FullName;
        host = GameHost.Start(null, prefs, output);
        GameHost.Wait(5);
    }

    public void Do(params string[] commands)
    {
        foreach (var c in commands) host.Command(c);
    }

    public void Dispose()
    {
        host.Stop();
        EngineHost.Reset();
    }
}
