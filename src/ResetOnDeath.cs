using System.Collections;
using UnityEngine;

/// <summary>
/// On the local player: its death (or a forced win) ends its match.
/// </summary>
public class ResetOnDeath : MonoBehaviour
{
    /// <summary>Seconds between the death and the end screen.</summary>
    [SerializeField] private float EndScreenDelay = 2f;

    /// <summary>
    /// Records the player's death time, by which EndScreenGui ranks it, then shows the end screen.
    /// The delay also ranks the players still alive (timed at the later server time) ahead of this one.
    /// </summary>
    public void OnDead()
    {
        IngameManager.instance.DeathTimes[PhotonNetwork.player.ID] = PhotonNetwork.ServerTimestamp;
        IngameManager.instance.StartCoroutine(ShowEndScreen());
    }

    private IEnumerator ShowEndScreen()
    {
        yield return new WaitForSeconds(EndScreenDelay);
        GuiManager.instance.ShowEndScreen();
    }
}
