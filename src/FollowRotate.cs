using UnityEngine;

public class FollowRotate : MonoBehaviour
{
    [SerializeField] private Transform Target;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    Vector3 rotation = Vector3.zero;
    float lastR;
    // Update is called once per frame
    void FixedUpdate()
    {
        // A change of more than half a degree copies the target's X tilt onto Z. Otherwise Z eases
        // back to zero.
        if (Mathf.Abs(Target.localRotation.eulerAngles.x - lastR) > 0.5f)
        {
            rotation.z = Target.localRotation.eulerAngles.x;
        }
        else
        {
            // DeltaAngle maps 350 to -10, so the easing takes the short way.
            rotation.z = Mathf.Lerp(Mathf.DeltaAngle(0, rotation.z), 0, Time.deltaTime * 3);
        }

        transform.localRotation = Quaternion.Euler(rotation);
        lastR = Target.localRotation.eulerAngles.x;
    }
}
