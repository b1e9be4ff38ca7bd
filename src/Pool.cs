using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Short-lived effects by kind (an index into Prefabs, e.g. Paths.poolName.FootPool): a spawn
/// reuses an idle copy of the kind or makes a new one, and each copy goes idle again after
/// LifeTime seconds.
/// </summary>
public class Pool : MonoBehaviour
{
    public static Pool instance;
    [SerializeField] private GameObject[] Prefabs = new GameObject[0];
    [SerializeField] private float LifeTime = 2f;
    private List<GameObject>[] copies;

    void Awake()
    {
        instance = this;
        copies = new List<GameObject>[Prefabs.Length];
        for (int i = 0; i < Prefabs.Length; i++)
        {
            copies[i] = new List<GameObject>();
        }
    }

    public static void Spawn(int kind, Vector3 position)
    {
        List<GameObject> list = instance.copies[kind];
        GameObject g = null;
        foreach (GameObject c in list)
        {
            if (c && !c.activeSelf)
            {
                g = c;
                break;
            }
        }
        if (g == null)
        {
            g = Instantiate(instance.Prefabs[kind], position, Quaternion.identity, instance.transform);
            list.Add(g);
        }
        else
        {
            g.transform.position = position;
        }
        g.SetActive(true);
        instance.StartCoroutine(instance.Idle(g));
    }

    IEnumerator Idle(GameObject g)
    {
        yield return new WaitForSeconds(LifeTime);
        if (g)
        {
            g.SetActive(false);
        }
    }
}
