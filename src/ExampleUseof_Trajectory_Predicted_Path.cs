/*
 * In the editor, turns angle into a direction through AngleToVector2D, rotates it from local to
 * world space, scales it by initSpeed, and draws the points from Trajectory_Predicted_Path as wire
 * spheres joined by lines from this position.
 */
using UnityEngine;

public class ExampleUseof_Trajectory_Predicted_Path : MonoBehaviour
{
    public float initSpeed = 20, angle = 45, initHeight = 10;

    void Start()
    {

    }

    void Update()
    {

    }

    void OnDrawGizmos()
    {
        Vector3 startVelocity = transform.TransformDirection(BLINDED_AM_ME.Math_Functions.AngleToVector2D(angle)) * initSpeed;
        Vector3[] trajectory = BLINDED_AM_ME.Math_Functions.Trajectory_Predicted_Path(transform.position, startVelocity, Physics.gravity, initHeight, 10);
        Gizmos.DrawLine(transform.position, trajectory[0]);
        for(int i = 0; i < trajectory.Length; i++)
        {
            Gizmos.DrawWireSphere(trajectory[i], 0.5f);
            if(i > 0)
            {
                Gizmos.DrawLine(trajectory[i - 1], trajectory[i]);
            }
        }
    }
}
