// Stand-in for the CoverShooter character asset as the game edited it: called members only.
using System.Collections;
using UnityEngine;

namespace CoverShooter
{
    /// <summary>
    /// The jump from the spawn (horse and parachute): Kick launches the character, which glides down
    /// under gravity at most FallSpeed; the jump ends on the ground plane y = 0 or after MaxTime,
    /// and then the local player's match HUD (IngameManager.ShowWhenJump) shows.
    /// </summary>
    public class HorseScript : MonoBehaviour
    {
        public float Mass = 100f;
        public float FallSpeed = 20f;
        public float MaxTime = 3f;
        Coroutine jump;

        /// <summary>Launches along direction pitched by vertical degrees (positive up) at force / Mass.</summary>
        public void Kick(Vector3 direction, float vertical, float force)
        {
            float p = vertical * Mathf.Deg2Rad;
            Vector3 flat = new Vector3(direction.x, 0f, direction.z).normalized;
            Vector3 velocity = (flat * Mathf.Cos(p) + Vector3.up * Mathf.Sin(p)) * (force / Mass);
            if (jump != null) StopCoroutine(jump);
            jump = StartCoroutine(Jump(velocity));
        }

        IEnumerator Jump(Vector3 velocity)
        {
            var motor = GetComponentInParent<CharacterMotor>();
            Transform body = motor ? motor.transform : transform;
            float t = 0f;
            while (t < MaxTime && body.position.y > 0f)
            {
                yield return null;
                float dt = Time.deltaTime;
                t += dt;
                velocity.y = Mathf.Max(velocity.y + Physics.gravity.y * dt, -FallSpeed);
                Vector3 pos = body.position + velocity * dt;
                if (pos.y < 0f) pos.y = 0f;
                body.position = pos;
            }
            if (motor && motor == CharacterMotor.myPlayer && IngameManager.instance) IngameManager.instance.ShowWhenJumped();
        }
    }
}
