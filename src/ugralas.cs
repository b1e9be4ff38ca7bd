using UnityEngine;
using UnityEngine.Events;

public class ugralas : MonoBehaviour
{
    [SerializeField] float jumpheight = 20f;
    [SerializeField] float jumpspeed = 3f;
    
    private float startY;
    private Vector3 v;
    public int[] poko;
    public UnityEvent roko;
    private float sinner;
    private float lastSinner;

    // Start is called before the first frame update
    void Start()
    {
        startY = transform.position.y;
    }
    /// <summary>
    /// The first step moves from the sine offset of the moment the object is enabled.
    /// </summary>
    private void OnEnable()
    {
        lastSinner = Mathf.Sin(Time.time * jumpspeed) * jumpheight;
    }
    /// <summary>
    /// Moves by the change in the sine offset since the last step, so other vertical movement is
    /// kept. With jumpspeed 3 one bob lasts about 2.1 s.
    /// </summary>
    private void FixedUpdate()
    {
        v = transform.position;
        sinner = Mathf.Sin(Time.time * jumpspeed) * jumpheight;
        v.y += sinner - lastSinner;
        transform.position = v;

        lastSinner = sinner;
    }
    void pok()
    {

    }
}
