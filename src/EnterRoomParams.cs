/// <summary>
/// Holds the values used to enter or create a Photon room: name, options, lobby, player properties
/// and join flags.
/// </summary>
internal class EnterRoomParams
{
    public bool OnGameServer = true;
    public string RoomName;
    public RoomOptions RoomOptions;
    public TypedLobby Lobby;
    public ExitGames.Client.Photon.Hashtable PlayerProperties;

    public bool CreateIfNotExists;
    public bool RejoinOnly;
    public string[] ExpectedUsers;
}
