using UnityEngine;

/// <summary>
/// On a ramp's replacer panel: shows which of its two in-between shapes the edited piece has, or
/// neither.
/// </summary>
public class Replacer : MonoBehaviour
{
    [SerializeField] private GameObject First;
    [SerializeField] private GameObject Second;

    public void Set(bool first, bool second)
    {
        First.SetActive(first);
        Second.SetActive(second);
    }
}
