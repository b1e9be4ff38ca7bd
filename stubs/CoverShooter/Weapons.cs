// Stand-in for the CoverShooter character asset as the game edited it: called members only.
using System;
using UnityEngine;

namespace CoverShooter
{
    public enum WeaponType { Pistol, Rifle, Shotgun, Sniper, ChainSaw, Medkit }

    /// <summary>A weapon slot of a character: the weapon object and its kind.</summary>
    [Serializable]
    public class WeaponDescription
    {
        public GameObject Item;
        public WeaponType Type;
    }

    /// <summary>A gun on a weapon object: its item id and ammunition.</summary>
    public class Gun : MonoBehaviour
    {
        public int weaponID;
        public bool isChainSaw;
        public int ClipSize = 30;
        public int MaxAmmo = 90;
        /// <summary>Rounds in the clip and rounds in reserve.</summary>
        public int Clip = 30;
        public int AllClip = 90;

        public void fullAmmo()
        {
            Clip = ClipSize;
            AllClip = MaxAmmo;
        }
    }
}
