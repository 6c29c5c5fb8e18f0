using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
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

    protected static string Text(string name) => Get<TMP_Text>(name).text;

    protected static PlayerAvatarScript Me => Get<PlayerAvatarScript>("[Player:1] Avatar");
    protected static PlayerAvatarScript Other => Get<PlayerAvatarScript>("[Player:2] Avatar");

    // A host session of that name on the battle lobby, with the local player spawned.
    protected static void HostSession(string name = "Room") => Do($"call NetworkRunnerHandler CreateGame {name} 1", "frames 2");

    // The local host in the lobby, standing on the ground; with a second player whose avatar is spawned too.
    protected static void Lobby(bool two = false)
    {
        HostSession();
        if (two) Do("join Room", "call \"[Player:2] Controller\" RPC_SpawnAvatar 3");
        Do("frames 30");
    }

    // The host and another machine's player in an arena, both avatars spawned. StartBattleGame picks 2 or 3; for
    // one of them it is called again until it picks that one.
    protected static void Arena(int scene = 0)
    {
        Lobby(true);
        do Do("call GameManager StartBattleGame", "frames 2", "call \"[Player:2] Controller\" RPC_SpawnAvatar 3");
        while (scene != 0 && SceneManager.GetActiveScene().buildIndex != scene);
        Do("frames 30");
    }

    protected IEnumerable<string> Errors => Log.Where(l => l.StartsWith("error:"));
}
