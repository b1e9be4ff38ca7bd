// Stand-in for the BLINDED_AM_ME mesh and math helpers: projectile math for real, mesh cutting as a plain copy.
using UnityEngine;

namespace BLINDED_AM_ME
{
    public static class Math_Functions
    {
        /// <summary>The unit vector at angle degrees from +x towards +y.</summary>
        public static Vector3 AngleToVector2D(float angle)
        {
            float r = angle * Mathf.Deg2Rad;
            return new Vector3(Mathf.Cos(r), Mathf.Sin(r), 0f);
        }

        /// <summary>
        /// numPoints points of the flight from start at velocity under gravity (downwards), evenly
        /// spread in time up to the landing, height below start; the last point is the landing.
        /// </summary>
        public static Vector3[] Trajectory_Predicted_Path(Vector3 start, Vector3 velocity, Vector3 gravity, float height, int numPoints)
        {
            // Landing time: start.y + v t + g t^2 / 2 = start.y - height, the later root.
            float g = gravity.y, v = velocity.y;
            float time = (-v - Mathf.Sqrt(v * v - 2f * g * height)) / g;
            var points = new Vector3[numPoints];
            for (int i = 0; i < numPoints; i++)
            {
                float t = time * (i + 1) / numPoints;
                points[i] = start + velocity * t + gravity * (0.5f * t * t);
            }
            return points;
        }
    }

    public static class MeshCut
    {
        /// <summary>Cutting the mesh is a renderer's job here: returns victim and a copy of it (same pose and parent).</summary>
        public static GameObject[] Cut(GameObject victim, Vector3 anchorPoint, Vector3 normalDirection, Material capMaterial)
        {
            Transform t = victim.transform;
            GameObject copy = Object.Instantiate(victim, t.position, t.rotation, t.parent);
            copy.name = victim.name;
            return new GameObject[] { victim, copy };
        }
    }
}
