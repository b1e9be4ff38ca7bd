using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Every test starts from a fresh engine: the stand-in is static state.</summary>
public abstract class TestBase
{
    protected TestBase()
    {
        Host.Reset();
    }

    /// <summary>A GameObject with a component of type T, as a scene would hold it.</summary>
    protected static T Make<T>(string name = null) where T : Component
    {
        return new GameObject(name ?? typeof(T).Name).AddComponent<T>();
    }

    /// <summary>Reads a script's field, private ones included, as a test peeks at its state.</summary>
    protected static T Get<T>(object target, string field)
    {
        return (T)target.GetType().GetField(field, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(target);
    }

    /// <summary>What act prints (Debug.Log, print), one line per entry, joined by spaces.</summary>
    protected static string Output(System.Action act)
    {
        var old = System.Console.Out;
        var w = new System.IO.StringWriter();
        System.Console.SetOut(w);
        try { act(); } finally { System.Console.SetOut(old); }
        return string.Join(" ", w.ToString().Split(new[] { '\r', '\n' }, System.StringSplitOptions.RemoveEmptyEntries));
    }

    /// <summary>The match scene in a mode, as the menu's Play loads it, run for the given seconds.</summary>
    protected static IngameManager Match(int mode, float seconds = 1f)
    {
        PlayerPrefs.SetInt("Mode", mode);
        Scenes.Register();
        SceneManager.LoadScene("Western");
        Host.Run(seconds);
        return IngameManager.instance;
    }
}
