// Stand-in for the CoverShooter character asset as the game edited it: called members only.
using UnityEngine;

namespace CoverShooter
{
    /// <summary>A character's health; the last attacker is kept as killerID.</summary>
    public class CharacterHealth : MonoBehaviour
    {
        public float Health = 100f;
        public float MaxHealth = 100f;
        public int killerID = -1;

        /// <summary>Sets the health, capped at MaxHealth; a negative value heals fully.</summary>
        public void SetHealth(float value)
        {
            Health = value < 0f ? MaxHealth : Mathf.Min(value, MaxHealth);
        }

        /// <summary>A hit from attackerId. At 0 the local player's ResetOnDeath.OnDead runs.</summary>
        [PunRPC]
        public void OnHitPhoton(Vector3 hitpoint, float damage, int attackerId)
        {
            if (Health <= 0f) return;
            killerID = attackerId;
            Health = Mathf.Max(0f, Health - damage);
            if (Health > 0f) return;
            var motor = GetComponent<CharacterMotor>();
            var reset = GetComponent<ResetOnDeath>();
            if (motor && motor.isMyPlayer && reset) reset.OnDead();
        }
    }
}
