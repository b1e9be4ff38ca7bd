// Stand-in for the CoverShooter character asset as the game edited it: called members only.
using UnityEngine;

namespace CoverShooter
{
    /// <summary>
    /// A character (the local player, a remote player or an AI). It lists itself in
    /// IngameManager.CharacterMotors while it exists; AI characters also show on the minimap.
    /// </summary>
    public class CharacterMotor : MonoBehaviour
    {
        /// <summary>The local player's motor and transform, set when it starts.</summary>
        public static CharacterMotor myPlayer;
        public static Transform myPlayerT;

        public bool isAI;
        public bool isMyPlayer;
        public bool isGigant;
        /// <summary>A downed character waiting to be revived; Revive() stands it up.</summary>
        public bool isRevive;
        public string PlayerName;
        public int VehicleID = -1;
        /// <summary>The weapon slots (the game's six inventory slots).</summary>
        public WeaponDescription[] Weapons = { new WeaponDescription(), new WeaponDescription(), new WeaponDescription(),
            new WeaponDescription(), new WeaponDescription(), new WeaponDescription() };
        /// <summary>0 is no weapon, n is Weapons[n - 1].</summary>
        public int CurrentWeapon;
        public HorseScript HorseScript;
        public int Potions;
        /// <summary>The last emote played (-1: none).</summary>
        public int Emoji = -1;

        CharacterHealth health;
        PhotonView view;
        bool onMiniMap;

        public PhotonView photonView { get { if (!view) view = GetComponent<PhotonView>(); return view; } }

        public bool IsAlive { get { if (!health) health = GetComponent<CharacterHealth>(); return !health || health.Health > 0f; } }

        /// <summary>The gun of the current weapon, or null.</summary>
        public Gun Gun
        {
            get
            {
                if (CurrentWeapon < 1 || CurrentWeapon > Weapons.Length || Weapons[CurrentWeapon - 1] == null || !Weapons[CurrentWeapon - 1].Item) return null;
                return Weapons[CurrentWeapon - 1].Item.GetComponent<Gun>();
            }
        }

        void Start()
        {
            if (GetComponent<AIInventory>()) isAI = true;
            isMyPlayer = !isAI && (!photonView || photonView.isMine);
            if (string.IsNullOrEmpty(PlayerName))
                PlayerName = !isAI && photonView && photonView.owner != null ? photonView.owner.NickName : name;
            if (isMyPlayer)
            {
                myPlayer = this;
                myPlayerT = transform;
            }
            if (IngameManager.instance)
            {
                IngameManager.instance.CharacterMotors.Add(this);
                if (isMyPlayer && IngameManager.instance.Camera) IngameManager.instance.Camera.Target = this;
            }
            if (isAI && FindObjectOfType<MiniMapScript>())
            {
                MiniMapScript.Register(transform);
                onMiniMap = true;
            }
        }

        void OnDestroy()
        {
            if (!ReferenceEquals(IngameManager.instance, null)) IngameManager.instance.CharacterMotors.Remove(this);
            if (onMiniMap) MiniMapScript.UnRegister(transform);
        }

        /// <summary>The local player's id is PhotonNetwork.player.ID; others give their owner's id, AI their view id.</summary>
        public int GetMyID()
        {
            if (isMyPlayer) return PhotonNetwork.player.ID;
            if (!photonView) return -1;
            return isAI ? photonView.viewID : photonView.ownerId;
        }

        /// <summary>Selects weapon n (0: none) and shows only its item; an n without a slot is ignored.</summary>
        public void InputWeapon(int n)
        {
            if (n < 0 || n > Weapons.Length) return;
            CurrentWeapon = n;
            for (int i = 0; i < Weapons.Length; i++)
                if (Weapons[i] != null && Weapons[i].Item) Weapons[i].Item.SetActive(i == n - 1);
        }

        public void Revive()
        {
            isRevive = false;
        }

        public void AddPotion()
        {
            Potions++;
        }

        /// <summary>Plays emote id on every client.</summary>
        public void OnEmoji(int id)
        {
            if (photonView) photonView.RPC("OnEmojiPhoton", PhotonTargets.All, id);
            else OnEmojiPhoton(id);
        }

        [PunRPC]
        public void OnEmojiPhoton(int id)
        {
            Emoji = id;
            var animator = GetComponent<Animator>();
            if (animator) animator.SetTrigger("Emoji");
        }
    }
}
