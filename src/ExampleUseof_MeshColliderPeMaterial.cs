/*
 * On each left-button press, casts a ray from the main camera through the cursor and logs the name
 * of the first object it hits.
 */
using UnityEngine;

public class ExampleUseof_MeshColliderPeMaterial : MonoBehaviour
{
    void Start()
    {

    }

    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out RaycastHit hit))
            {
                Debug.Log(hit.transform.gameObject.name);
            }
        }
    }
}
