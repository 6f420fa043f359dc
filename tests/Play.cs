using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

// The engine's objects are static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Reads the example's game as its screen shows it.</summary>
internal static class Play
{
    public static string Commands(this Game game, params string[] commands) => string.Concat(commands.Select(game.Run));

    public static string Text(string name) => Object.FindObjectsOfType<Text>().Where(t => t.name == name).Select(t => t.text).FirstOrDefault();

    public static T Find<T>(string name) where T : Component =>
        Object.FindObjectsOfType<T>().First(c => c.name == name || c.name == name + "(Clone)");
}
