/*
 * Empty component: Start and Update have no body, so it does nothing.
 */
using UnityEngine;

public class box : MonoBehaviour
{
    void Start()
    {
        
    }

    void Update()
    {
        
    }
}
