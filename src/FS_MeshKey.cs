/*
 * Pairs a material with a static flag, both set by the constructor.
 */
using UnityEngine;


public class FS_MeshKey
{
    public Material mat;
    public bool isStatic;

    public FS_MeshKey(Material m, bool s)
    {
		isStatic = s;
        mat = m;
    }
}
