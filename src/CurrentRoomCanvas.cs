using UnityEngine;

/// <summary>
/// The canvas of the room the player is in (MainCanvasManager holds it).
/// </summary>
public class CurrentRoomCanvas : MonoBehaviour
{
}
