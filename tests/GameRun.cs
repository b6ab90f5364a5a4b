using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the game as the host does, on a fresh data folder, and keeps what it prints.</summary>
public class GameRun
{
    public readonly List<string> Lines = new List<string>();
    public readonly Host Host = new Host();
    public readonly string DataDir;

    public GameRun(string dataDir = null, bool network = true)
    {
        DataDir = dataDir ?? Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", DataDir);
        Environment.SetEnvironmentVariable("GAME_SEED", "7");
        Engine.Output = Lines.Add;
        Host.Start();
        Engine.Network(network);
    }

    /// <summary>Runs the host's commands, one a line.</summary>
    public GameRun Do(params string[] commands)
    {
        foreach (string command in commands)
        {
            Assert.True(Host.Run(command), command);
        }
        return this;
    }

    /// <summary>Starts the game and waits until the Stage lobby has come up.</summary>
    public GameRun ToLobby()
    {
        for (int i = 0; i < 40 && !Lines.Contains("[scene] Stage"); i++)
        {
            Engine.Seconds(0.5f);
        }
        Assert.Contains("[scene] Stage", Lines);
        Engine.Seconds(3.0f);
        return this;
    }

    public bool Printed(string part)
    {
        return Lines.Exists(line => line.Contains(part));
    }

    public string Shown(string path)
    {
        Lines.Clear();
        Host.Show(path);
        return string.Join("\n", Lines);
    }
}
