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

    protected IEnumerable<string> Errors => Log.Where(l => l.StartsWith("error:"));
}
