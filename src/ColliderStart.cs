using System.Collections;
using UnityEngine;

/// <summary>
/// On a built piece: its colliders start off and turn on after Delay, once the piece has risen,
/// so a new piece does not push the players around it.
/// </summary>
public class ColliderStart : MonoBehaviour
{
    [SerializeField] private float Delay = 0.5f;

    IEnumerator Start()
    {
        Collider[] colliders = GetComponentsInChildren<Collider>();
        foreach (Collider c in colliders)
        {
            c.enabled = false;
        }
        yield return new WaitForSeconds(Delay);
        foreach (Collider c in colliders)
        {
            if (c)
            {
                c.enabled = true;
            }
        }
    }
}
