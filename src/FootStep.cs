/*
 * Given a foot index, spawns from the FootPool at that foot's position, but only when the vehicle
 * has a user whose isMyPlayer is true.
 */
using UnityEngine;

public class FootStep : MonoBehaviour
{
    [SerializeField] private SynchronizeVehicle synchronizeVehicle;

    [SerializeField] private Transform[] FootTrans;
    public void OnFootStep(int id)
    {
        if (synchronizeVehicle.User && synchronizeVehicle.User.isMyPlayer)
        {
            Pool.Spawn(Paths.poolName.FootPool, FootTrans[id].position);
        }
    }
}
