/*
 * On each left-button press, casts a ray along this object's forward axis and passes the hit
 * object, this position, this right axis and capMaterial to BLINDED_AM_ME.MeshCut.Cut. The second
 * returned object gets a Rigidbody if it has none and is destroyed one second later. When
 * selected, gizmos draw three 5-unit forward lines from the position and from points 0.5 above and
 * below it.
 */
using UnityEngine;

public class ExampleUseof_MeshCut : MonoBehaviour
{
    public Material capMaterial;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

        if(Input.GetMouseButtonDown(0))
        {
            if(Physics.Raycast(transform.position, transform.forward, out RaycastHit hit))
            {
                GameObject[] pieces = BLINDED_AM_ME.MeshCut.Cut(hit.collider.gameObject, transform.position, transform.right, capMaterial);
                if(!pieces[1].GetComponent<Rigidbody>())
                {
                    pieces[1].AddComponent<Rigidbody>();
                }
                Destroy(pieces[1], 1);
            }
        }
    }

    private void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawLine(transform.position, transform.position + transform.forward * 5);
        Gizmos.DrawLine(transform.position + transform.up * 0.5f, transform.position + transform.up * 0.5f + transform.forward * 5);
        Gizmos.DrawLine(transform.position + (-transform.up) * 0.5f, transform.position + (-transform.up) * 0.5f + transform.forward * 5);
        Gizmos.DrawLine(transform.position, transform.position + transform.up * 0.5f);
        Gizmos.DrawLine(transform.position, transform.position + (-transform.up) * 0.5f);
    }
}
