using ExitGames.UtilityScripts;
using Photon.Realtime;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class OnlineTests : TestBase
{
    /// <summary>A component on an inactive object, to be wired before it wakes (or never woken).</summary>
    private static T Asleep<T>() where T : Component
    {
        var go = new GameObject(typeof(T).Name);
        go.SetActive(false);
        return go.AddComponent<T>();
    }

    private static void JoinRoom()
    {
        PhotonNetwork.ConnectUsingSettings("1");
        PhotonNetwork.CreateRoom("R");
    }

    /// <summary>Scene 0 "Menu" (an empty root unless given) and scene 1 "Western".</summary>
    private static void RegisterScenes(System.Action western, System.Action menu = null)
    {
        Host.RegisterScene("Menu", menu ?? (() => new GameObject("MenuRoot")));
        Host.RegisterScene("Western", western);
    }

    private static void Load(string scene)
    {
        SceneManager.LoadScene(scene);
        Host.Frame();
    }

    private static JoinPrivateRoom MakeJoinPanel(out InputField input, out Text notExist)
    {
        var join = Asleep<JoinPrivateRoom>();
        Scenes.Set(join, "inputField", input = Make<InputField>());
        Scenes.Set(join, "NotExisit", notExist = Make<Text>());
        notExist.gameObject.SetActive(false);
        join.gameObject.SetActive(true);
        Host.Frame();
        return join;
    }

    [Fact]
    public void PrivateRoomCodeIsKeptAndJoinedUpperCased()
    {
        PlayerPrefs.SetString("JoinPriv", "ab12");
        Host.AddRoom("CD34");
        PhotonNetwork.ConnectUsingSettings("1");
        var join = MakeJoinPanel(out var input, out var notExist);
        Assert.Equal("ab12", input.text);

        input.text = "cd34";
        join.Join();
        Assert.Equal("cd34", PlayerPrefs.GetString("JoinPriv"));
        Assert.Equal("CD34", PhotonNetwork.room.Name);
        Assert.False(notExist.gameObject.activeSelf);
    }

    [Fact]
    public void JoinFailuresAreShown()
    {
        var join = MakeJoinPanel(out var input, out var notExist);
        input.text = "zz9";
        join.Join();
        Assert.True(notExist.gameObject.activeSelf);
        Assert.Equal("Join room failed.", notExist.text);

        PhotonNetwork.ConnectUsingSettings("1");
        join.Join();
        Assert.Equal("Room does not exist", notExist.text);
        Assert.Null(PhotonNetwork.room);

        Host.Send("OnPhotonJoinRoomFailed", new object[] { (short)32765, "Game full" });
        Assert.Equal("Game full", notExist.text);
    }

    [Fact]
    public void LeavingTheMatchShowsTheOverlayAndLoadsTheMenu()
    {
        GameObject message = null;
        RegisterScenes(() => Make<MessageOverlay>().Objects = new[] { message = new GameObject("Message") });
        Load("Western");
        Assert.True(message.activeSelf);
        JoinRoom();
        Assert.False(message.activeSelf);

        Make<LeaveCurrentMatch>().OnClick_LeaveMatch();
        Assert.Null(PhotonNetwork.room);
        Assert.True(message.activeSelf);
        Host.Frame();
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void EndScreenResetsOrLeavesToTheMenu()
    {
        RegisterScenes(() => new GameObject("Map"));
        Load("Western");
        Asleep<EndScreenGui>().Reset();
        Host.Frame();
        Assert.Equal("Reset", SceneManager.GetActiveScene().name);

        Load("Western");
        JoinRoom();
        PlayerPrefs.SetInt("showAds", 1);
        Asleep<EndScreenGui>().Menu();
        Assert.Equal(0, PlayerPrefs.GetInt("showAds"));
        Assert.Null(PhotonNetwork.room);
        Assert.False(PhotonNetwork.connected);
        Host.Frame();
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void LostConnectionInAnOnlineMatchShowsTheDisconnectedPanel()
    {
        Scenes.Register();
        PlayerPrefs.SetInt("Mode", 5);
        Make<PlayerNetwork>();
        JoinRoom();
        Load("Western");
        Host.Run(1f);
        Assert.True(IngameManager.instance);

        PhotonNetwork.Disconnect();
        Host.Frame();
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
        Assert.NotNull(GameObject.Find("DisconnectedPanel(Clone)"));
    }

    [Fact]
    public void OfflineMatchStaysWhenPhotonDisconnects()
    {
        Scenes.Register();
        Load("Western");
        Host.Run(1f);
        PhotonNetwork.Disconnect();
        Host.Frame();
        Assert.Equal("Western", SceneManager.GetActiveScene().name);
        Assert.False(MenuScript.Disconnected);
    }

    private static void MakeHubButton(bool withTexture)
    {
        Make<ToHubButton>().ButtonTexture = withTexture ? new Texture2D(64, 32) { name = "Exit" } : null;
    }

    [Fact]
    public void OneHubButtonIsKeptAndExitsToTheMenu()
    {
        RegisterScenes(() => MakeHubButton(true));
        Load("Western");
        Load("Western");
        var hub = Assert.Single(Object.FindObjectsOfType<ToHubButton>());
        JoinRoom();

        Host.ClickGui("Exit");
        Host.Frame();
        Assert.False(PhotonNetwork.connected);
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
        Assert.True(hub);
    }

    [Fact]
    public void HubButtonActsOnlyOutsideTheMenuAndOnlyWithATexture()
    {
        RegisterScenes(() => MakeHubButton(false), () => MakeHubButton(true));
        Load("Western");
        Assert.Null(Object.FindObjectOfType<ToHubButton>());

        Load("Menu");
        Assert.Single(Object.FindObjectsOfType<ToHubButton>());
        PhotonNetwork.ConnectUsingSettings("1");
        Host.ClickGui("Exit");
        Host.Frame();
        Assert.True(PhotonNetwork.connected);
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
    }

    private class Friend : FriendInfo
    {
        public Friend(string id, bool online, string room) { UserId = id; IsOnline = online; Room = room; }
    }

    [Theory]
    [InlineData(false, "R1", "offline")]
    [InlineData(true, "", "on master")]
    [InlineData(true, "R1", "playing")]
    public void FriendShowsOfflineOnMasterOrPlaying(bool online, string room, string state)
    {
        var friend = new Friend("ann", online, room);
        Assert.Equal("ann\t is: " + state, friend.ToString());
        Assert.Equal(state == "playing", friend.IsInRoom);
    }

    [Fact]
    public void ManualViewSpawnsAboveTheHitPointThroughABufferedRpc()
    {
        JoinRoom();
        var prefab = new GameObject("Cube", typeof(PhotonView), typeof(OnClickDestroy));
        Host.AddAsset("Cube", prefab);
        var allocator = Make<ManualPhotonViewAllocator>();
        allocator.Prefab = prefab;
        InputToEvent.inputHitPos = new Vector3(3f, 1f, 4f);

        allocator.AllocateManualPhotonView();
        var spawned = Object.FindObjectOfType<OnClickDestroy>();
        Assert.Equal(new Vector3(3f, 6f, 4f), spawned.transform.position);
        Assert.Equal(1001, spawned.photonView.viewID);
        Assert.True(spawned.DestroyByRpc);
        var rpc = Assert.Single(PhotonNetwork.BufferedRpcs);
        Assert.Equal("InstantiateRpc", rpc.Method);
        Assert.Equal(new object[] { 1001 }, rpc.Args);
    }

    [Fact]
    public void MaterialFollowsTheOwnersColour()
    {
        JoinRoom();
        var bob = Host.AddPhotonPlayer("Bob");
        Make<PlayerRoomIndexing>();
        var colors = Make<ColorPerPlayer>().Colors;
        var cube = Asleep<MeshRenderer>();
        cube.sharedMaterial = new Material(Shader.Find("Standard"));
        cube.gameObject.AddComponent<MaterialPerOwner>().photonView.ownerId = 1;
        cube.gameObject.SetActive(true);
        Host.Frame();
        Assert.Equal(colors[0], cube.material.color);

        cube.GetComponent<PhotonView>().TransferOwnership(bob);
        Host.Frame();
        Assert.Equal(colors[1], cube.material.color);
        cube.GetComponent<PhotonView>().TransferOwnership(3);   // not in the room yet
        Assert.DoesNotContain("Exception", Output(Host.Frame));
        Host.AddPhotonPlayer("Cid");
        Host.Frame();
        Assert.Equal(colors[2], cube.material.color);
    }

    [Fact]
    public void OneSecureKeysManagerAcrossLoads()
    {
        var keys = new GameObject("SecureKeysManager");
        Host.AddAsset("SecureKeysManager", keys);
        RegisterScenes(() => { }, () =>
        {
            var keep = Asleep<KeepPrefabForAllLevels>();
            keep.SecureKeysManager = keys.transform;
            keep.gameObject.SetActive(true);
        });
        for (int i = 0; i < 3; i++) Load("Menu");
        Assert.Single(System.Array.FindAll(Object.FindObjectsOfType<Transform>(), t => t.name == "SecureKeysManager"));
        Assert.Equal("DontDestroyOnLoad", GameObject.Find("SecureKeysManager").scene.name);
    }
}
