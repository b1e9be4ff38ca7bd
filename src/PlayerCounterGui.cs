using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows how many players are left in an online match.
/// </summary>
public class PlayerCounterGui : MonoBehaviour
{
    /// <summary>Set once the local player has been declared the winner.</summary>
    public bool win;
    /// <summary>The ids of the players left.</summary>
    public List<int> counts = new List<int>();
    [SerializeField] private Text text;

    public void Add(int id)
    {
        if (!counts.Contains(id))
        {
            counts.Add(id);
        }
        text.text = counts.Count.ToString();
    }

    public void Del(int id)
    {
        counts.Remove(id);
        text.text = counts.Count.ToString();
    }
}
