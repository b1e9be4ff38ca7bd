/*
 * Runs one match scene, or stands idle when isLobby is set. Awake reads a rectangular map bound
 * from a marker object, chooses online or offline Photon play from the saved mode, seeds Unity's
 * random generator from a shared number and shuffles the spawn points. Start picks a mode branch
 * that either sets up the shrinking storm cylinder or destroys it. It also starts coroutines that
 * spawn the local player and, on the master client, weapons, wood and medkits. Every frame, Update
 * turns the Photon server time elapsed since a shared start time into the storm's scale, which
 * isOnStorm, RandomPoint and GetRandomWeaponPos read through the static CylinderSize and
 * StormOrigin. Room custom properties carry the shared start time, the weapons-spawned flag and
 * the match length; offline, the same handler is called directly.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CoverShooter;
using ExitGames.Client.Photon;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandardAssets.Cameras;
using Hashtable = ExitGames.Client.Photon.Hashtable;
using Random = UnityEngine.Random;

/// <summary>
/// Scene-wide manager; Awake stores it in the static instance, which the static isOnStorm overloads
/// read RadiusFix through.
/// </summary>
public class IngameManager : MonoBehaviour
{
    public ThirdPersonCamera Camera;
    public Text TimeText;
    /// <summary>
    /// Filled from stromImage only in Start's storm branch; StormImageState toggles it.
    /// </summary>
    private static GameObject StromImage;
    public static IngameManager instance;
    [SerializeField] private GameObject stromImage;
    /// <summary>
    /// Storm centre with y forced to 0, so storm checks measure horizontal distance from it.
    /// </summary>
    public static Vector3 StormOrigin;
    public static bool isBattleRoyale;
    public Transform MapCenter;
    public Transform StormCylinder;
    /// <summary>
    /// Current storm diameter in world units. Start sets it to 999999 so storm checks effectively
    /// never trigger until a storm branch gives it a real size.
    /// </summary>
    public static float CylinderSize;
    /// <summary>
    /// The cylinder's starting x scale; Update multiplies it by the shrink fraction each frame.
    /// </summary>
    private float CylinderFullSize;
    private Vector3 CylinderScale;
    public float TilingX = 450f;
    /// <summary>
    /// Multiplies the storm radius in every check, so the safe circle used by the code is slightly
    /// smaller than the drawn cylinder.
    /// </summary>
    public float RadiusFix = 0.99f;
    /// <summary>
    /// Seconds left in the match; Update recomputes it from server time whenever a storm and start
    /// time exist.
    /// </summary>
    public float GameTime;
    /// <summary>
    /// Match length in seconds, the reference for the fraction GameTime / fullTime.
    /// </summary>
    public float fullTime;

    public GameObject[] ShowWhenJump;

    [SerializeField] private GameObject JumpButton;
    private PhotonView photonView;
    private int startTime;
    /// <summary>
    /// Holds [minX, maxX, minZ, maxZ], filled in Awake from MapBound before that marker is
    /// destroyed.
    /// </summary>
    public float[] MapBounds = new float[4];
    [SerializeField] private Transform MapBound;
    public LayerMask lm2;

    /// <summary>
    /// Clamps x and z into MapBounds in place and leaves y alone. With bounds [0, 500, 0, 500], the
    /// point (-3, 10, 620) becomes (0, 10, 500) and the method returns true. It returns false when
    /// nothing changed.
    /// </summary>
    public bool CheckBound(ref Vector3 pos)
    {
        cb = false;
        if (MapBounds[0]>pos.x)
        {
            pos.x = MapBounds[0];
            cb = true;
        }
        else if (MapBounds[1] < pos.x)
        {
            pos.x = MapBounds[1];
            cb = true;
        }
        
        if (MapBounds[2] > pos.z)
        {
            pos.z = MapBounds[2];
            cb = true;
        }
        else if (MapBounds[3] < pos.z)
        {
            pos.z = MapBounds[3];
            cb = true;
        }
        return cb;
    }

    /// <summary>
    /// Unlike the ref overload, this changes nothing. It returns true when the point lies outside
    /// the bounds, which is why RandomPoint treats true as a rejection.
    /// </summary>
    public bool CheckBound(Vector3 pos)
    {
        return MapBounds[0] > pos.x || MapBounds[1] < pos.x || MapBounds[2] > pos.z || MapBounds[3] < pos.z;
    }
    
    public void ShowWhenJumped()
    {
        // Null entries are skipped, so unassigned slots in the inspector array are harmless.
        for (int i = 0; i < ShowWhenJump.Length; i++)
        {
            if (ShowWhenJump[i] != null)
            {
                ShowWhenJump[i].SetActive(true);
            }
        }
    }

    /// <summary>
    /// Pickup transforms searched by GetRandomWeaponPos and GetClosestWeapon.
    /// </summary>
    public List<Transform> PickUpWeapons = new List<Transform>();
    public Dictionary<int, Material> PickUpWeaponMats = new Dictionary<int, Material>();

    /// <summary>
    /// The jump button is single use: it hides itself. Outside debug mode the jump is a Kick on the
    /// motor's HorseScript along the player's forward direction with the camera's vertical value
    /// and 2000. In debug mode the post-jump UI is shown at once instead.
    /// </summary>
    public void JumpBtnPress()
    {
        JumpButton.SetActive(false);
        if (!DebugMode)
        {
            myPlayer.GetComponent<CharacterMotor>().HorseScript.Kick(myPlayer.transform.forward, Camera.Vertical, 2000f);
        }
        else
        {
            ShowWhenJumped();
        }
    }

    public static Transform myPlayer;
    public Transform pivot;
    public static Transform AiTarget;

    public ClothItems clothItems;
    public GameObject ParachuteModelPrefab;


    /// <summary>
    /// Resets the camera to player mode first, so a respawn from inside a vehicle view returns to
    /// the third-person camera.
    /// </summary>
    private void SpawnPlayer(Vector3 pos, Quaternion rotation)
    {
        PlayerCamera();
        var x = Random.Range(0f, 5f);
        // Sent as Photon instantiation data in this order: hat for the chosen character, ChainS,
        // HorseSkin, skin for the chosen character. Whatever reads the data sees this order.
        object[] data = { SaveSystem.GetInt("Hat" + SaveSystem.GetInt("Character", 0)),
            SaveSystem.GetInt("ChainS", 0),
            SaveSystem.GetInt("HorseSkin", 0), SaveSystem.GetInt("Skin" + SaveSystem.GetInt("Character", 0), 0) };
        // The prefab name is "Player" followed by the saved character index. Debug mode ignores
        // pos and drops the player at GetRandomPoint.
        if (!DebugMode)
        {
            myPlayer = PhotonNetwork.Instantiate("Player" + SaveSystem.GetInt("Character", 0),
               pos, rotation, 0, data).transform;
        }
        else
        {
            myPlayer = PhotonNetwork.Instantiate("Player" + SaveSystem.GetInt("Character", 0),
                GetRandomPoint(), rotation, 0, data).transform;
        }
        // Post-jump UI stays hidden until JumpBtnPress or ShowWhenJumped activates it again.
        for (int i = 0; i < ShowWhenJump.Length; i++)
        {
            if (ShowWhenJump[i] != null)
            {
                ShowWhenJump[i].SetActive(false);
            }
        }
        JumpButton.SetActive(true);
        // In debug mode the player starts already jumped.
        if (DebugMode)
        {
            JumpBtnPress();
        }
    }

    public List<Transform> CharactersforAim;
    public Terrain terrain;
    [SerializeField] private Vector3[] WeaponSpawnPoints;
    [SerializeField] private Vector3[] WeaponRandomPos;
    private CharacterMotor KillCamCharacter;
    [SerializeField] private GameObject KillCamDisp;

    public bool DebugMode;
    public bool GameEnded;

    public bool isLobby;

    /// <summary>
    /// Picks whom the camera follows after the local player dies. It does nothing while a target is
    /// already set, so repeated calls are cheap.
    /// </summary>
    public void KillCamOn()
    {
        if (KillCamCharacter != null)
        {
            return;
        }

        // A killerID of -1 skips straight to the fallback search.
        var killerid = myPlayer.GetComponent<CharacterHealth>().killerID;
        if (killerid != -1)
        {
            foreach (var t in CharacterMotors)
            {
                if (t.GetMyID() == killerid)
                {
                    // A dead killer, or the local player's own ID, is not used. The break leaves
                    // KillCamCharacter null, so the fallback below runs.
                    if (!t.IsAlive || t.GetMyID() == PhotonNetwork.player.ID)
                    {
                        break;
                    }
                    KillCamCharacter = t;
                    break;
                }
            }
        }

        if (!KillCamCharacter)
        {
            // Fallback: the first living character in CharacterMotors that is not the local
            // player.
            foreach (var t in CharacterMotors)
            {
                if (!t.IsAlive || t.GetMyID() == PhotonNetwork.player.ID)
                {
                    continue;
                }
                KillCamCharacter = t;
                break;
            }
        }

        if (KillCamCharacter)
        {
            Camera.Target = KillCamCharacter;
            Camera.isKillCam = true;
            KillCamDisp.SetActive(true);
            KillCamDisp.GetComponent<Text>().text = KillCamCharacter.PlayerName;
            // The handle is kept so KillCamOff can stop this exact coroutine.
            aliveCheck = StartCoroutine(AliveCheck());
            // Points the health display at the watched character instead of the dead local one.
            HealthGui.characterHealth = KillCamCharacter.GetComponent<CharacterHealth>();
            var e = FindObjectOfType<EndScreenGui>();
            if (e)
            {
                e.GetComponent<Animator>().enabled = true;
            }

            // A winner name that ShowWinner stored earlier, while no kill camera was active, is
            // announced now.
            if (winner != string.Empty)
            {
                Instantiate(WinGong);
                GuiManager.instance.ShowWinner(winner);
            }
        }
    }


    /// <summary>
    /// Returns early unless the kill camera is on. Clearing KillCamCharacter lets the next
    /// KillCamOn search afresh.
    /// </summary>
    public void KillCamOff()
    {
        if (!Camera.isKillCam)
        {
            return;
        }

        KillCamDisp.SetActive(false);
        KillCamCharacter = null;
        Camera.isKillCam = false;
        StopCoroutine(aliveCheck);
    }

    private Coroutine aliveCheck;

    public List<CharacterMotor> CharacterMotors = new List<CharacterMotor>();
    public List<Transform> CharacterAim = new List<Transform>();


    public List<int> PlayerIDs = new List<int>();
    public List<int> Jumped = new List<int>();
    /// <summary>
    /// Every 3 seconds, counts the living characters and calls KillCamOn while at least one
    /// remains. Once none are alive it shows the end screen and ends.
    /// </summary>
    private IEnumerator GameEndCounter()
    {
        var r = 0;
        while (true)
        {
            r = 0;
            for (var i = 0; i < CharacterMotors.Count; i++)
            {
                if (CharacterMotors[i].IsAlive)
                {
                    r += 1;
                }
            }

            if (r < 1)
            {
                break;
            }
            KillCamOn();
            yield return new WaitForSeconds(3f);
        }

        GuiManager.instance.ShowEndScreen();
    }

    /// <summary>
    /// Every 3 seconds, moves the kill camera on with NextCam if its current target has died.
    /// </summary>
    private IEnumerator AliveCheck()
    {
        while (true)
        {
            yield return new WaitForSeconds(3f);
            if (KillCamCharacter)
            {
                if (!KillCamCharacter.IsAlive)
                {
                    NextCam();
                }
            }
        }
    }

    /// <summary>
    /// Walks forward through CharacterMotors from the current target, wrapping around, to the next
    /// living character. When currentID is -1 the search runs from index 0 to the last. If nobody
    /// qualifies, the camera target is left unchanged.
    /// </summary>
    public void NextCam()
    {
        var currentID = -1;
        for (var i = 0; i < CharacterMotors.Count; i++)
        {
            if (CharacterMotors[i] == KillCamCharacter)
            {
                currentID = i;
                break;
            }
        }
        KillCamCharacter = null;
        // With 4 characters and the current one at index 2, i runs 1 to 3 and id goes 3, then 4
        // wraps to 0, then 5 wraps to 1. The current character itself is never rechecked.
        for (var i = 1; i < CharacterMotors.Count + (currentID == -1 ? 1 : 0); i++)
        {
            var id = currentID + i;
            if (id > CharacterMotors.Count - 1)
            {
                id -= CharacterMotors.Count;
            }

            if (!CharacterMotors[id].IsAlive)
            {
                continue;
            }
            KillCamCharacter = CharacterMotors[id];
            break;
        }

        if (!KillCamCharacter)
        {
            return;
        }
        Camera.Target = KillCamCharacter;
        HealthGui.characterHealth = KillCamCharacter.GetComponent<CharacterHealth>();
        KillCamDisp.GetComponent<Text>().text = KillCamCharacter.PlayerName;
    }

    /// <summary>
    /// Mirror of NextCam, searching backwards with wraparound and leaving the target unchanged when
    /// nobody lives. With 4 characters and current index 1, ids run 0, 3, 2.
    /// </summary>
    public void PrevCam()
    {
        var currentID = -1;
        for (var i = 0; i < CharacterMotors.Count; i++)
        {
            if (CharacterMotors[i] == KillCamCharacter)
            {
                currentID = i;
                break;
            }
        }

        KillCamCharacter = null;
        // With no current target, i starts at 0, so id begins at -1, which wraps to the last
        // index. The order is 3, 2, 1, 0 for 4 characters.
        for (var i = currentID == -1 ? 0 : 1; i < CharacterMotors.Count; i++)
        {
            var id = currentID - i;
            if (id < 0)
            {
                id += CharacterMotors.Count;
            }

            if (!CharacterMotors[id].IsAlive)
            {
                continue;
            }
            KillCamCharacter = CharacterMotors[id];
            break;
        }

        if (!KillCamCharacter)
        {
            return;
        }
        Camera.Target = KillCamCharacter;
        HealthGui.characterHealth = KillCamCharacter.GetComponent<CharacterHealth>();
        KillCamDisp.GetComponent<Text>().text = KillCamCharacter.PlayerName;
    }

    [SerializeField] private AutoCam VehicleAutoCamera;
    
    /// <summary>
    /// Hands the view to the AutoCam rig following VehicleEnter.EnterableVehicle. The third-person
    /// camera is disabled and reparented under the rig's first child with a 60° field of view.
    /// PlayerCamera undoes this.
    /// </summary>
    public void VehicleCamera()
    {
        VehicleAutoCamera.gameObject.SetActive(true);
        Camera.enabled = false;
        Camera.transform.SetParent(VehicleAutoCamera.transform.GetChild(0));
        Camera.GetComponent<Camera>().fieldOfView = 60f;
        GetComponent<MSSceneControllerFree>().enabled = true;
        VehicleAutoCamera.Target = VehicleEnter.EnterableVehicle.transform;
        VehicleAutoCamera.gameObject.SetActive(true);
        StartCoroutine(VWait());
    }

    /// <summary>
    /// After 0.1 s, overrides the camera's local pose under the rig: 4 units behind and pitched
    /// down 7.4°.
    /// </summary>
    private IEnumerator VWait()
    {
        yield return new WaitForSeconds(0.1f);
        Camera.transform.localPosition = new Vector3(0f, 0f, -4f);
        Camera.transform.localRotation = Quaternion.Euler(7.4f, 0f, 0f);
    }

    public void PlayerCamera()
    {
        // Detaches the camera to the scene root so it no longer moves with the vehicle rig.
        Camera.transform.SetParent(null);
        Camera.enabled = true;
        VehicleAutoCamera.gameObject.SetActive(false);
        GetComponent<MSSceneControllerFree>().enabled = false;
    }

    #region MP

    /// <summary>
    /// Set in Start when an online room holds more than one player at start.
    /// </summary>
    public bool isValidWin;

    private void Awake()
    {
        Input.simulateMouseWithTouches = true;
        instance = this;
        // The lobby scene reuses this component. Disabling it keeps Update from running, and the
        // post-jump UI is shown at once.
        if (isLobby)
        {
            enabled = false;
            inOnline = true;
            ShowWhenJumped();
            return;
        }
        // The marker's centre plus or minus half its scale gives the bounds. A marker at x = 250
        // with x scale 500 yields minX 0 and maxX 500. The marker is destroyed once read.
        MapBounds[0] = MapBound.position.x - MapBound.localScale.x / 2;
        MapBounds[1] = MapBound.position.x + MapBound.localScale.x / 2;
        MapBounds[2] = MapBound.position.z - MapBound.localScale.z / 2;
        MapBounds[3] = MapBound.position.z + MapBound.localScale.z / 2;
        Destroy(MapBound.gameObject);
        spawnEnemies = FindObjectOfType<SpawnEnemies>();
        path = new NavMeshPath();
        CamOriginPos = Camera.transform.position;
        // Only these saved modes or the party flag play online. Every other mode runs in Photon
        // offline mode inside a local room, so PhotonNetwork.Instantiate and the room calls below
        // still work.
        if (PlayerPrefs.GetInt("Mode", 1) == 5 || PlayerPrefs.GetInt("Mode", 1) == 6 || PlayerPrefs.GetInt("Mode", 1) == 7 || PlayerPrefs.GetInt("Mode", 1) == 8 || GameModes.BreadinfectionParty)
        {
            inOnline = true;
            PhotonNetwork.offlineMode = false;
        }
        else
        {
            inOnline = false;
            PhotonNetwork.Disconnect();
            PhotonNetwork.offlineMode = true;
            PhotonNetwork.CreateRoom("fde");
        }

        // An online scene entered without a PlayerNetwork instance goes back to the Lobby scene.
        if (!PhotonNetwork.offlineMode && PlayerNetwork.Instance == null)
        {
            SceneManager.LoadScene("Lobby");
            return;
        }

        if (!PhotonNetwork.offlineMode)
        {
            StartCoroutine(SetProperies());
            var h = PhotonNetwork.room.CustomProperties;

            // The shared "random" seed gives every client the same map centre: 250 plus
            // Random.Range(-100, 100) on x and z, which yields -100 to 99. The storm cylinder and
            // StormOrigin move there.
            if (h.ContainsKey("random"))
            {
                Debug.LogError("Van Random He");
                RandomNum = (int)h["random"];
                Random.InitState(RandomNum);
                MapCenter.position = new Vector3(250 + Random.Range(-100, 100), 1.22f, 250 + Random.Range(-100, 100));
                if (StormCylinder)
                {
                    StormCylinder.position = MapCenter.position;
                    StormOrigin = StormCylinder.position;
                    StormOrigin.y = 0;
                }
            }

            Debug.LogError(PhotonNetwork.room + ", " + PhotonNetwork.offlineMode);
        }
        else
        {
            // Offline there is no room to share values, so the start time and seed are local.
            StartTime = PhotonNetwork.ServerTimestamp;
            RandomNum = Random.Range(1, 10000);
        }
        // Reseeding here restarts the sequence, so the shuffle below begins from the seed alone.
        // Online without a "random" property, RandomNum keeps whatever value it already held.
        Random.InitState(RandomNum);

        iss = GetComponent<IngameScript>();
        var sp = iss.SpawnPoints;
        var l = sp.Length;
        var indecies = 0;
        var indexused = new bool[l];
        var newSP = new Vector3[l];
        // Random shuffle of the spawn points: draw an index, then probe forward with wraparound to
        // the first unused one. With 4 points, 1 and 2 used, and a draw of 1, it probes 1, 2, then
        // 3 and takes 3. Clients with the same seed and array get the same order.
        do
        {
            var randomNumber = Random.Range(0, l);
            for (var j = 0; j < l; j++)
            {
                if (!indexused[(randomNumber + j) % l])
                {
                    randomNumber = (randomNumber + j) % l;
                    break;
                }
            }

            indexused[randomNumber] = true;
            newSP[indecies] = sp[randomNumber];
            indecies++;
        } while (indecies != l);

        iss.SpawnPoints = newSP;
        spawnEnemies.Awake2(myPlayer);
    }

    /// <summary>
    /// Waits 0.2 s before spawning the player.
    /// </summary>
    private IEnumerator SpawnPlayerToMontainWait(bool random)
    {
        yield return new WaitForSeconds(0.2f);
        SpawnPlayerToMontain(random);
    }

    /// <summary>
    /// Acts only while CharacterMotor.myPlayer exists. It destroys the networked player, restores
    /// the in-match GUI, shows the reset button offline, ends the kill camera and respawns at a
    /// random spawn point.
    /// </summary>
    public void Respawn(Vector3 pos)
    {
        if (CharacterMotor.myPlayer)
        {
            PhotonNetwork.Destroy(CharacterMotor.myPlayer.gameObject);
            GuiManager.instance.HideEndScreen();
            GuiManager.instance.MenuButton.SetActive(true);
            if (PhotonNetwork.offlineMode)
            {
                GuiManager.instance.ResetButton.SetActive(true);
            }

            instance.Camera.IsCrosshairEnabled = true;
            KillCamOff();
            KillCounterGui.Reset();
            SpawnPlayerToMontain(true);
        }
    }

    public void SpawnPlayerToMontain(bool random)
    {
        // Without random, the player ID picks the point: 8 points and ID 11 give index 3. The
        // player faces horizontally toward the world's vertical axis. From (100, 20, 0) the look
        // direction is (-100, 0, 0).
        var sp = random ? iss.SpawnPoints[Random.Range(0, iss.SpawnPoints.Length)] : iss.SpawnPoints[PhotonNetwork.player.ID % iss.SpawnPoints.Length];
        SpawnPlayer(sp, Quaternion.LookRotation(new Vector3(0f, sp.y, 0f) - sp, Vector3.up));
    }

    private IEnumerator JumpButtonShow()
    {
        while (true)
        {
            yield return new WaitForSeconds(0.5f);
        }
        // ReSharper disable once IteratorNeverReturns
    }
    #endregion

    #region Random Point
    public SpawnEnemies spawnEnemies;
    /// <summary>
    /// Tries up to 1000 samples inside a sphere of the given radius around center. A sample is
    /// rejected when it lies outside the map bounds or the storm circle, has no NavMesh within 200
    /// units, snaps below y -5, or has no complete path to SpawnHelper. Failure returns
    /// Vector3.zero and false.
    /// </summary>
    public bool RandomPoint(Vector3 center, float range, out Vector3 result)
    {
        for (var i = 0; i < 1000; i++)
        {
            var randomPoint = center + Random.insideUnitSphere * range;
            if (CheckBound(randomPoint))
            {
                continue;
            }

            if (Vector3.Distance(randomPoint, StormOrigin) > CylinderSize / 2 * RadiusFix)
            {
                continue;
            }

            NavMeshHit hit;
            if (NavMesh.SamplePosition(randomPoint, out hit, 200f, NavMesh.AllAreas))
            {
                if (hit.position.y <= -5f)
                {
                    continue;
                }

                // A complete path to SpawnHelper means the point is reachable from that helper on
                // the NavMesh, not just on an island.
                if (NavMesh.CalculatePath(hit.position, SpawnHelper.position, NavMesh.AllAreas, path) && path.status == NavMeshPathStatus.PathComplete)
                {
                    result = hit.position;
                    return true;
                }
            }
        }

        result = Vector3.zero;
        return false;
    }

    public Transform SpawnHelper;

    private NavMeshPath path;

    /// <summary>
    /// Samples within 100 units of this object and ignores the success flag, so a failed search
    /// returns Vector3.zero.
    /// </summary>
    public Vector3 GetRandomPoint()
    {
        RandomPoint(transform.position, 100, out var result);
        return result;
    }

    private bool spawnedWeapons;

    /// <summary>
    /// Up to 5 rounds, 3 s apart. It stops once weapons are marked as spawned. Non-master clients
    /// just use up rounds. The master marks the room with "sw", then spawns everything in a single
    /// round and exits.
    /// </summary>
    private IEnumerator SpawnWeapons()
    {
        Item item = new Item();
        var i = 0;
        while (i < 5)
        {
            yield return new WaitForSeconds(3f);
            if (spawnedWeapons)
            {
                break;
            }

            if (!PhotonNetwork.isMasterClient)
            {
                i++;
                continue;
            }

            Hashtable roomprop = new Hashtable { { "sw", true } };
            if (PhotonNetwork.offlineMode)
            {
                // Offline, no room property event arrives, so the handler is called directly to
                // set spawnedWeapons.
                OnPhotonCustomRoomPropertiesChanged(roomprop);
            }
            else
            {
                PhotonNetwork.room.SetCustomProperties(roomprop);
            }
            
            var useed = new List<int>();
            var num = 0;
            for (var j = 0; j < 30; j++)
            {
                while (true)
                {
                    // Redraws until the item has a prefab and is neither a ChainSaw nor a Medkit.
                    item = IngameScript.weaponItems.Items[Random.Range(0, IngameScript.weaponItems.Items.Length)];
                    if (item.prefab != null && (item.type != WeaponType.ChainSaw && item.type != WeaponType.Medkit))
                    {
                        break;
                    }
                }
             
                // Instantiation data carries rarity as a number: 0 by default, 1 for "Uncommon", 2
                // for "Rare".
                var data = new object[] { 0 };
                if (item.rarity == "Uncommon")
                {
                    data = new object[] { 1 };
                }
                else if(item.rarity == "Rare")
                {
                    data = new object[] { 2 };
                }
                // Draws a WeaponRandomPos index not used yet in this round, giving up after 10000
                // draws. If all are taken, num keeps its last draw.
                for (var cap = 0; cap < 10000; cap++)
                {
                    num = Random.Range(0, WeaponRandomPos.Length);
                    if (!useed.Contains(num))
                    {
                        useed.Add(num);
                        break;
                    }
                }

                PhotonNetwork.Instantiate(item.name, WeaponRandomPos[num], Quaternion.identity, 0, data);
            }

            var used = new List<int>();
            var weaponPos = Vector3.zero;
            // Caps the count at 100 or the number of points, whichever is smaller. With 40 points,
            // j 0 to 15 spawn Wood2, 16 to 30 spawn Medkit and the last 9 spawn weapons.
            var realCount = 100;
            if (WeaponSpawnPoints.Length < realCount)
            {
                realCount = WeaponSpawnPoints.Length;
            }
            for (var j = 0; j < realCount; j++)
            {
                var randomNum = Random.Range(0, WeaponSpawnPoints.Length);
                // Since realCount never exceeds the number of points, an unused index always
                // exists and this redraw loop ends.
                while (used.Contains(randomNum))
                {
                    randomNum = Random.Range(0, WeaponSpawnPoints.Length);
                }
                weaponPos = WeaponSpawnPoints[randomNum];
                used.Add(randomNum);
                if (j < 16)
                {
                    PhotonNetwork.Instantiate("Wood2", weaponPos, Quaternion.identity, 0);
                }
                else if (j < 31)
                {
                    object[] data = { 0 };
                    PhotonNetwork.Instantiate("Medkit", weaponPos, Quaternion.identity, 0, data);
                }
                else
                {
                    while (true)
                    {
                        item = IngameScript.weaponItems.Items[
                                Random.Range(0, IngameScript.weaponItems.Items.Length)];
                        if (item.prefab != null && (item.type != WeaponType.ChainSaw && item.type != WeaponType.Medkit))
                        {
                            break;
                        }
                    }

                    var data = new object[] { 0 };
                    if (item.rarity == "Uncommon")
                    {
                        data = new object[] { 1 };
                    }
                    else if(item.rarity == "Rare")
                    {
                        data = new object[] { 2 };
                    }
                    PhotonNetwork.Instantiate(item.name, weaponPos, Quaternion.identity, 0, data);
                }
            }

            break;
        }
    }

    public int StartTime;
    public int RandomNum;

    /// <summary>
    /// Up to 5 tries, 3 s apart. If the room already has "startTime", it is applied locally.
    /// Otherwise the master publishes its own server timestamp, or applies it directly offline.
    /// Other clients wait and look again.
    /// </summary>
    private IEnumerator SetProperies()
    {
        startTime = PhotonNetwork.ServerTimestamp;
        for (var i = 0; i < 5; i++)
        {
            if (PhotonNetwork.room.CustomProperties.ContainsKey("startTime"))
            {
                OnPhotonCustomRoomPropertiesChanged(PhotonNetwork.room.CustomProperties);
                break;
            }
            if (PhotonNetwork.isMasterClient)
            {

                Hashtable roomprop = new Hashtable { { "startTime", startTime } };
                if (PhotonNetwork.offlineMode)
                {
                    OnPhotonCustomRoomPropertiesChanged(roomprop);
                }
                else
                {
                    PhotonNetwork.room.SetCustomProperties(roomprop);
                }

                break;
            }
            yield return new WaitForSeconds(3f);
        }
    }

    #endregion

    #region OnlineMethod

    private bool startTimeisExist;

    /// <summary>
    /// Online only. It leaves the room, disconnects, loads scene 0 and sets
    /// MenuScript.Disconnected.
    /// </summary>
    public void OnDisconnectedFromPhoton()
    {
        if (!inOnline)
        {
            return;
        }
        PhotonNetwork.LeaveRoom();
        PhotonNetwork.Disconnect();
        PhotonNetwork.LoadLevel(0);
        MenuScript.Disconnected = true;
        print("OnDisconnectedFromPhoton");
    }

    public void OnPhotonPlayerDisconnected(PhotonPlayer player)
    {
        if (isLobby)
        {
            return;
        }
        // Players who left without being in Jumped are removed from the player counter, and their
        // leave time is recorded in DeathTimes.
        if (!Jumped.Contains(player.ID))
        {
            FindObjectOfType<PlayerCounterGui>().Del(player.ID);
            DeathTimes.Add(player.ID, PhotonNetwork.ServerTimestamp);
        }
        
        
        // Shows the nickname after its first ")". Without one, IndexOf gives -1, so the whole
        // nickname is shown.
        EventDisp.instance.ShowEvent(player.NickName.Substring(player.NickName.IndexOf(")") + 1) + " 断开");
    }

    private bool inOnline = false;
    /// <summary>
    /// RPC that announces the winner at once when the kill camera is showing. Otherwise it stores
    /// the name for KillCamOn.
    /// </summary>
    [PunRPC]
    public void ShowWinner(string name, PhotonMessageInfo info)
    {
        if (Camera.isKillCam)
        {
            Instantiate(WinGong);
            GuiManager.instance.ShowWinner(name);
        }
        else
        {
            winner = name;
        }
    }
    private string winner = string.Empty;

    #endregion

    public GameObject FallingTrail;
    public AudioSource ambient;
    public GameObject WinGong;
    
    public Transform Plane;

    private int CheckNum;
    public GameObject HouseKit;

    /// <summary>
    /// Once per second, counts seconds in which the room has fewer than 2 players, no win has been
    /// declared and the counter tracks fewer than 2 entries. After the fifth such second it forces
    /// the jump if the player never spawned, sets win and runs the local player's OnDead. The set
    /// win flag makes later passes skip.
    /// </summary>
    private IEnumerator Check()
    {
        while (true)
        {
            yield return new WaitForSeconds(1f);
            if (PhotonNetwork.playerList.Length >= 2)
            {
                continue;
            }

            if (playerCounterGui.win)
            {
                continue;
            }

            if (playerCounterGui.counts.Count >= 2)
            {
                continue;
            }

            // CheckNum is never reset, so the 5 qualifying seconds need not be consecutive.
            CheckNum++;
            if (CheckNum < 5)
            {
                continue;
            }

            if (!myPlayer)
            {
                JumpBtnPress();
            }

            playerCounterGui.win = true;
            CharacterMotor.myPlayerT.GetComponent<ResetOnDeath>().OnDead();
        }

        // ReSharper disable once IteratorNeverReturns
    }


    
    private PlayerCounterGui playerCounterGui;
    public Emojitems emojitems;
    public int reviveEmoji = 48;
    public AnimationClip EmptyEmoji;
    public int EmojiState;

    /// <summary>
    /// Shared handler for room property changes, also called directly offline. "startTime" sets
    /// StartTime, "sw" stops SpawnWeapons, and "GameTime" arrives in minutes: 5 becomes 300 seconds
    /// for both GameTime and fullTime.
    /// </summary>
    public void OnPhotonCustomRoomPropertiesChanged(Hashtable propertiesThatChanged)
    {
        if (propertiesThatChanged.ContainsKey("startTime"))
        {
            startTimeisExist = true;
            StartTime = (int)propertiesThatChanged["startTime"];
        }
        if (propertiesThatChanged.ContainsKey("sw"))
        {
            spawnedWeapons = true;
        }

        if (propertiesThatChanged.ContainsKey("GameTime"))
        {
            GameTime = (int) propertiesThatChanged["GameTime"] * 60;
            fullTime = GameTime;
        }
    }

    private bool showedEndRevival;

    private void Update()
    {
        if (myPlayer)
        {
            // Ambient volume fades with height. At y 30 or below it is 0.35, at y 80 it is 0.175,
            // and at y 130 or above it is 0.
            ambient.volume = Mathf.Clamp(1f - (myPlayer.position.y - 30f) / 100f,0f,1f) * .35f;

        }
        
        
        // Without a start time or a storm the rest is skipped. In modes where Start destroyed the
        // cylinder, Unity's null check makes !StormCylinder true.
        if (StartTime == 0 || !StormCylinder)
        {
            return;
        }
        // ServerTimestamp is in milliseconds. With fullTime 420 and 60000 ms elapsed, GameTime
        // becomes 360.
        GameTime = fullTime - ((PhotonNetwork.ServerTimestamp - StartTime) / 1000f);
        // Fires once, when less than a minute remains, and only outside modes 4 and 9.
        if (!showedEndRevival && GameTime < 60f)
        {
            showedEndRevival = true;
            if (PlayerPrefs.GetInt("Mode", 1) != 4 && PlayerPrefs.GetInt("Mode", 1) != 9)
            {
                Instantiate(instance.WinGong);
                GuiManager.instance.EndRevival.SetActive(true);
            }
        }

        if (GameTime < 0)
        {
            GameTime = 0;
            sz = 0;
            addy = 1.22f;
        }
        else
        {
            // sz starts as the fraction of time left, then is remapped into alternating shrink and
            // hold phases that meet at their edges. Above 0.75 it shrinks as 0.88 × fraction while
            // the cylinder rises: at 1.0 the scale is 0.88 and y is -248.78, at 0.76 y is -8.78.
            // From 0.75 to 0.66 it holds 0.66. From 0.66 to 0.5 it falls to 0.41, then holds. From
            // 0.41 to 0.16 it falls linearly to 0.08, then holds until 0.027, after which it is
            // fraction × 2.96 down to 0.
            sz = GameTime / fullTime;
            addy = 1.22f;
            if (sz > .75f)
            {
                addy -= (250f * ((sz - .75f) * 4));
                sz *= .88f;
            }
            else if (sz > .66f)
            {
                sz = .66f;
            }
            else if (sz > .5f)
            {
                // At a fraction of 0.66 the factor is 1, giving 0.66. Just above 0.5 it is 0.82,
                // giving 0.41, which matches the next hold.
                sz *= (1 - (.18f * (1f - ((sz - .5f) / .16f))));
            }
            else if (sz > .41f)
            {
                sz = .41f;
            }
            else if (sz > .16f)
            {
                sz = .41f - ((1f - ((sz - .16f) / .25f)) * .33f);
            }
            else if (sz > .08f)
            {
                sz = .08f;
            }
            else if (sz > .027f)
            {
                sz = .08f;
            }
            else
            {
                sz *= 2.96f;
            }
        }

        // 125.7 seconds displays as "2:05".
        min = Mathf.FloorToInt(GameTime / 60f);
        sec = Mathf.FloorToInt(GameTime % 60f);
        TimeText.text = min + ":" + sec.ToString("00");
        // Only x and z change. The y scale keeps the value Start copied from the cylinder.
        CylinderSize = CylinderFullSize * sz;
        CylinderScale.x = CylinderSize;
        CylinderScale.z = CylinderSize;
        stormPos = StormCylinder.position;
        stormPos.y = addy;
        StormCylinder.position = stormPos;
        StormCylinder.localScale = CylinderScale;
    }

    private float addy;
    private int min;
    private int sec;
    private float sz;
    private Vector3 stormPos;

    public List<Transform> closedDoors = new List<Transform>();
    private bool cb;

    /// <summary>
    /// True when the horizontal distance from StormOrigin exceeds the safe radius. With
    /// CylinderSize 200 and RadiusFix 0.99, that radius is 99.
    /// </summary>
    public static bool isOnStorm(Vector3 v2)
    {
        v2.y = 0;
        return Vector3.Distance(v2, StormOrigin) > CylinderSize / 2 * instance.RadiusFix;
    }

    /// <summary>
    /// Subtracts range first, so it is true only when the point is more than range beyond the safe
    /// edge.
    /// </summary>
    public static bool isOnStorm(Vector3 v2,float range)
    {
        v2.y = 0;

        return Vector3.Distance(v2, StormOrigin) - range > CylinderSize / 2 * instance.RadiusFix;
    }

    /// <summary>
    /// RandomPoint overwrites final through out, so a failed search returns Vector3.zero, not pos.
    /// </summary>
    public Vector3 RandomPointOnStorm(Vector3 pos)
    {
        var final = pos;
        RandomPoint(pos, 100f, out final);
        return final;
    }

    /// <summary>
    /// nearest is forced true, so each pass takes the nearest pickup not yet given up and marks its
    /// index given up. A candidate is accepted only if it lies inside the storm circle, has a valid
    /// weaponID that is not a ChainSaw, and reaches SpawnHelper on the NavMesh. When no candidate
    /// remains, weaponPos is returned as it stands.
    /// </summary>
    public Vector3 GetRandomWeaponPos(Vector3 pos,bool first)
    {
        var weaponPos = Vector3.zero;
        var nearest = Random.Range(0, 2) == 0;
        nearest = true;
        var closest = Mathf.Infinity;
        var giveUp = new List<int>();
        for (var j = 0; j < 1000; j++)
        {
            if (PickUpWeapons.Count < 1)
            {
                break;
            }
            Transform closesttransform;
            if (nearest)
            {
                closesttransform = null;
                closest = Mathf.Infinity;
                for (var i = 0; i < PickUpWeapons.Count; i++)
                {
                    var v3Test = PickUpWeapons[i].position;
                    var dist = Vector3.Distance(v3Test, pos);
                    if (!(closest > dist) || giveUp.Contains(i))
                    {
                        continue;
                    }

                    closest = dist;
                    closesttransform = PickUpWeapons[i];
                }

                if(closesttransform == null)
                {
                    return weaponPos;
                }
                giveUp.Add(PickUpWeapons.IndexOf(closesttransform));
            }
            else
            {
                closesttransform = PickUpWeapons[Random.Range(0, PickUpWeapons.Count)];
            }


            weaponPos = closesttransform.position;
            if (Vector3.Distance(weaponPos, StormOrigin) >= CylinderSize / 2 * instance.RadiusFix)
            {
                continue;
            }

            var pw = closesttransform.GetComponent<PickUpWeapon>();
            if (pw.weaponID == -1 ||
                IngameScript.weaponItems.Items[pw.weaponID].type == WeaponType.ChainSaw)
            {
                continue;
            }

            NavMeshHit hit;
            if (!NavMesh.SamplePosition(weaponPos, out hit, 200f, NavMesh.AllAreas) ||
                !(hit.position.y > -5f) ||
                !NavMesh.CalculatePath(hit.position, SpawnHelper.position, NavMesh.AllAreas, path) ||
                path.status != NavMeshPathStatus.PathComplete)
                continue;
            break;
        }
        return weaponPos;
    }


    /// <summary>
    /// Only pickups closer than smallest count. With the default of 1, anything 1 unit or farther
    /// away gives null. Each hit tightens the limit, so the nearest one wins.
    /// </summary>
    public Transform GetClosestWeapon(Vector3 pos,float smallest = 1f)
    {
        Transform s = null;
        for (var i = 0; i < PickUpWeapons.Count; i++)
        {
            var v3Test = PickUpWeapons[i].position;
            var dist = Vector3.Distance(pos, v3Test);
            if (!(smallest > dist))
            {
                continue;
            }

            smallest = dist;
            s = PickUpWeapons[i];
        }
        return s;
    }

    /// <summary>
    /// Player ID mapped to the server timestamp of leaving. Adding the same ID twice throws.
    /// </summary>
    public Dictionary<int, int> DeathTimes = new Dictionary<int, int>();
    public List<int> DeathCount = new List<int>();

    public Dictionary<int, Transform> CharacterOwners = new Dictionary<int, Transform>();

    public List<CharacterMotor> TeamMate = new List<CharacterMotor>();

  
    private Vector3 CamOriginPos;

    private IngameScript iss;
    private static bool stormState;

    /// <summary>
    /// stormState guards both directions, so SetActive runs only when the state really changes.
    /// StromImage is assigned only in Start's storm branch.
    /// </summary>
    public static void StormImageState(bool state)
    {
        if (state)
        {
            if (stormState)
            {
                return;
            }
            stormState = true;
            StromImage.SetActive(true);
        }
        else
        {
            if (!stormState)
            {
                return;
            }
            stormState = false;
            StromImage.SetActive(false);
        }
    }

    private void Start()
    {
        // Defaults used before any mode branch sets real values. The huge size keeps storm checks
        // false until then.
        GameTime = 200f;
        CylinderSize = 999999f;
        if (isLobby)
        {
            return;
        }
        Debug.LogError("StartIngame");

        // Infection modes destroy the storm and spawn weapons without one. Their spawn uses
        // ID-based spawn points because random is false.
        if (GameModes.Breadinfection || GameModes.BreadinfectionParty)
        {
            Debug.LogError("feekke");
            StartCoroutine(SpawnPlayerToMontainWait(false));
            isBattleRoyale = false;
            Destroy(StormCylinder.gameObject);
            StartCoroutine(SpawnWeapons());
        }
        else if (PlayerPrefs.GetInt("Mode", 1) != 4 && PlayerPrefs.GetInt("Mode", 1) != 9)
        {
            StromImage = stromImage;
            isBattleRoyale = true;
            StormOrigin = StormCylinder.position;
            StormOrigin.y = 0;
            // Mode 0 uses the saved "gametime" minutes, 7 by default, giving 420 seconds. Other
            // storm modes use 420. An online room's "GameTime" overrides both.
            if (PlayerPrefs.GetInt("Mode", 1) == 0)
            {
                GameTime = PlayerPrefs.GetInt("gametime", 7) * 60;
            }
            else
            {
                GameTime = 420f;
            }

            if (!PhotonNetwork.offlineMode && PhotonNetwork.room != null &&
                PhotonNetwork.room.CustomProperties.ContainsKey("GameTime"))
            {
                GameTime = (int) PhotonNetwork.room.CustomProperties["GameTime"] * 60;
            }

            fullTime = GameTime;

            CylinderScale = StormCylinder.localScale;
            CylinderSize = StormCylinder.localScale.x;
            CylinderFullSize = CylinderSize;
            StormCylinder.gameObject.SetActive(true);
            // Parents the camera 38.4 units behind pivot for the view before the player spawns.
            Camera.transform.SetParent(pivot);
            Camera.transform.localPosition = new Vector3(0f, 0f, -38.4f);
            Camera.transform.localRotation = Quaternion.identity;
            StartCoroutine(SpawnPlayerToMontainWait(false));
            StartCoroutine(SpawnWeapons());
            StartCoroutine(JumpButtonShow());
        }
        else
        {
            Destroy(TimeText.gameObject);
            isBattleRoyale = false;
            Destroy(StormCylinder.gameObject);
            StartCoroutine(SpawnPlayerToMontainWait(false));
        }

        

        // Starts the ambient clip at a random point.
        ambient.time = Random.Range(0, ambient.clip.length);
        
        photonView = GetComponent<PhotonView>();

        // A room exists online and also offline, since Awake created one there. Otherwise the
        // start time and seed are made locally.
        if (PhotonNetwork.room != null)
        {
            StartCoroutine(SetProperies());
        }
        else
        {
            StartTime = PhotonNetwork.ServerTimestamp;
            RandomNum = Random.Range(1, 10000);
        } 

        if (!PhotonNetwork.offlineMode)
        {
            playerCounterGui = FindObjectOfType<PlayerCounterGui>();
            // The end check runs only when more than one player is present at start. Every current
            // player is registered with the counter and PlayerIDs either way.
            if (PhotonNetwork.playerList.Length > 1)
            {
                isValidWin = true;
                StartCoroutine(Check());
            }
            for (var i = 0; i < PhotonNetwork.playerList.Length; i++)
            {
                playerCounterGui.Add(PhotonNetwork.playerList[i].ID);
                PlayerIDs.Add(PhotonNetwork.playerList[i].ID);
            }
        }
    }
}
