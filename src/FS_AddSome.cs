/*
 * Once a second, forever, clones this object and removes the clone's copy of this component so
 * clones never spawn clones.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FS_AddSome: MonoBehaviour
{

	void Start()
	{
		StartCoroutine(MakeSomeNewOnes());
	}

	IEnumerator MakeSomeNewOnes()
	{
		while(true) {
			Destroy(Instantiate(gameObject).GetComponent<FS_AddSome>());
			yield return new WaitForSeconds(1f);
		}
	}
}
