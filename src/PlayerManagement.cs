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
    /// A negative amount hits the player's character (through OnHitPhoton on every client, with no
    /// attacker); a positive one heals it, up to its MaxHealth.
    /// </summary>
    public void ModifyHealth(PhotonPlayer player, int amount)
    {
        foreach (CharacterMotor m in IngameManager.instance.CharacterMotors)
        {
            if (!m || m.isAI || m.photonView.ownerId != player.ID)
            {
                continue;
            }
            CharacterHealth health = m.GetComponent<CharacterHealth>();
            if (amount < 0)
            {
                m.photonView.RPC("OnHitPhoton", PhotonTargets.All, m.transform.position, (float)-amount, -1);
            }
            else
            {
                health.SetHealth(health.Health + amount);
            }
            return;
        }
    }
}
