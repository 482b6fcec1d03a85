using System.Collections.Generic;
using System;
using System.Net; 
using System.Net.Sockets;
using System.Linq;
using UnityEngine;
using INVITE;
using INVITE.Configuration;
/// <summary>
/// Works as a singleton for global information on the game. Such as machine_address, client/server, port. <br/>
/// Minus 2 static methods to start/stop the Unity Servers (i.e. Client/Server). <br/>
/// Singleton Reference: http://en.wikipedia.org/wiki/Singleton_pattern <br/>
/// </summary>
public static class GlobalInformation
{
    public const int MAX_ALLOWED_SPECTATORS = 3;

    /// <summary>
    /// Null until StartServer succeeds; it is also copied into GameConfiguration.GAME_ID at that
    /// point.
    /// </summary>
    private static string _gameID = null;
    private static string _serverID = null;
    private static string _clientID = null;

    private static bool _isDedicated = false;

    /// <summary>
    /// Only one of the two ION managers is set at a time: the server one by StartServer, the client
    /// one by StartClient. CloseAllConnections clears both.
    /// </summary>
    private static NetworkManagerServer.NetworkManager m_networkManagerIONServer;
    private static NetworkManagerClient.NetworkManager m_networkManagerIONClient;
    
    /// <summary>
    /// Stays -1 until StartServer completes. After that it holds the count of remote-controlled
    /// players, spectators not included.
    /// </summary>
    private static int m_remotePlayers = -1;

    /// <summary>
    /// Number of remote player for this game server. If this computer is not a server, the value is -1;
    /// </summary>
    public static int AllowedRemotePlayers { get { return m_remotePlayers; } }
    
    /// <summary>
    /// Value is null if the network is disconneced or connection not started.
    /// </summary>
    private static readonly IPAddress m_machineAddress = GetMachineIP();

    /// <summary>
    /// Get the machine ip or return null.
    /// </summary>
    private static IPAddress GetMachineIP()
    {

        // Takes the first IPv4 address of the local host name. IPv6 addresses are skipped, so a
        // host with only IPv6 addresses gives null.
        IPHostEntry host = Dns.GetHostEntry(Dns.GetHostName());

        var hostWithAddressOnly = host.AddressList.Where(ad => ad.AddressFamily == AddressFamily.InterNetwork).ToArray();
        if (hostWithAddressOnly.Length > 0) return hostWithAddressOnly[0];

        return null;
    }

    public static bool IsClient { get { return Network.isClient; } }

    public static bool IsServer { get { return Network.isServer; } }

    public static string MachineIP { 
        get { 
            // Shows "disconnected" when no IPv4 address was found when the class was first used.
            // The address is not looked up again later.
            if (m_machineAddress == null) return "disconnected";
            return m_machineAddress.ToString(); 
        } 
    }

    //board server connection port
    public static int UnityPort
    {
        get
        {
            // Returns the server ION manager's port only while Unity reports this process as the
            // server. If neither server nor client, it returns -1.
            if (IsServer)
            {
                return m_networkManagerIONServer.UnityServerPort;
            }
            else if (IsClient)
            {
                return m_networkManagerIONClient.UnityServerPort;
            }
            return -1;
        }
    }

    //simulation server port
    public static int IONPort
    {
        get
        {
            if (IsServer)
            {
                return m_networkManagerIONServer.IONServerPort;
            }
            else if (IsClient)
            {
                return m_networkManagerIONClient.ServerIONPort;
            }
            return -1;
        }
    }

    public static string GameID { get { return _gameID; } }

    public static string ServerID { get { return _serverID; } }

    public static string ClientID { get { return _clientID; } }

    public static bool IsServerDedicated { get { return _isDedicated; } }

    public static Dictionary<string, NetworkPlayer> connectedPlayers = new Dictionary<string, NetworkPlayer>();
    public static List<string> playersWithProblems = new List<string>();

    private static string _errorMessage = "Error";
    public static string ErrorMessage { get { return _errorMessage; } }

    public static void GoToErrorScreen(string errorMessage)
    {
        _errorMessage = errorMessage;
        Application.LoadLevel("ErrorScene");
    }

