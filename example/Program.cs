// The start: plays Unity's part. Builds the menu, clicks as a player would (next mode, the weapon list, Play),
// runs 30 s of the offline match against the AI, and prints what the screen's texts show after each step.
using System;
using System.Linq;
using CoverShooter;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Program
{
    public static void Main()
    {
        Host.Reset();
        Scenes.Register();
        SceneManager.LoadScene("Menu");
        Host.Run(1f);
        Show("Menu");

        Object.FindObjectOfType<MainScript>().NextSelectMode();
        Host.Frame();
        Show("Next mode");

        MenuScript.instatiate.ShowMenu("SelectWeapons");
        Host.Frame();
        Show("Weapon list");

        MenuScript.instatiate.ShowMenu("Main");
        MenuScript.instatiate.Play();
        Host.Run(1f);
        Show("Play: the match starts");

        IngameManager.instance.JumpBtnPress();
        Host.Run(4f);
        Show("Jumped");
        for (int i = 0; i < 5; i++)
        {
            Host.Run(5f);
            Show("Match");
        }
    }

    static void Show(string step)
    {
        Console.WriteLine("==== " + step + " (scene " + SceneManager.GetActiveScene().name + ", " + Time.time.ToString("0.0") + " s)");
        foreach (var t in Object.FindObjectsOfType<Text>())
            if (!string.IsNullOrEmpty(t.text))
                Console.WriteLine("  " + (t.transform.parent ? t.transform.parent.name + "/" : "") + t.name + ": " + t.text.TrimEnd('\n').Replace("\n", " / "));
        var im = IngameManager.instance;
        if (!im || SceneManager.GetActiveScene().name != "Western") return;
        var ai = Object.FindObjectOfType<SpawnEnemies>().enemiesCM;
        var me = CharacterMotor.myPlayer;
        Console.WriteLine("  timer " + im.TimeText.text + " | AI alive " + ai.Count(m => m && m.IsAlive) + "/" + ai.Count + " | pickups " + im.PickUpWeapons.Count
            + " | storm " + IngameManager.CylinderSize.ToString("0") + " across | player " + (me ? "at " + me.transform.position + (me.IsAlive ? ", alive" : ", dead") : "not spawned"));
    }
}
