using System.Collections.Generic;
using CoverShooter;
using UnityEngine;

/// <summary>
/// The AI enemies of the offline battle modes. They spawn on the match's shuffled spawn points;
/// the minimap lists them in enemiesCM.
/// </summary>
public class SpawnEnemies : MonoBehaviour
{
    public List<CharacterMotor> enemiesCM = new List<CharacterMotor>();
    /// <summary>Resources prefab names of the AI characters (with AIInventory and AiSkinManager).</summary>
    [SerializeField] private string[] Enemies;
    private int spawned;
    private bool ended;

    /// <summary>
    /// Called by IngameManager.Awake once the spawn points are shuffled, before the player spawns
    /// (player is then null). Offline, it counts the local player for the end screen's rank and,
    /// except in creative and infection modes, spawns the enemies on every spawn point but the
    /// player's (IngameManager.SpawnPlayerToMontain takes player.ID modulo the count).
    /// </summary>
    public void Awake2(Transform player)
    {
        if (!PhotonNetwork.offlineMode)
        {
            return;
        }
        IngameManager.instance.PlayerIDs.Add(PhotonNetwork.player.ID);
        if (PlayerPrefs.GetInt("Mode", 1) == 4 || GameModes.Breadinfection)
        {
            return;
        }
        Vector3[] sp = IngameManager.instance.GetComponent<IngameScript>().SpawnPoints;
        int playerPoint = PhotonNetwork.player.ID % sp.Length;
        for (int i = 0; i < sp.Length; i++)
        {
            if (i == playerPoint)
            {
                continue;
            }
            GameObject enemy = PhotonNetwork.Instantiate(Enemies[Random.Range(0, Enemies.Length)], sp[i],
                Quaternion.LookRotation(new Vector3(0f, sp[i].y, 0f) - sp[i], Vector3.up), 0);
            // An AI's id is its view id (CharacterMotor.GetMyID).
            IngameManager.instance.PlayerIDs.Add(enemy.GetPhotonView().viewID);
            spawned++;
        }
    }

    /// <summary>
    /// Records each enemy's death time for the end screen's rank. When every enemy is dead and the
    /// player lives, the player wins, as IngameManager.Check does online.
    /// </summary>
    private void Update()
    {
        if (spawned == 0 || ended)
        {
            return;
        }
        int dead = 0;
        foreach (CharacterMotor enemy in enemiesCM)
        {
            if (enemy.IsAlive)
            {
                continue;
            }
            dead++;
            if (!IngameManager.instance.DeathTimes.ContainsKey(enemy.GetMyID()))
            {
                IngameManager.instance.DeathTimes.Add(enemy.GetMyID(), PhotonNetwork.ServerTimestamp);
            }
        }
        if (dead == spawned && CharacterMotor.myPlayer && CharacterMotor.myPlayer.IsAlive)
        {
            ended = true;
            CharacterMotor.myPlayerT.GetComponent<ResetOnDeath>().OnDead();
        }
    }
}
