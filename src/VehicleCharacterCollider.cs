/*
 * Sets the local player's VehicleID to -1 when this trigger meets an object from another hierarchy
 * whose root is tagged neither Player nor Enemy.
 */
using CoverShooter;
using UnityEngine;

public class VehicleCharacterCollider : MonoBehaviour
{
    static string tag;
    private void OnTriggerEnter(Collider collision)
    {
        if (transform.root != collision.transform.root)
        {
            tag = collision.transform.root.tag;
            if (tag != "Player" && tag != "Enemy")
            {
                CharacterMotor.myPlayer.VehicleID = -1;
            }
        }
    }
}
