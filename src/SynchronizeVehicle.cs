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
        User = IngameManager.instance.CharacterMotors.Find(m => m && m.VehicleID == photonView.viewID);
    }
}
