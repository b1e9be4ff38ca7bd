/*
 * Empty component: its Start and Update methods do nothing.
 */
using UnityEngine;

public class meshBuki : MonoBehaviour
{
    void Start()
    {
        
    }

    void Update()
    {
        
    }
}
