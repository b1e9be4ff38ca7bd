using CoverShooter;
using UnityEngine;

/// <summary>
/// Holds the health shown on the HUD (ArmorGui reads it): the local player's, or the character
/// that the kill cam watches.
/// </summary>
public class HealthGui : MonoBehaviour
{
    public static CharacterHealth characterHealth;

    private void Update()
    {
        // While the kill cam is on, IngameManager points characterHealth at the watched character.
        if (!IngameManager.instance.Camera.isKillCam && CharacterMotor.myPlayer)
        {
            characterHealth = CharacterMotor.myPlayer.GetComponent<CharacterHealth>();
        }
    }
}
