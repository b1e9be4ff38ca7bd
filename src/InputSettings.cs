using UnityEngine;

public class InputSettings : MonoBehaviour
{
    public static InputSettings instantiate;

    private void Awake()
    {
        instantiate = this;
    }

    /// <summary>
    /// Saves the chosen control: 1 for tap mode, 0 for the other.
    /// </summary>
    public void SetTapMode(bool tapMode)
    {
        SaveSystem.SetInt("TapMode", tapMode ? 1 : 0);
    }
}
