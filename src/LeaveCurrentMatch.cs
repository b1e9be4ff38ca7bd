using UnityEngine;

public class LeaveCurrentMatch : MonoBehaviour {
	/// <summary>
	/// Called when the local player clicks on the close button. it will properly leave the room.
	/// </summary>
	public void OnClick_LeaveMatch()
	{
		PhotonNetwork.LeaveRoom(true);
		// Scene 0 loads immediately, without waiting for the leave to complete.
		PhotonNetwork.LoadLevel(0);
	}
}
