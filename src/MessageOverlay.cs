/*
 * Shows the listed objects at start and after leaving a room, and hides them while in a room,
 * through one shared toggle.
 */
using UnityEngine;
public class MessageOverlay : MonoBehaviour
{
    public GameObject[] Objects;

    public void Start()
    {
        this.SetActive(true);
    }

    public void OnJoinedRoom()
    {
        this.SetActive(false);
    }

    public void OnLeftRoom()
    {
        this.SetActive(true);
    }

    private void SetActive(bool enable)
    {
        foreach (GameObject go in this.Objects)
        {
            go.SetActive(enable);
        }
    }
}
