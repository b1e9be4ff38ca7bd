/*
 * Lays each train car along a closed track from the Photon server clock, so where it sits depends
 * only on elapsed match time and not on frame rate. Start records how far each car sits behind the
 * first one and the wheels' rest poses, and LateUpdate turns elapsed time into a distance around
 * the loop that places every car and turns every wheel.
 */
using Photon;
using UnityEngine;

public class TrainScript : UnityEngine.MonoBehaviour
{
    [SerializeField] private TrainManager trainManager;
    [SerializeField] private IngameManager ingameManager;
    [SerializeField] private Transform[] trains;
    [SerializeField] private float[] bdists;
    [SerializeField] private float[] followdists;
    [SerializeField] private Transform[] Wheels;
    [SerializeField] private float speed = 20;
    [SerializeField] private float WheelSpeed = 2;
    private int startTime;
    private float dist;
    Vector3 p1;
    Vector3 p2;
    Vector3 relativePos;
    float d1, d2;
    float adist;
    Quaternion[] wheelRotations;
    // Start is called before the first frame update
    void Start()
    {
        // Inspector values are replaced here, and entry 0 stays zero, which keeps the first car at
        // the lead distance.
        followdists = new float[trains.Length];

        for (int i = 1; i < trains.Length; i++)
        {
            followdists[i] += Vector3.Distance(trains[0].position, trains[i].position);
        }
        ingameManager = IngameManager.instance;
        wheelRotations = new Quaternion[Wheels.Length];
        for (int i = 0; i < Wheels.Length; i++)
        {
            wheelRotations[i] = Wheels[i].localRotation;
        }
    }

    void LateUpdate()
    {
        // speed is seconds per lap: 30000 ms elapsed with speed 20 gives 1.5, which wraps to 0.5,
        // or half of allDistance.
        dist = ((PhotonNetwork.ServerTimestamp - ingameManager.StartTime) / 1000f / speed % 1f) * trainManager.allDistance;
        for (int i = 0; i < trains.Length; i++)
        {
            // The front and rear ends sit half a car length either side of the car's centre. With
            // allDistance 1000, dist 10, follow 30 and length 20, d1 is -10 and wraps to 990,
            // while d2 is -30 and wraps to 970.
            d1 = dist - followdists[i] + bdists[i] / 2;
            if (d1 < 0)
            {
                d1 = trainManager.allDistance + d1;
            }
            if (trainManager.allDistance < d1)
            {
                d1 -= trainManager.allDistance;
            }

            d2 = dist - bdists[i] / 2 - followdists[i];
            if (d2 < 0)
            {
                d2 = trainManager.allDistance + d2;
            }
            p1 = trainManager.GetPoint(d1);
            p2 = trainManager.GetPoint(d2);
            relativePos = p1 - p2;
            trains[i].rotation = Quaternion.LookRotation(relativePos, Vector3.up);
            trains[i].position = Vector3.Lerp(p1,
                p2,
                0.5f);
        }
        // The wheels turn by the angle that the shared clock gives, from their pose at start.
        for (int i = 0; i < Wheels.Length; i++)
        {
            Wheels[i].localRotation = wheelRotations[i] * Quaternion.Euler(0, 0, (((PhotonNetwork.ServerTimestamp - ingameManager.StartTime) / 1000f) * WheelSpeed));
        }
    }
}
