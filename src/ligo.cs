/*
 * Sets the attached renderer's lightmap index to a fixed value at start.
 */
using UnityEngine;

public class ligo : MonoBehaviour {
	
	void Start () {
        GetComponent<Renderer>().lightmapIndex = 14;

    }
    void Update () {
		
	}
}
