using UnityEngine;
using Xunit;

/// <summary>Jobs 1–6: the start and the shell around the game.</summary>
public class StartTests
{
    [Fact]
    public void StartShowsTitleWithVersionThenLobbyVillage()
    {
        GameRun run = new GameRun();
        for (int i = 0; i < 40 && !run.Printed("[scene] Title"); i++)
        {
            run.Do("wait 0.5");
        }
        for (int i = 0; i < 40 && !run.Shown(null).Contains("\"V1.0.0\""); i++)
        {
            run.Do("wait 0.5");
        }
        Assert.Contains("\"V1.0.0\"", run.Shown(null));
        run.ToLobby();
        Assert.Contains("UIRoot/Village", run.Shown("UIRoot"));
    }
}
