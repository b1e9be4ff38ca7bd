/*
 * Treats the waypoints as a closed loop and maps a distance along it to a position. Start builds
 * cumulative lengths, including the closing segment back to the first waypoint, and GetPoint
 * interpolates within the segment that holds the distance.
 */
using UnityEngine;

public class TrainManager : MonoBehaviour
{
    [SerializeField]
    Transform[] WayPoint;

    
    float[] Distances;

   public float allDistance = 0;
    // Start is called before the first frame update
    void Start()
    {
        // Distances[k] is the path length up to waypoint k, and the extra last entry holds the
        // full loop length.
        Distances = new float[WayPoint.Length+1];
        Distances[0] = 0;
        for (int i = 0; i < WayPoint.Length - 1; i++)
        {
            allDistance += Vector3.Distance(WayPoint[i].position, WayPoint[i+1].position);
            Distances[i+1]= allDistance;
        }
        allDistance += Vector3.Distance(WayPoint[WayPoint.Length-1].position, WayPoint[0].position);
        Distances[WayPoint.Length] = allDistance;
    }

  public Vector3 GetPoint(float dist)
    {
        // Uses the segment before the first cumulative distance not below dist. For example,
        // waypoints (0,0,0), (10,0,0), (10,0,10) give Distances 0, 10, 20, 34.14, and dist 15
        // picks segment 1 with s 0.5, which is (10,0,5). A dist of 0 returns the first waypoint.
        // Past allDistance nothing matches, so a stays 1 and s exceeds 1.
        int a = 1;
        for (int i = 0; i < Distances.Length; i++)
        {
            if (Distances[i]>=dist)
            {
                a = Mathf.Max(i - 1, 0);
                break;
            }
        }

        float s = (dist - Distances[a]) / (Distances[(a+1)]-Distances[a]);
    
        // The modulo lets the last segment end back at WayPoint[0].
        Vector3 point = WayPoint[a].position + (WayPoint[(a + 1) % WayPoint.Length].position - WayPoint[a].position) * s;
        return point;
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
