using UnityEngine;

/// <summary>
/// The lobby's room list canvas (MainCanvasManager holds it).
/// </summary>
public class LobbyCanvas : MonoBehaviour
{
}
