using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts the example host afresh at the main menu and drives it with the README's commands.
public abstract class GameTest
{
    protected readonly List<string> Log = new List<string>();

    protected GameTest()
    {
        Debug.Output = Log.Add;
        Host.Start();
    }

    protected static void Do(params string[] commands)
    {
        foreach (var c in commands) Assert.True(Host.Execute(c));
    }

    protected static T Get<T>(string name) => Host.Find(name).GetComponent<T>();

    protected static bool Shown(string name) => Host.Find(name, false) != null;

    protected static PlayerAvatarScript Me => Get<PlayerAvatarScript>("[Player:1] Avatar");
    protected static PlayerAvatarScript Other => Get<PlayerAvatarScript>("[Player:2] Avatar");

    // The local host in the lobby, standing on the ground; with a second player whose avatar is spawned too.
    protected static void Lobby(bool two = false)
    {
        Do("call NetworkRunnerHandler CreateGame Room 1", "frames 2");
        if (two) Do("join Room", "call \"[Player:2] Controller\" RPC_SpawnAvatar 3");
        Do("frames 30");
    }

    protected IEnumerable<string> Errors => Log.Where(l => l.StartsWith("error:"));
}
