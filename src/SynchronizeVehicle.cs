using CoverShooter;
using UnityEngine;

/// <summary>
/// On a vehicle: User is its driver, the character whose VehicleID is this vehicle's view ID, or
/// null when nobody drives it.
/// </summary>
public class SynchronizeVehicle : Photon.MonoBehaviour
{
    public CharacterMotor User;

    void Update()
    {
        int id = photonView.viewID;
        if (User && User.VehicleID == id)
        {
            return;
        }
        User = null;
        foreach (CharacterMotor m in IngameManager.instance.CharacterMotors)
        {
            if (m && m.VehicleID == id)
            {
                User = m;
                break;
            }
        }
    }
}
