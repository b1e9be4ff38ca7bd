/*
 * Asset holding emote sprites and names plus revive offset lists. GetSprite finds the sprite named
 * "E_" plus names[id], searching only the first emojilen sprites, and returns null when none
 * match.
 */
using UnityEngine;
[CreateAssetMenu(fileName = "Emojitems", menuName = "GameObject/Emojitems")]
public class Emojitems : ScriptableObject
{
    public Sprite[] sprites;
    public string[] names;
    public int emojilen = 48;
    public ReviveOffsets[] reviveOffsets;

    [System.Serializable]
    public class ReviveOffsets
    {
        public Vector3[] Offsets;
    }
    
    public Sprite GetSprite(int id)
    {
        string name = "E_" + names[id];

        for (int i = 0; i < emojilen; i++)
        {
            if (sprites[i].name == name) return sprites[i];
        }
        return null;
    }
}
