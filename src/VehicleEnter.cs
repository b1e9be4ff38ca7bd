/*
 * Offers the local player an enter prompt for the parent vehicle while they stand within 1.9 units
 * of it and are not giant, checking every 0.3 seconds. The static EnterableVehicle records which
 * vehicle the prompt belongs to. showedEnter makes each show or hide call fire once per change,
 * and disabling hides a prompt that is still on screen.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class VehicleEnter : MonoBehaviour
{
    private MSVehicleControllerFree VehicleController;
    private SynchronizeVehicle synchronizeVehicle;
    public static MSVehicleControllerFree EnterableVehicle;
    private bool showedEnter;
    /// <summary>
    /// Created once and shared by all instances, so no new wait object is made on each poll.
    /// </summary>
    static WaitForSeconds w03 = new WaitForSeconds(0.3f);
    /// <summary>
    /// The polling loop starts again each time the vehicle is enabled, as disabling stops it.
    /// </summary>
    private void OnEnable()
    {
        VehicleController = GetComponentInParent<MSVehicleControllerFree>();
        synchronizeVehicle= GetComponentInParent<SynchronizeVehicle>();
        StartCoroutine(Check());
    }

    IEnumerator Check()
    {
        while (true)
        {
            yield return w03;
            if (CoverShooter.CharacterMotor.myPlayerT && Vector3.Distance(CoverShooter.CharacterMotor.myPlayerT.position, transform.position) < 1.9f && !CoverShooter.CharacterMotor.myPlayer.isGigant)
            {
                if (!showedEnter)
                {
                    showedEnter = true;
                    if (EnterableVehicle != VehicleController)
                    {
                        // When several vehicles are in range, the last one to detect the player
                        // wins.
                        EnterableVehicle = VehicleController;
                    }
                    GuiManager.instance.ShowEnter();
                }
            }
            else if (showedEnter)
            {
                showedEnter = false;
                GuiManager.instance.HideEnter();
            }
        }
    }
    private void OnDisable()
    {
        if (showedEnter)
        {
            showedEnter = false;
            GuiManager.instance.HideEnter();
        }
    }
}
