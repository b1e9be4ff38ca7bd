/*
 * Networked enemy that hunts the nearest player. Awake registers it with BotManager, and Start
 * reads its stats from the Photon instantiation data that BotManager builds: index 1 is the id, 2
 * the animation, 4 the size, 5 the health, 6 the speed and 7 the damage. Once a second, changePath
 * picks the target with the shortest complete navmesh path and hands ownership to that player's
 * client. Every 0.1s, waitUpdate feeds that path to the NavMeshAgent and fires the attack RPC,
 * while LateUpdate steers the bot by hand when no complete path exists. Damage arrives through
 * OnHitPhoton on every client; the owner broadcasts OnDeadPhoton, and Destroyer removes the
 * object.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using UnityEngine.AI;
using ExitGames.Client.Photon;
using CoverShooter;

public class Bot : MonoBehaviour
{
    NavMeshAgent nma;
    IngameManager ingameManager;
    BotManager botManager;
    Animator animator;
    [SerializeField]
    float Damage = 20;

    /// <summary>
    /// Cached yield instructions, reused on every loop so the coroutines do not allocate a new wait
    /// on each pass.
    /// </summary>
    WaitForSeconds w01 = new WaitForSeconds(0.1f), w1 = new WaitForSeconds(1), w4 = new WaitForSeconds(4);

    PhotonView photonView;
    public float Health;
    public float MaxHealth;
    float size;

    AudioSource audioSource;
    [SerializeField]
    AudioClip[] Sounds;
    Transform Spine;

    /// <summary>
    /// Fixed offset passed as the hit point in the OnHitPhoton RPC that Attack sends.
    /// </summary>
    Vector3 hitpos = new Vector3(0,0.8f,0);

    /// <summary>
    /// Extra spine rotation that OnHitPhoton sets and LateUpdate eases back to identity.
    /// </summary>
    Quaternion spineR;
    int anim;
    [SerializeField
    ]
    Transform AimTransform;

    /// <summary>
    /// Shared scratch values: changePath leaves max as the best path length, waitUpdate overwrites
    /// it with the flat distance to the target, and Attack compares against whatever it holds.
    /// </summary>
    float dist, max, imax;
    CharacterMotor player, invalidPlayer;
    /// <summary>
    /// isInvalid means the chosen target has no complete navmesh path, so LateUpdate moves the bot
    /// toward invalidPos instead of the agent.
    /// </summary>
    bool isInvalid, isPartal;

    Vector3 invalidPos;

    float AttackTimer;
    float soundTimer;

    NavMeshPath path;
    /// <summary>
    /// Two path buffers: the winning path stays in playerPath while the next CalculatePath writes
    /// into the other one.
    /// </summary>
    NavMeshPath[] paths = new NavMeshPath[2];

    int nid;
    NavMeshPath playerPath;

    float pathdist;
    bool newpath, offpath;
    bool isAlive = true;

    bool addedInvalid;

    /// <summary>
    /// Every layer except 12, 13 and 15; used by the ground raycast in LateUpdate.
    /// </summary>
    public LayerMask layerMask = ~(1 << 12 | 1 << 13 | 1 << 15);

    Vector3 relativePos, lastPos;
    RaycastHit hit;
    Vector3 pos;
    /// <summary>
    /// RTime limits the ground raycast to once every 0.1s; addpy is the height correction it
    /// measured, reused between casts.
    /// </summary>
    float RTime, addpy;
    bool rayed;
    void Awake()
    {
        nma = GetComponent<NavMeshAgent>();
        photonView = GetComponent<PhotonView>();
        animator = GetComponent<Animator>();
        audioSource = GetComponent<AudioSource>();
        botManager = BotManager.instance;

        Spine = animator.GetBoneTransform(HumanBodyBones.Spine);
        // This runs on every client, so each client lowers its own BotManager.waveBots and adds
        // the bot to its live count.
        botManager.RegistBot(this);

        for (int i = 0; i < 2; i++)
        {
            paths[i] = new NavMeshPath();
        }

        path = paths[0];
    }

    void Start()
    {
        ingameManager = IngameManager.instance;

        // instantiationData[2] comes from Random.Range(0, 2), so the animation variant is 0 or 1.
        anim = (int)photonView.instantiationData[2];
        animator.SetFloat("Anim", anim);
        
        AimTransform = AimTransform ? AimTransform : animator.GetBoneTransform(HumanBodyBones.UpperChest);
        ingameManager.CharacterAim.Add(AimTransform);

        size = (float)photonView.instantiationData[4];
        Health = (float)photonView.instantiationData[5];
        MaxHealth = Health;

        // Larger bots animate more slowly: size 2 divides the speed by 1.5, and size 1 leaves it
        // unchanged.
        animator.speed /= 1+ ((size - 1) / 2);
        transform.localScale *= size;
        // BotManager spawns normal bots at size 1 and bosses larger, so only boss spawns get the
        // fire effect and the stretched LOD distances.
        if(size > 1.01f)
        {
            Transform fireObj = Instantiate(Resources.Load<GameObject>("Fire"), animator.GetBoneTransform(HumanBodyBones.Spine).transform).transform;
            fireObj.localPosition = Vector3.zero;
            fireObj.localRotation = Quaternion.identity;
            fireObj.gameObject.SetActive(false);
            // Switching it off and on again fires OnEnable on its components after it has been
            // parented to the spine.
            fireObj.gameObject.SetActive(true);

            LodScript lods = GetComponentInChildren<LodScript>();
            if (lods)
            {
                for(int i = 0; i < lods.distances.Length; i++)
                {
                    lods.distances[i] *= size;
                }
            }
        }

        Damage = (float)photonView.instantiationData[7];
        nma.speed = (float)photonView.instantiationData[6];

        // Pop-in: the bot jumps to half scale, then grows elastically to its size-scaled scale
        // over one second.
        var toScale = transform.localScale;
        transform.localScale = Vector3.one* 0.5f;
        transform.DOScale(toScale, 1).SetEase(Ease.OutElastic);

        // Keyed by the spawn id in instantiationData[1]; OnDestroy removes the same key.
        ingameManager.CharacterOwners.Add((int)photonView.instantiationData[1], transform);
        lastPos = transform.position;
    }

    void OnDestroy()
    {
        BotManager.instance.UnRegistBot(this);
        IngameManager.instance.CharacterOwners.Remove((int)photonView.instantiationData[1]);

        // Clears the separation-list entry in case the bot is destroyed while it is moving without
        // a path.
        if (addedInvalid)
        {
            botManager.BotsInvalid.Remove(transform);
            addedInvalid = false;
        }
    }

    void OnEnable()
    {
        // All three loops stop when the object is disabled or destroyed; changePath and waitUpdate
        // also end once isAlive turns false.
        StartCoroutine(waitUpdate());
        StartCoroutine(changePath());
        StartCoroutine(DoorOpener());
    }

    /// <summary>
    /// Sums the straight segments between corners, so a path with fewer than two corners has length
    /// 0. changePath computes the same sum inline.
    /// </summary>
    public static float GetPathLength(NavMeshPath path)
    {
        var lng = 0.0f;
        for (int i = 1; i < path.corners.Length; ++i)
        {
            lng += Vector3.Distance(path.corners[i - 1], path.corners[i]);
        }
        return lng;
    }

    /// <summary>
    /// Runs on every client, but only the owner searches. It considers each living player that is
    /// not reviving.
    /// </summary>
    IEnumerator changePath()
    {
        while (isAlive)
        {
            yield return w1;
            if (photonView.isMine)
            {
                max = Mathf.Infinity;
                imax = Mathf.Infinity;

                player = null;
                isInvalid = false;

                foreach (var player in ingameManager.CharacterMotors)
                {
                    if (player.IsAlive && !player.isRevive)
                    {
                        // Reuses the buffer that playerPath does not hold, so the current route
                        // survives until a better one is found.
                        path.ClearCorners();
                        offpath = false;

                        if (NavMesh.CalculatePath(transform.position, player.transform.position, NavMesh.AllAreas, path))
                        {
                            if (path.status == NavMeshPathStatus.PathComplete)
                            {
                                pathdist = 0;
                                for (int i = 1; i < path.corners.Length; ++i)
                                {
                                    pathdist += Vector3.Distance(path.corners[i - 1], path.corners[i]);
                                }
                                if (pathdist < max)
                                {
                                    max = pathdist;

                                    this.player = player;
                                    playerPath = path;

                                    // Flipping nid sends the next calculation into the other
                                    // buffer. A later, shorter path flips it back and overwrites
                                    // the earlier winner, which is no longer needed.
                                    nid = (nid + 1) % 2;
                                    path = paths[nid];
                                    newpath = true;

                                    isInvalid = false;
                                }
                            } else
                            {
                                // A partial path gives no route to follow, so the bot falls back
                                // to straight-line distance.
                                offpath = true;
                                isPartal = true;
                            }
                        } else
                        {
                            offpath = true;
                        }

                        // Straight-line distance is compared against the same max as path lengths.
                        // Example: a 30-unit path, then a player 20 units away with no complete
                        // path, makes the second player win and marks the bot invalid.
                        if (offpath)
                        {
                            dist = Vector3.Distance(player.transform.position, transform.position);

                            if (dist < max)
                            {
                                max = dist;

                                this.player = player;
                                invalidPos = player.transform.position;

                                isInvalid = true;
                                newpath = false;
                            }
                        }
                    }
                }

                // Moves ownership to the client that owns the chosen target.
                if (player && player.photonView.ownerId != photonView.ownerId)
                {
                    photonView.TransferOwnership(player.photonView.ownerId);
                    isInvalid = false;
                }

                // Keeps BotsInvalid in step with isInvalid; addedInvalid stops the same transform
                // being added twice. A bot handed to another client leaves the list, as that
                // client now moves it.
                if (isInvalid)
                {
                    if (!addedInvalid)
                    {
                        botManager.BotsInvalid.Add(transform);
                        addedInvalid = true;
                    }
                }
                else
                {
                    if (addedInvalid)
                    {
                        botManager.BotsInvalid.Remove(transform);
                        addedInvalid = false;
                    }
                }
            }
        }
    }

    /// <summary>
    /// The agent runs only on the owner and only while a complete path is in use; elsewhere it is
    /// switched off so it does not fight the manual movement in LateUpdate.
    /// </summary>
    IEnumerator waitUpdate()
    {
        while (isAlive)
        {
            if (photonView.isMine && !isInvalid)
            {
                if (!nma.enabled)
                {
                    nma.enabled = true;
                }
            }
            else
            {
                if (nma.enabled)
                {
                    nma.enabled = false;
                }
            }
            yield return w01;

            if (player)
            {
                pos = player.transform.position;
                pos.y = transform.position.y;
                // Flat distance to the target, ignoring height, overwrites max on each tick.
                max = Vector3.Distance(pos, transform.position);
                // The client whose own player is the target claims the bot if it does not own it
                // yet.
                if (player.isMyPlayer && !photonView.isMine)
                {
                    photonView.TransferOwnership(player.photonView.ownerId);
                }

                if (photonView.isMine)
                {
                    if (nma.enabled)
                    {
                        // newpath is set only when changePath found a better complete path, so
                        // SetPath runs once per new route.
                        if (newpath)
                        {
                            nma.SetPath(playerPath);
                            newpath = false;
                        }
                    }
                    // Reach scales with size, e.g. 2.4 units for a size-2 bot. AttackPhoton sets
                    // AttackTimer half a second ahead on every client, which spaces out the RPCs.
                    if (max < 1.2f * size && AttackTimer < Time.time)
                    {
                        photonView.RPC("AttackPhoton", PhotonTargets.All, new object[0]);
                    }
                }

                // Within 40 units, this plays clip 3 or 4 (the int upper bound of Range is
                // exclusive) at random gaps of 3–15 seconds. Sounds therefore needs at least seven
                // clips: 0–2 for attacks, 3–4 here and 5–6 on death.
                if (max < 40 && soundTimer < Time.time)
                {
                    audioSource.clip = Sounds[Random.Range(3, 5)];
                    audioSource.Play();
                    soundTimer = Time.time + Random.Range(3f, 15f);
                }
            }
        }
    }

    void LateUpdate()
    {
        if (isAlive)
        {
            // LateUpdate runs after the Animator, so the hit rotation layered onto the animated
            // spine is not overwritten; it fades at rate 3 per second.
            spineR = Quaternion.Lerp(spineR, Quaternion.identity, Time.deltaTime * 3);
            Spine.rotation *= spineR;
        }

        // Manual movement used when there is no complete path: the bot steps straight toward
        // invalidPos at the agent's speed, e.g. speed 3 and a 0.02s frame give 0.06 units.
        if (isInvalid && isAlive)
        {
            relativePos = invalidPos - lastPos;
            // x and z come from the live transform, so pushes from BotManager's separation are
            // kept; y stays on lastPos, which changes only when the ground raycast misses.
            lastPos.x = transform.position.x;
            lastPos.z = transform.position.z;

            lastPos += relativePos.normalized * (nma.speed * Time.deltaTime);
            pos = lastPos;
            if (RTime < Time.time)
            {
                // Casts from 2 units above, down up to 20 units, skipping the masked layers; a hit
                // sets the offset from lastPos.y to the ground.
                rayed = Physics.Raycast(lastPos + (Vector3.up * 2), Vector3.down, out hit, 20, layerMask);
                if (rayed)
                {
                    addpy = hit.point.y - pos.y;
                }
                RTime = Time.time + 0.1f;
            }


            if (rayed)
            {
                pos.y += addpy;
            }
            else
            {
                // With no ground below, the height drifts toward the target's height at 3 units
                // per second.
                if (invalidPos.y > lastPos.y)
                {
                    lastPos.y += Time.deltaTime * 3;
                }
                else
                {
                    lastPos.y -= Time.deltaTime * 3;
                }
                pos = lastPos;
            }

            transform.position = pos;
            // Flattening the direction keeps the turn around the vertical axis only.
            relativePos.y = 0;
            transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.LookRotation(relativePos, Vector3.up), Time.deltaTime * 3);
        }
        else
        {
            // Keeps lastPos current, so manual movement starts from where the agent left the bot.
            lastPos = transform.position;
        }
    }

    /// <summary>
    /// Runs on every client. It plays one of clips 0–2, fires the trigger Attack0 or Attack1, and
    /// pushes both timers forward.
    /// </summary>
    [PunRPC]
    public void AttackPhoton(PhotonMessageInfo info)
    {
        audioSource.clip = Sounds[Random.Range(0, 3)];
        audioSource.Play();

        animator.SetTrigger("Attack" + Random.Range(0, 2));
        AttackTimer = Time.time + 0.5f;
        soundTimer = Time.time + Random.Range(3f, 15f);
    }

    /// <summary>
    /// Only the owner applies damage. It looks for a player whose height differs by less than that
    /// player's y scale plus size, and whose flat distance beats max as waitUpdate last left it. It
    /// then hits the chosen target if it is within 1.2 × size, sending the bot's spawn id as the
    /// attacker id.
    /// </summary>
    public void Attack()
    {
        if (photonView.isMine)
        {
            foreach (var player in ingameManager.CharacterMotors)
            {
                if (player.IsAlive && !player.isRevive)
                {
                    pos = player.transform.position;
                    if (Mathf.Abs(pos.y - transform.position.y) < player.transform.localScale.y + size)
                    {
                        pos.y = transform.position.y;
                        dist = Vector3.Distance(pos, transform.position);
                        if (dist < max)
                        {
                            max = dist;

                            this.player = player;
                        }
                    }
                }
            }
            if (player)
            {
                if (max < 1.2f * size)
                {
                    player.photonView.RPC("OnHitPhoton", PhotonTargets.All, hitpos, Damage, photonView.instantiationData[1]);
                }
            }
        }
    }

    /// <summary>
    /// After 3s, on every client, the body shrinks from the hips over 0.5s and a steam effect
    /// matching the bot's scale appears at the hips.
    /// </summary>
    IEnumerator Destroyer()
    {
        yield return new WaitForSeconds(3);
        Transform hips = animator.GetBoneTransform(HumanBodyBones.Hips);
        hips.DOScale(Vector3.zero, 0.5f).SetEase(Ease.InOutBack);
        yield return new WaitForSeconds(0.5f);
        Transform steam = Instantiate(Resources.Load<GameObject>("FX_Steam")).transform;
        steam.position = hips.position;
        steam.localScale = transform.localScale;
        steam.gameObject.SetActive(false);
        steam.gameObject.SetActive(true);

        // Only the owner destroys the networked object, so it goes once for all clients.
        if (photonView.isMine)
        {
            photonView.TransferOwnership(PhotonNetwork.player);
            PhotonNetwork.Destroy(photonView);
        }
    }

    IEnumerator DoorOpener()
    {
        while(true)
        {
            yield return w4;
            if (photonView.isMine)
            {
                foreach (var pos in ingameManager.closedDoors)
                {
                    if (Vector3.Distance(pos.position, transform.position) < 3.5)
                    {
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Sent buffered by the owner. Setting isAlive false ends the coroutines and the LateUpdate
    /// movement, and unregistering lowers this client's wave count. The capsule becomes solid and
    /// the rigidbody dynamic, so the body falls and takes an impulse of 5 at hitpoint, away from
    /// the player whose GetMyID matches senderID.
    /// </summary>
    [PunRPC]
    public void OnDeadPhoton(Vector3 hitpoint, int senderID, PhotonMessageInfo info)
    {
        nma.enabled = false;
        audioSource.clip = Sounds[Random.Range(5, 7)];
        audioSource.Play();

        animator.SetBool("Death", true);

        isAlive = false;
        BotManager.instance.UnRegistBot(this);
        IngameManager.instance.CharacterAim.Remove(AimTransform);

        CapsuleCollider cap = GetComponent<CapsuleCollider>();
        cap.radius *= 0.9f;
        cap.isTrigger = false;

        Rigidbody rg = GetComponent<Rigidbody>();
        rg.isKinematic = false;
        rg.useGravity = true;

        List<CharacterMotor> players = IngameManager.instance.CharacterMotors;
        for (int i = 0; i < players.Count; i++)
        {
            if (players[i].GetMyID() == senderID)
            {
                rg.AddForceAtPosition(-(players[i].transform.position - transform.position).normalized * 5, hitpoint, ForceMode.Impulse);
                break;
            }
        }

        StartCoroutine(Destroyer());
    }

    [PunRPC]
    public void OnHitPhoton(Vector3 hitpoint, float Damage, int AttackerOwnerId, PhotonMessageInfo info)
    {
        // hitpoint is treated as an offset from the bot's position here.
        Pool.Spawn(0, hitpoint + transform.position);

        spineR = Quaternion.Euler(-13.84f, 31.037f, -8.191f);
        // Every client subtracts the damage from its own copy of Health.
        Health -= Damage;

        // Damage numbers, and the health bar for boss-sized bots, show only on the attacker's
        // client.
        if (AttackerOwnerId == PhotonNetwork.player.ID)
        {
            GuiManager.instance.ShowDamage(Damage.ToString(), transform, hitpoint);
            if (size > 1.01f)
            {
                GuiManager.instance.ShowTreeHealth(Health / MaxHealth, transform, transform.position + Vector3.up * 1.5f, true, false);
            }
        }

        if (Health <= 0 && isAlive)
        {
            // Only the owner sends the death, AllBuffered, so clients joining later also see this
            // bot as dead. The isAlive check keeps a second lethal hit from counting again here.
            if (photonView.isMine)
                photonView.RPC("OnDeadPhoton", PhotonTargets.AllBuffered, hitpoint, AttackerOwnerId);
            else
                isAlive = false;
            // Each client checks whether the kill was its own and, if so, counts it and grants a
            // potion.
            int myid = -1;
            if (CharacterMotor.myPlayer)
            {
                myid = CharacterMotor.myPlayer.GetMyID();
            }

            if (AttackerOwnerId == myid)
            {
                KillCounterGui.Add();

                CharacterMotor.myPlayer.AddPotion();
            }
        }
    }
}
