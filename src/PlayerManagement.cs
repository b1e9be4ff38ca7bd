using CoverShooter;
using UnityEngine;

/// <summary>
/// Changes a player's health from the master client, e.g. in a toxic area.
/// </summary>
public class PlayerManagement : MonoBehaviour
{
    public static PlayerManagement Instance;

    void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Hits the player's character by -amount (through OnHitPhoton on every client, with no
    /// attacker); nobody is hit for a view that no player owns.
    /// </summary>
    public void ModifyHealth(PhotonPlayer player, int amount)
    {
        if (player == null)
        {
            return;
        }

        foreach (CharacterMotor m in IngameManager.instance.CharacterMotors)
        {
            if (m && !m.isAI && m.photonView.ownerId == player.ID)
            {
                m.photonView.RPC("OnHitPhoton", PhotonTargets.All, m.transform.position, (float)-amount, -1);
                return;
            }
        }
    }
}
