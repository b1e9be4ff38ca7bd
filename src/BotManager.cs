/*
 * Runs the wave cycle for the bread-infection modes and removes itself in any other mode. The
 * master client's Timer starts each wave by RPC and counts down 30 seconds from the server
 * timestamp. Whenever no bots are left, it switches to a boss round, then to the next wave.
 * Meanwhile BreadInfectionSpawn instantiates bots every 0.2s while a wave is open and waveBots
 * remains. RegistBot and UnRegistBot keep the HUD count, and FixedUpdate pushes apart the bots
 * listed in BotsInvalid, which move without an agent.
 */
using CoverShooter;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.AI;
using DG.Tweening;
using UnityEngine.SceneManagement;

public class BotManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; Bot.Awake calls RegistBot through it, so it is null for any bot that awakens
    /// before this manager.
    /// </summary>
    public static BotManager instance;
    IngameManager ingameManager;
    GuiManager guiManager;
    PhotonView photonView;
    public Transform[] SpawnPoint;

    public List<Bot> Bots = new List<Bot>();
    /// <summary>
    /// Bots moved by hand because they lack a complete path; each Bot adds and removes its own
    /// transform.
    /// </summary>
    public List<Transform> BotsInvalid = new List<Transform>();
    /// <summary>
    /// Starts true with no bots, so the master's first Timer passes go through StartBossFight and
    /// then StartWave. At difficulty 1 the boss round has zero bosses, and wave 1 begins a second
    /// later.
    /// </summary>
    bool inWave = true;
    int wave;
    public int difficult = 1;

    bool AddedDifficult;
    Text timeText;

    AudioSource audioSource, bossAudioSource;
    AudioClip bossClip;

    float endFog, nowFog;
    public int waveBots;
    [SerializeField]
    string[] Enemies;
    /// <summary>
    /// Spawn ids start above 3000, and each spawn takes the next one; bots use it as their owner
    /// key.
    /// </summary>
    int botCounter = 3000;
    float speed;
    float waveStart;

    WaitForSeconds w02 = new WaitForSeconds(.2f), w1 = new WaitForSeconds(1);

    bool inBossFight;

    float startTime, GameTime;
    private int min, sec, lastbot;

    void Awake()
    {
        instance = this;
        path = new NavMeshPath();
    }

    /// <summary>
    /// Every client runs this as each bot awakens, so each client's waveBots follows the spawns
    /// without a separate message.
    /// </summary>
    public void RegistBot(Bot bot)
    {
        Bots.Add(bot);
        waveBots--;

        ShowWave();
    }
    /// <summary>
    /// A bot is unregistered both on death and on destroy; the Contains check lets only the first
    /// call update the HUD.
    /// </summary>
    public void UnRegistBot(Bot bot)
    {
        if (Bots.Contains(bot))
        {
            Bots.Remove(bot);
            ShowWave();
        }
    }

    void Start()
    {
        if(GameModes.Breadinfection || GameModes.BreadinfectionParty)
        {
            RenderSettings.fogColor = new Color(0.509434f, 0.1551365f, 0.03604485f);
            RenderSettings.fogStartDistance = -20;
            endFog = 400;
            nowFog = endFog;
            RenderSettings.fogEndDistance = endFog;

            Camera.main.clearFlags = CameraClearFlags.SolidColor;
            Camera.main.backgroundColor = new Color(0.764151f, 0.2685507f, 0.01802243f);

            guiManager = GuiManager.instance;
            timeText = guiManager.TimeText;
            timeText.gameObject.SetActive(true);
            timeText.text = "0:30";
            timeText.fontSize = 27;

            ingameManager = IngameManager.instance;

            photonView = GetComponent<PhotonView>();

            audioSource = GetComponent<AudioSource>();
            audioSource.clip = Resources.Load<AudioClip>("biambient");

            bossClip = Resources.Load<AudioClip>("bossclip");
            bossAudioSource = gameObject.AddComponent<AudioSource>();
            bossAudioSource.volume = 0.5f;
            bossAudioSource.clip = bossClip;
            bossAudioSource.playOnAwake = false;
            bossAudioSource.loop = true;

            audioSource.Stop();

            StartCoroutine(BreadInfectionSpawn());
            StartCoroutine(Timer());

            // Online rooms take the difficulty from the room property; offline, or without that
            // property, the saved preference is used, defaulting to 1.
            if (!PhotonNetwork.offlineMode && PhotonNetwork.room != null && PhotonNetwork.room.CustomProperties.ContainsKey("difficult"))
            {
                difficult = (int)PhotonNetwork.room.CustomProperties["difficult"];
            }
            else
            {
                difficult = PlayerPrefs.GetInt("biDifficult", 1);
            }

            // A stored wave resumes once here, its objects move into the active scene, and the
            // markers return to -1.
            if(ResetWave != -1)
            {
                StartWave(ResetWave, ResetWaveStart);
                ResetWave = -1;
                ResetWaveStart = -1;
                foreach (var obj in ResetList)
                {
                    SceneManager.MoveGameObjectToScene(obj, SceneManager.GetActiveScene());
                }
                ResetList.Clear();
            }

        }
        else
        {
            Destroy(this);
        }
    }

    IEnumerator BreadInfectionSpawn()
    {
        while (true)
        {
            if (PhotonNetwork.isMasterClient)
            {
                // Caps live bots at 20 and spawns at most one per 0.2s pass.
                if (inWave && Bots.Count < 20 && waveBots > 0)
                {
                    int randomEnemy = Random.Range(0, Enemies.Length);

                    object[] objs;

                    if (!inBossFight)
                    {
                        // The layout Bot reads is: 0 enemy prefab index, 1 id, 2 animation
                        // variant, 3 random 0–4, 4 size, 5 health, 6 speed, 7 damage. Example,
                        // wave 2 at difficulty 1: health 40+20+15 = 75, speed 2.7 or 3.0, damage
                        // 14.
                        objs = new object[]
                        {
                            randomEnemy, ++botCounter, Random.Range(0, 2), Random.Range(0, 5),
                            1f, 40f + (10 * wave) + (15 * difficult), speed = 2.3f + 0.1f * wave + 0.3f * Random.Range(0,2) + 0.2f * difficult,
                            2f * wave + 10 * difficult
                        };
                        // The array already holds the uncapped speed from the assignment inside
                        // it, so the capped value is written back into slot 6.
                        if (speed > 3.7f) speed = 3.7f;
                        objs[6] = speed;
                    }
                    else
                    {
                        // Boss round example, wave 2 at difficulty 1: size 2.8, health 400, damage
                        // 40; speed follows the same formula and cap.
                        objs = new object[]
                        {
                            randomEnemy, ++botCounter, Random.Range(0, 2), Random.Range(0, 5),
                            2 + 0.2f * wave + 0.4f * difficult, 300f + (10 * wave) + (80 * difficult), speed = 2.3f + 0.1f * wave + 0.3f * Random.Range(0,2) + 0.2f * difficult,
                            5f * wave + 30 * difficult
                        };
                        if (speed > 3.7f) speed = 3.7f;
                        objs[6] = speed;
                    }

                    SpawnJamEnemy(objs);
                }
            }

            // Fog eases 20% of the way to endFog on each pass and stops within 1 unit, e.g. 400
            // toward 100 goes 340, 292 and so on.
            if(Mathf.Abs(endFog - nowFog) > 1)
            {
                nowFog = Mathf.Lerp(nowFog, endFog, .2f);
                RenderSettings.fogEndDistance = nowFog;
            }

            yield return w02;
        }
    }

    [PunRPC]
    public void StartWave(int _wave, int _waveStart)
    {
        if (waveStart != 0)
        {
            Instantiate(IngameManager.instance.WinGong);
        }

        audioSource.time = 0;
        audioSource.Play();
        bossAudioSource.Pause();

        wave = _wave;
        endFog = 400;
        guiManager.TimeText.text = "0:30";
        waveBots = 16 + (4 * wave) + (10 * difficult);
        waveStart = _waveStart;

        inWave = false;
        inBossFight = false;
        GetComponent<AudioSource>().Stop();

        if (CharacterMotor.myPlayerT)
        {
            CharacterMotor motor = CharacterMotor.myPlayer;
            if (motor.IsAlive)
            {
                if (motor.isRevive)
                {
                    motor.Revive();
                }
                CharacterMotor.myPlayerT.GetComponent<CharacterHealth>().SetHealth(-1);

                foreach (var weaponDesc in CharacterMotor.myPlayer.Weapons)
                {
                    if (weaponDesc.Item)
                    {
                        Gun gun = weaponDesc.Item.GetComponent<Gun>();
                        if (gun)
                        {
                            gun.fullAmmo();
                        }
                    }
                }
            } else
            {
                CharacterMotor deadMotor = CharacterMotor.myPlayer;
                foreach(var motorA in ingameManager.CharacterMotors)
                {
                    if(motorA != deadMotor)
                    {
                        IngameManager.instance.Respawn(motorA.transform.position + Vector3.left);
                        break;
                    }
                }
            }
        }
    }

    [PunRPC]
    public void StartBossFight(int _wave)
    {
        audioSource.Pause();
        bossAudioSource.Play();

        inBossFight = true;
        waveBots = _wave + (difficult-1);
    }

    void ShowWave()
    {
        if (timeText)
        {
            if (inWave)
            {
                if (inBossFight)
                {
                    // The count shown is pending spawns plus live bots.
                    timeText.text = "波数: " + wave + "\t Boss: " + (waveBots + Bots.Count);
                }
                else
                {
                    timeText.text = "波数: " + wave + "\t 僵尸: " + (waveBots + Bots.Count);
                }
            }
        }
    }

    /// <summary>
    /// Photon callback for room property changes; it keeps the difficulty in step with the room.
    /// </summary>
    public void OnPhotonCustomRoomPropertiesChanged(ExitGames.Client.Photon.Hashtable propertiesThatChanged)
    {
        if (propertiesThatChanged.ContainsKey("difficult"))
        {
            difficult = (int)propertiesThatChanged["difficult"];

            AddedDifficult = true;
        }
    }

    IEnumerator Timer()
    {
        while (true)
        {
            if (PhotonNetwork.isMasterClient)
            {
                // Acts only when the field is empty during an open wave: a finished boss round
                // starts the next wave, and a finished wave starts its boss round.
                if (Bots.Count <= 0)
                {
                    if (inWave)
                    {
                        if (inBossFight)
                        {
                            photonView.RPC("StartWave", PhotonTargets.All, ++wave, PhotonNetwork.ServerTimestamp);
                        }
                        else
                        {
                            photonView.RPC("StartBossFight", PhotonTargets.All, wave);
                        }
                    }
                }
            }

            if (waveStart != 0 && !inWave)
            {
                // Seconds left of the 30-second countdown on the shared server clock; 12,500 ms
                // elapsed gives 17.5, shown as 0:17.
                GameTime = 30 - (PhotonNetwork.ServerTimestamp - waveStart) / 1000;
                min = Mathf.FloorToInt(GameTime / 60);
                sec = Mathf.FloorToInt(GameTime % 60);

                guiManager.TimeText.text = "最初尸潮: " + min + ":" + sec.ToString("00");

                // At zero the wave opens: the fog closes in to 100, the HUD switches to the bot
                // count, and spawning starts.
                if (GameTime <= 0)
                {
                    endFog = 100;
                    inWave = true;
                    ShowWave();

                    guiManager.StartWaveText.gameObject.SetActive(true);
                    Vector3 st = guiManager.StartWaveText.localScale;
                    guiManager.StartWaveText.localScale *= 0.8f;
                    guiManager.StartWaveText.DOScale(st, 1).SetEase(Ease.OutElastic);

                    Instantiate(IngameManager.instance.WinGong);
                    audioSource.time = 0;
                    audioSource.Play();
                }
            }


            yield return w1;
        }
    }

    NavMeshPath path;
    bool valid;
    /// <summary>
    /// Tries up to 5000 random points. Each lies in a sphere of radius range, pushed out by
    /// minRange along its own direction, so range 50 and minRange 40 land it 40–90 units from
    /// center. A point is rejected if it is within 40 flat units of any player, if no navmesh lies
    /// within 200, if the sampled point is below -5, or if it has no complete path to SpawnHelper.
    /// When every try fails, it returns false with Vector3.zero.
    /// </summary>
    public bool RandomPoint(Vector3 center, float range, out Vector3 result, float minRange = 0)
    {
        for (int i = 0; i < 5000; i++)
        {
            valid = true;

            Vector3 randomPoint = Random.insideUnitSphere * range;
            randomPoint += randomPoint.normalized * minRange + center;

            for(int j = 0; j < ingameManager.CharacterMotors.Count; j++)
            {
                // Measured flat: the point is then sampled down onto the navmesh below it.
                Vector3 d = ingameManager.CharacterMotors[j].transform.position - randomPoint;
                if (new Vector2(d.x, d.z).magnitude < 40f)
                {
                    valid = false;
                    break;
                }
            }
            if (valid)
            {
                if (NavMesh.SamplePosition(randomPoint, out NavMeshHit hit, 200, NavMesh.AllAreas))
                {
                    if (hit.position.y > -5.0f)
                    {
                        if (NavMesh.CalculatePath(hit.position, ingameManager.SpawnHelper.position, NavMesh.AllAreas, path))
                        {
                            if (path.status == NavMeshPathStatus.PathComplete)
                            {
                                result = hit.position;
                                return true;
                            }
                        }
                    }
                }
            }
        }
        result = Vector3.zero;
        return false;
    }

    public void SpawnJamEnemy(object[] objs)
    {
        int EnemyIndex = (int)objs[0];
        int ObserverCount = ingameManager.CharacterMotors.Count;

        // The search is centred on a random player, or on the manager with range 1000 when there
        // are no players.
        if(ObserverCount > 0)
        {
            // With no point found the spawn waits for the next pass.
            if (!RandomPoint(ingameManager.CharacterMotors[Random.Range(0, ObserverCount)].transform.position, 50, out var pos, 40f)) return;
            // Faces the spawn toward the world's vertical axis at its own height, that is, toward
            // the origin on the ground plane.
            var target = Quaternion.LookRotation(new Vector3(0, pos.y, 0) - pos, Vector3.up);

            // objs becomes the instantiation data each Bot reads in Start; the spawn sits 0.3
            // units above the navmesh point.
            GameObject gameObject = PhotonNetwork.Instantiate(Enemies[EnemyIndex], pos + Vector3.up * .3f, target, 0, objs);
            gameObject.SetActive(true);
        } else
        {
            if (!RandomPoint(transform.position, 1000, out var pos)) return;
            var target = Quaternion.LookRotation(new Vector3(0, pos.y, 0) - pos, Vector3.up);

            GameObject gameObject = PhotonNetwork.Instantiate(Enemies[EnemyIndex], pos + Vector3.up * .3f, target, 0, objs);
            gameObject.SetActive(true);
        }
    }

    int n;
    /// <summary>
    /// Runs the separation every third physics step. Each ordered pair is checked, so two
    /// overlapping bots are pushed twice per run.
    /// </summary>
    private void FixedUpdate()
    {
        n++;
        if(n == 3)
        {
            n = 0;
            //当たり判定あってたら
            for (int i = 0; i < BotsInvalid.Count; i++)
            {
                var ball = BotsInvalid[i];
                for (int j = 0; j < BotsInvalid.Count; j++)
                {
                    var target = BotsInvalid[j];
                    if (i != j)
                    {
                        var ballpos = ball.position;
                        var targetpos = target.position;
                        // The radius is half the x scale; the height test counts an overlap only
                        // when the vertical gap is below the summed scales.
                        var rad1 = 0.5f * ball.localScale.x;
                        var rad2 = 0.5f * target.localScale.x;
                        if (DoCirclesOverlap(ballpos.x, ballpos.z, rad1, targetpos.x, targetpos.z, rad2)
                            && Mathf.Abs(ballpos.y - targetpos.y) < ball.localScale.x + target.localScale.x)
                        {
                            // The overlap depth scales the raw centre offset, not a unit vector.
                            // Size-1 bots 0.6 apart on x overlap by 0.4: ball moves 0.24 outward,
                            // then target moves by the new 0.84 gap times 0.4, which is 0.336.
                            float fDistance = (rad1 + rad2) - Mathf.Sqrt((ballpos.x - targetpos.x) * (ballpos.x - targetpos.x) + (ballpos.z - targetpos.z) * (ballpos.z - targetpos.z));
                            ballpos.x = ballpos.x + ((ballpos.x - targetpos.x) * fDistance);
                            ballpos.z = ballpos.z + ((ballpos.z - targetpos.z) * fDistance);
                            targetpos.x = targetpos.x - ((ballpos.x - targetpos.x) * fDistance);
                            targetpos.z = targetpos.z - ((ballpos.z - targetpos.z) * fDistance);
                            ball.position = ballpos;
                            target.position = targetpos;
                        }
                    }
                }
            }
        }
    }

    Transform ball, target;

    Vector3 ballpos, targetpos;
    float fDistance;
    float rad1, rad2;
    /// <summary>
    /// Compares the squared distance with the squared radius sum, so no square root is needed;
    /// touching circles count as overlapping.
    /// </summary>
    bool DoCirclesOverlap(float x1, float y1, float r1, float x2, float y2, float r2)
    {
        return Mathf.Abs((x1 - x2) * (x1 - x2) + (y1 - y2) * (y1 - y2)) <= ((r1 + r2) * (r1 + r2));
    }

    /// <summary>
    /// Static, so they outlive a scene reload; -1 means there is nothing to resume.
    /// </summary>
    static int ResetWave = -1, ResetWaveStart = -1;
    static List<GameObject> ResetList = new List<GameObject>();
}