    /// <summary>
    /// Start Unity Server.
    /// </summary>
    public static void StartServer(GameConfiguration gameConfiguration, string gameID, string serverID, int unityPort, int ionPort, bool dedicated)
    {
        int remoteplayers = 0;

        _isDedicated = dedicated;

        // Counts players who join from a client. Each one takes a Unity connection slot.
        for (int i = 0; i < gameConfiguration.NrTeams; i++)
        {
            TeamConfiguration teamCfg = gameConfiguration.GetTeam(i);
            foreach (var playerCfg in teamCfg.Players)
            {
                if (isRemotePlayer(playerCfg))
                {
                    remoteplayers++;
                }
            }
        }
        // Adds room for spectators on top of the players. For example, 4 remote players plus 3
        // spectators gives 7 allowed connections.
        int allowedconnections = remoteplayers + MAX_ALLOWED_SPECTATORS;

        Debug.Log("Allowed connections: " + allowedconnections);


        bool natCapable = false;

        try
        {
            // A failure to detect a public address is not fatal. The server then starts without
            // NAT punch-through.
            natCapable = Network.HavePublicAddress();
        }
        catch (Exception e)
        {
            Debug.LogWarning(e.Message);
            Debug.LogWarning("Unable to use nat on the server");
            natCapable = false;
        }

        NetworkConnectionError invitecon = Network.InitializeServer(allowedconnections, unityPort, natCapable);

        if (invitecon != NetworkConnectionError.NoError)
        {
            throw new Exception("Problems starting Unity Server. " + invitecon.ToString());
        }

        Debug.Log("Unity connection stablished");

        NetworkManagerServer.NetworkManager networkManagerIONServer = new NetworkManagerServer.NetworkManager(unityPort, ionPort);

        // If the ION link fails, the Unity server that was just started is closed again before
        // throwing. This keeps the process from being left half-hosted.
        if (!networkManagerIONServer.CreateIONConnection())
        {
            CloseAllConnections();
            throw new Exception("Problems connecting with ION Server.");
        }

        // The statics are assigned only after both links are up. A failed start leaves the
        // previous values in place.
        m_networkManagerIONServer = networkManagerIONServer;
        m_remotePlayers = remoteplayers;
        
        _gameID = GameConfiguration.GAME_ID = gameID;
        _serverID = serverID;

        // Runs last, so the game services start only once the network is fully set up.
        GlobalGameNetworkServices.InitializeServer(gameConfiguration);
    }

    /// <summary>
    /// Start the Unity Client and connect to the hostAddress:port pair.
    /// </summary>
    public static void StartClient(string hostAddress, int unityPort, int ionPort, string clientID)
    {
        NetworkConnectionError inviteCon = Network.Connect(hostAddress, unityPort); 

        if (inviteCon != NetworkConnectionError.NoError)
        {
            throw new Exception("Problems connecting with Unity Server. " + inviteCon.ToString());
        }

        Debug.Log("Stablished connection with Unity Server");

        NetworkManagerClient.NetworkManager networkManagerIONClient =
            new NetworkManagerClient.NetworkManager(hostAddress, unityPort, ionPort, 0);

        // A failed ION connection closes the Unity connection opened above. No client ID is
        // recorded in that case.
        if (!networkManagerIONClient.ConnectWithION())
        {
            CloseAllConnections();
            // The Unity connection may still be pending, which CloseAllConnections leaves alone.
            Network.Disconnect();
            throw new Exception("Problems connecting with ION Server.");
        }

        m_networkManagerIONClient = networkManagerIONClient;

        _clientID = clientID;
    }

    /// <summary>
    /// Used to close the connection about the Unity Servers. Usually called after a game ends.
    /// </summary>
    public static void CloseAllConnections()
    {
        // Returns early when Unity has no active connection. In that case the ION managers are
        // left as they are.
        if (!Network.isClient && !Network.isServer)
            return; //nothing to do here

        // The services object is destroyed before the links are closed. This stops it from using
        // connections that are being torn down.
        if (GlobalGameNetworkServices.IsInitialized)
            UnityEngine.Object.Destroy(GlobalGameNetworkServices.Instance.gameObject);

        if (m_networkManagerIONClient != null)
        {
            m_networkManagerIONClient.CloseIONConnection();
            m_networkManagerIONClient = null;
        }

        if (m_networkManagerIONServer != null)
        {
            m_networkManagerIONServer.CloseIONConnection();
            m_networkManagerIONServer = null;
        }

        // Tells each connected peer about the disconnect. The true argument sends a disconnect
        // notification to that player.
        foreach (NetworkPlayer unityPlayer in Network.connections)
        {
            Network.CloseConnection(unityPlayer, true);
        }

        // The services object disconnects Unity when it is destroyed; without it, Unity is
        // disconnected here.
        if (!GlobalGameNetworkServices.IsInitialized)
            Network.Disconnect();
    }

    private static bool isRemotePlayer(PlayerConfiguration playerCfg)
    {
        // Human and simulated players join from a client, so they count as remote. Agents run on
        // the server.
        return playerCfg.controlerType == ControlerType.HumanControler ||
               playerCfg.controlerType == ControlerType.SimulatedControler;
    }

}
