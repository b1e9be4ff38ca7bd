/*
 * Adds one score when a Player enters, renaming the box from "1" to "0" so it counts only once.
 */
using UnityEngine;

public class BoxScript : MonoBehaviour
{
    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player" && transform.name == "1")
        {
            transform.name = "0";
            RocketRideScript.AddScore();
        }
    }
}
