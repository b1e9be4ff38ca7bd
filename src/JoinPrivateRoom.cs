/*
 * Joins a Photon room by the code typed into an input field and remembers the last code under
 * "JoinPriv". A failure is shown in a label, either at once when JoinRoom returns false or later
 * from the failure callback.
 */
using UnityEngine;
using UnityEngine.UI;

public class JoinPrivateRoom : MonoBehaviour {
    [SerializeField]
    private InputField inputField;
    [SerializeField]
    private Text NotExisit;
    private void Start()
    {
        inputField.text = PlayerPrefs.GetString("JoinPriv");
    }
    public void Join()
    {
        PlayerPrefs.SetString("JoinPriv", inputField.text);
        // The room name is upper-cased before joining, while the saved text keeps the casing that
        // was typed.
        if (!PhotonNetwork.JoinRoom(inputField.text.ToUpper()))
        {
            NotExisit.gameObject.SetActive(true);
            NotExisit.text = "Join room failed.";
        }
    }
    public void OnPhotonJoinRoomFailed(object[] cause)
    {
        NotExisit.gameObject.SetActive(true);
        // cause[1] holds the message text, and one known message is reworded for display.
        string s = cause[1].ToString();
        if(s == "Game does not exist")
        {
            s = "Room does not exist";
        }
        NotExisit.text = s;
    }
}
