/*
 * Runs one networked lobby object that lets a host hand out player names from a game
 * configuration, admit clients and spectators, and start the match on every machine. The server
 * builds its state in InitializeServerData, advertises itself with a repeating beacon, and answers
 * each client's AssignID call. It first pushes the current lobby state to that client and then
 * broadcasts the new player's entry. Clients hold a mirror of the name pool, the per-player data
 * and the spectator set, kept in step only by the server's RPCs to the update and remote_ methods.
 * StartGame writes the lobby choices back into the configuration, can restore progress from a log
 * file, and tells all machines to load the level through GoToPlayMode.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.IO;

using UnityEngine;
using ION.Meta;
using INVITE;
using INVITE.Configuration;
using ION.Agents;

/// <summary>
/// Every state change between server and clients travels as an RPC through networkView, so the
/// component must have one.
/// </summary>
[RequireComponent(typeof(NetworkView))]
public class GlobalGameNetworkServices : MonoBehaviour
{
    //Specific for Singleton
    private const string RESOURCE_NAME = "Global Game Services";
    /// <summary>
    /// Set by OnNetworkInstantiate on whichever machine receives the spawned object, not by
    /// InitializeServer itself, and cleared again in OnDestroy.
    /// </summary>
    private static GlobalGameNetworkServices _instance = null;

    private GameConfiguration m_gameConfiguration;

    /// <summary>
    /// Stays -1 until the server counts the configured slots or a client receives the count through
    /// updateTotalNumOfPlayer.
    /// </summary>
    private int m_totalOfPlayers = -1;
    private string[] m_allSelectableNames;
    /// <summary>
    /// Names not yet held by any connected player. The order matters because AddPlayer always hands
    /// out the name at index 0.
    /// </summary>
    private List<string> m_availableNames = new List<string>();
    /// <summary>
    /// Created only in InitializeServerData, so on clients it stays null and IsPlayerConnected and
    /// GetPlayerID work only on the server.
    /// </summary>
    private Dictionary<NetworkPlayer, string> m_connectedPlayers;
    /// <summary>
    /// Spectators never get an entry here. On a non-dedicated server the server's own player is
    /// stored under Network.player.
    /// </summary>
    private Dictionary<NetworkPlayer, PlayerData> m_playersData = new Dictionary<NetworkPlayer, PlayerData>();
    /// <summary>
    /// Server-side lookup from a selectable name to its configuration, used to find the default
    /// avatar and the avatar-pick flag whenever a name changes hands.
    /// </summary>
    private Dictionary<string, PlayerConfiguration> m_availableConfigurations;
    private HashSet<NetworkPlayer> m_spectatorSet = new HashSet<NetworkPlayer>();

    /// <summary>
    /// Avatars cross the network as an index into this fixed array rather than as the enum itself.
    /// </summary>
    private static readonly AvatarTypes[] AVATAR_TYPES = (AvatarTypes[])Enum.GetValues(typeof(AvatarTypes));

    private class PlayerData
    {
        public string Name;
        public bool AllowAvatarPick;
        public AvatarTypes AvatarOverride;
    }

    /// <summary>
    /// Invoked when initialized
    /// </summary>
    public static event System.Action OnInitialized = null;
    /// <summary>
    /// Invoked when terminated
    /// </summary>
    public static event System.Action OnTerminated = null;
    public event Action<string> OnGameStart = null;

    /// <summary>
    /// Determines if the class was initialized
    /// </summary>
    public static bool IsInitialized { get { return _instance != null; } }
    /// <summary>
    /// Singleton's instance getter
    /// </summary>
    public static GlobalGameNetworkServices Instance
    {
        get
        {
            if (_instance == null)
            {
                throw new Exception("The game services were not initialized");
            }
            return _instance;
        }
    }

    /// <summary>
    /// Initializes the Services and Informations
    /// </summary>
    /// <param name="gameConfiguration">Configuration of the game to be hosted</param>
    public static void InitializeServer(GameConfiguration gameConfiguration)
    {
        if (_instance != null)
        {
            throw new Exception("Game Services were already initialized.");
        }
        // Loads the prefab named RESOURCE_NAME from Resources and spawns it over the network in
        // group 0, so every connected machine receives a copy.
        var resource = (GameObject)Resources.Load(RESOURCE_NAME);

        var change = (GameObject)Network.Instantiate(resource, Vector3.zero, Quaternion.identity, 0);
        // Relies on OnNetworkInstantiate having already run on the spawned copy during
        // Network.Instantiate; otherwise _instance would still be null here.
        _instance.InitializeServerData(gameConfiguration);

        if (OnInitialized != null)
        {
            OnInitialized();
        }
    }

    /// <summary>
    /// The role is read from GlobalInformation, so the matching close routine runs. The
    /// OnTerminated listeners then run while the singleton is still set, and only after that is it
    /// cleared and the network disconnected.
    /// </summary>
    void OnDestroy()
    {
        if (GlobalInformation.IsClient)
        {
            ClientCloseConnections();
        }
        else if (GlobalInformation.IsServer)
        {
            ServerCloseConnections();
        }

        if (OnTerminated != null)
        {
            OnTerminated();
        }
        _instance = null;

        Network.Disconnect();
    }

    #region Unity Functions

    #region Client and Server

    /// <summary>
    /// Runs on every machine that receives the spawned object, so this is where each side, server
    /// or client, gains its singleton.
    /// </summary>
    void OnNetworkInstantiate(NetworkMessageInfo info)
    {
        _instance = this;

        name = RESOURCE_NAME;
        // Keeps the object and its lobby state alive across Application.LoadLevel in GoToPlayMode.
        DontDestroyOnLoad(gameObject);

        // The server announces itself in InitializeServer, once its data exists.
        if (OnInitialized != null && !GlobalInformation.IsServer)
        {
            OnInitialized();
        }

        // The server already has its data from InitializeServerData and needs no login, so only
        // clients go on past this point.
        if (GlobalInformation.IsServer)
        {
            return;
        }
        Debug.Log("Client Game Network Services Initialized");
        // A client sends its ID only while no game is running. Otherwise it just logs the re-login
        // and never registers.
        if (Game.Instance.HasGameEnded)
        {
            SendServerID();
        }
        else
        {
            Debug.LogError("Re-login during the game");
        }
    }

    void OnConnectedToServer()
    {
        Debug.Log("Connected to server");
    }

    /// <summary>
    /// Function automatically called by Unity,
    /// it is responsible for registering when the connection
    /// between server and client is lost.
    /// </summary>
    /// <param name="info">Network message info</param>
    void OnDisconnectedFromServer(NetworkDisconnection info)
    {
        // On the host this callback only logs. A client treats losing the server as fatal and
        // shows the error screen.
        if (Network.isServer)
        {
            Debug.Log("Local server connection disconnected");
        }
        else
        {
            GlobalInformation.CloseAllConnections();
            GlobalInformation.GoToErrorScreen("You lost the connection with the server!");
        }
    }

    /// <summary>
    /// Function automatically called by Unity,
    /// it is responsible for registering when the application was quit.
    /// </summary>
    void OnApplicationQuit()
    {
        Debug.Log("Application Quit");
        GlobalInformation.CloseAllConnections();
    }

    #endregion

    #region Server

    /// <summary>
    /// Coroutine started once by InitializeServerData. It builds the beacon message once from
    /// GlobalInformation, then sends it on a fixed port once per second until the object's
    /// coroutines stop.
    /// </summary>
    private IEnumerator<WaitForSeconds> SendBeacon()
    {
        var msg = new BeaconMessage(GlobalInformation.UnityPort, GlobalInformation.IONPort, GlobalInformation.ServerID, GlobalInformation.IsServerDedicated, GlobalInformation.GameID);
        var beaconCaster = new NetworkDiscovery.BeaconSender(6001, msg);
        while (true)
        {
            beaconCaster.SendBeacon();
            yield return new WaitForSeconds(1.0f);
        }
    }

    void OnPlayerConnected(NetworkPlayer player)
    { }

    /// <summary>
    /// Function automatically called by Unity,
    /// it is responsible for registering when a client was disconnected.
    /// </summary>
    /// <param name="player">NetworkPlayer that was disconnected</param>
    void OnPlayerDisconnected(NetworkPlayer player)
    {
        // A machine that connected but never completed AssignID has no entry in
        // m_connectedPlayers, so there is nothing to remove.
        if (!Instance.IsPlayerConnected(player))
        {
            Debug.Log("Machine (" + player.externalIP + ":" + player.externalPort + ") never finished login.");
        }
        else
        {
            Instance.RemovePlayer(player);
            Debug.Log("Player " + player.guid + " disconnected.");
        }

        Debug.Log("Clean up after player " + player);
        // Both branches end here, so buffered RPCs and network objects of the departing machine
        // are cleaned up even when it never logged in.
        Network.RemoveRPCs(player);
        Network.DestroyPlayerObjects(player);
    }

    #endregion

    #endregion

    #region Avatar Utilities (private)

    /// <summary>
    /// Converts an avatar type into an integer.
    /// </summary>
    /// <param name="t">Avatar type</param>
    /// <returns></returns>
    private static int AvatarTypeToInt(AvatarTypes t)
    {
        // Returns the position in AVATAR_TYPES, not the enum's underlying value. A type that is
        // not in the array gives -1.
        return Array.IndexOf(AVATAR_TYPES, t);
    }

    /// <summary>
    /// Converts an integer to an avatar type
    /// </summary>
    /// <param name="i">Avatar integer</param>
    /// <returns></returns>
    private static AvatarTypes IntToAvatarType(int i)
    {
        // An index outside the array throws IndexOutOfRangeException, which is why OverrideAvatar
        // checks the range before calling this.
        return AVATAR_TYPES[i];
    }

    #endregion

    #region Public functions
    /// <summary>
    /// Returns true if the local player can choose its avatar
    /// </summary>
    public bool AvatarSelectionEnabled
    {
        get
        {
            var player = Network.player;
            if (m_playersData.ContainsKey(player))
            {
                return m_playersData[player].AllowAvatarPick;
            }
            return false;
        }
    }

    /// <summary>
    /// Maximum number of spectators
    /// </summary>
    private const int MAX_SPECTATORS = 3;

    /// <summary>
    /// The number of spectators currently connected
    /// </summary>
    public int NumOfSpectators
    {
        get { return m_spectatorSet.Count; }
    }

    /// <summary>
    /// Determines if the given player is a spectator
    /// </summary>
    /// <param name="player">Selected player</param>
    public bool IsSpectator(NetworkPlayer player)
    {
        // The && binds tighter than ||, so on the server any player without PlayerData also counts
        // as a spectator, even one that never logged in. On clients only the mirrored spectator
        // set decides.
        return m_spectatorSet.Contains(player) || Network.isServer && !m_playersData.ContainsKey(player);
    }

    /// <summary>
    /// Indicates the total number of player slots in the game
    /// </summary>
    public int TotalOfPlayers { get { return m_totalOfPlayers; } }

    /// <summary>
    /// Indicates the total number of players currently waiting for the game to begin
    /// </summary>
    public int NumOfWaitingPlayers { get { return m_totalOfPlayers - m_availableNames.Count; } }

    /// <summary>
    /// Local player name
    /// </summary>
    public string LocalPlayerName
    {
        get
        {
            var player = Network.player;
            if (m_playersData.ContainsKey(player))
            {
                return m_playersData[player].Name;
            }
            else if (IsSpectator(player))
            {
                return "Spectator";
            }
            else
            {
                return "Unknown";
            }
        }
    }

    /// <summary>
    /// Gets or sets local player's avatar.
    /// </summary>
    public AvatarTypes LocalPlayerAvatarType
    {
        get
        {
            var player = Network.player;
            if (m_playersData.ContainsKey(player))
            {
                return m_playersData[player].AvatarOverride;
            }
            else
            {
                throw new Exception("There is no local player");
            }
        }
        set
        {
            var player = Network.player;
            if (!m_playersData.ContainsKey(player))
            {
                throw new Exception("There is no local player");
            }

            var data = m_playersData[player];
            // When picking is not allowed, the new value is dropped silently instead of raising an
            // error.
            if (!data.AllowAvatarPick) return;

            if (data.AvatarOverride != value)
            {
                data.AvatarOverride = value;

                // A client changes its local copy at once and then asks the server to match it.
                // The server's own choice stays local because StartGame reads the server's data.
                if (!GlobalInformation.IsServer)
                {
                    networkView.RPC("OverrideAvatar", RPCMode.Server, player, AvatarTypeToInt(value));
                }
            }
        }
    }

    public bool IsLocalPlayerSpectator
    {
        get { return IsSpectator(Network.player); }
    }

    /// <summary>
    /// Gets player's name using its ID
    /// </summary>
    /// <param name="player">Player ID</param>
    public string GetPlayerName(NetworkPlayer player)
    {
        // Throws KeyNotFoundException for spectators and unknown players, since they have no
        // PlayerData.
        return m_playersData[player].Name;
    }

    /// <summary>
    /// Gets the player that holds the given name
    /// </summary>
    /// <param name="name">Player's name</param>
    public NetworkPlayer GetPlayerByName(string name)
    {
        // When no player holds the name, the result stays default(NetworkPlayer), which callers
        // cannot tell apart from a real player by this value alone.
        var foundResult = default(NetworkPlayer);

        foreach (var p in m_playersData)
        {
            if (p.Value.Name == name)
            {
                foundResult = p.Key;
                break;
            }
        }
        return foundResult;
    }

    /// <summary>
    /// Gets all the connected players and their names
    /// </summary>
    public Dictionary<NetworkPlayer, string> GetConnectedPlayersAndNames()
    {
        // Builds a new dictionary, so callers get a snapshot that later lobby changes do not
        // update.
        return m_playersData.ToDictionary(p => p.Key, p => p.Value.Name);
    }

    /// <summary>
    /// Returns the ID a connected player logged in with
    /// </summary>
    /// <param name="player">Connected player</param>
    public string GetPlayerID(NetworkPlayer player)
    {
        return m_connectedPlayers[player];
    }

    /// <summary>
    /// Gets the list of names available to a player in the lobby menu
    /// </summary>
    public string[] AllSelectableNames
    {
        get
        {
            // Returns a copy so callers cannot rewrite the server's master list of selectable
            // names.
            return (string[])m_allSelectableNames.Clone();
        }
    }

    private static bool IsNameValid(PlayerConfiguration playerCfg)
    {
        // Only human- and simulation-controlled players become selectable names. Other controller
        // types still count toward m_totalOfPlayers.
        return playerCfg.controlerType == ControlerType.HumanControler || playerCfg.controlerType == ControlerType.SimulatedControler;
    }
    #endregion

    #region Server Only (Public)

    #region Server Initialization

    /// <summary>
    /// Every configured player adds to m_totalOfPlayers. On a non-dedicated server the first human
    /// slot is given straight to the server, and the remaining valid slots go into the available
    /// pool. Example: two teams of two humans on a non-dedicated server give a total of 4, one
    /// entry for the server and 3 available names.
    /// </summary>
    private void InitializeServerData(GameConfiguration configuration)
    {
        m_gameConfiguration = configuration;

        m_connectedPlayers = new Dictionary<NetworkPlayer, string>();
        m_availableConfigurations = new Dictionary<string, PlayerConfiguration>();

        m_totalOfPlayers = 0;
        bool serverHasPlayer = false;
        for (int i = 0; i < configuration.NrTeams; i++)
        {
            var team = configuration.GetTeam(i);
            //for each team all players are available at the beginning
            foreach (var player in team.Players)
            {
                ++m_totalOfPlayers;

                // serverHasPlayer makes sure only the first human slot is claimed by the server,
                // whatever team it is on.
                if (!GlobalInformation.IsServerDedicated && !serverHasPlayer && player.controlerType == ControlerType.HumanControler)
                {
                    //automatically adding the server
                    serverHasPlayer = true;

                    m_connectedPlayers[Network.player] = GlobalInformation.ServerID;
                    var data = new PlayerData
                    {
                        Name = player.Name,
                        AllowAvatarPick = player.Avatar.AvatarTypeDefinedByPlayer,
                        AvatarOverride = player.Avatar.AvatarType
                    };
                    m_playersData[Network.player] = data;
                }
                else if (IsNameValid(player))
                {
                    m_availableNames.Add(player.Name);
                    m_availableConfigurations[player.Name] = player;
                }
            }
        }

        // Taken after the loop, so the selectable names are exactly the pool at start-up and never
        // include the server's own name.
        m_allSelectableNames = m_availableNames.ToArray();
        StartCoroutine(SendBeacon());
    }

    #endregion

    #region Adding and removing players

    /// <summary>
    /// Checks if a player is already connected
    /// </summary>
    /// <param name="player">Selected player</param>
    public bool IsPlayerConnected(NetworkPlayer player)
    {
        return m_connectedPlayers.ContainsKey(player);
    }

    /// <summary>
    /// Adds a new player.
    /// </summary>
    /// <param name="player">New player</param>
    /// <param name="playerID">Players ID</param>
    /// <param name="isSpectator">Determines if the player is a spectator</param>
    private void AddPlayer(NetworkPlayer player, string playerID, bool isSpectator)
    {
        if (!GlobalInformation.IsServer)
        {
            throw new Exception("This function can only be called by the server");
        }
        if (IsPlayerConnected(player))
        {
            throw new Exception("The given player is already connected to the game.");
        }
        // Spectators take no name. They only join the spectator set, which is then broadcast so
        // clients can update their mirror.
        if (isSpectator)
        {
            // Check if max amount of spectators has been reached
            if (NumOfSpectators >= MAX_SPECTATORS)
            {
                throw new Exception("Max number of spectators reached. Can't add new spectator.");
            }

            // If it's a valid spectator, add him to the spectator set
            m_spectatorSet.Add(player);
            UpdateSpectatorPlayer(player, false);
        }
        else
        {
            if (m_availableNames.Count == 0)
            {
                throw new Exception("No available names to give to the player");
            }

            // Names are handed out in pool order. Removing the name here and on clients keeps
            // NumOfWaitingPlayers the same on every machine.
            var name = m_availableNames[0];
            m_availableNames.RemoveAt(0);
            RemoveNameToAvailableNames(name);

            var data = new PlayerData
            {
                Name = name,
                AvatarOverride = m_availableConfigurations[name].Avatar.AvatarType,
                AllowAvatarPick = m_availableConfigurations[name].Avatar.AvatarTypeDefinedByPlayer,
            };
            m_playersData[player] = data;
            UpdatePlayerData(player);
        }
        // Recorded last for both kinds of player, so a throw above leaves the player unregistered.
        m_connectedPlayers[player] = playerID;
    }

    /// <summary>
    /// Removes an existing player.
    /// </summary>
    /// <param name="player">Player to be removed</param>
    private void RemovePlayer(NetworkPlayer player)
    {
        if (!GlobalInformation.IsServer)
        {
            throw new Exception("This function can only be called by the server");
        }
        if (!IsPlayerConnected(player))
        {
            throw new Exception("The given player is not connected to the game.");
        }
        // Because of the IsSpectator rule on the server, a connected player without PlayerData
        // also takes this branch.
        if (IsSpectator(player))
        {
            m_spectatorSet.Remove(player);
            UpdateSpectatorPlayer(player, true);
        }
        else
        {
            var name = m_playersData[player].Name;
            RemoteRemovePlayerData(player);
            // The freed name goes to the end of the pool, so it is the last to be handed out to
            // new players.
            m_availableNames.Add(name);
            AddNameToAvailableNames(name);
        }
        m_connectedPlayers.Remove(player);
    }

    #endregion

    /// <summary>
    /// Changes a player's name.
    /// </summary>
    /// <param name="player">Corresponding player</param>
    /// <param name="newName">New player's name</param>
    /// <param name="nameChange">Server callback</param>
    public void ChangePlayerName(NetworkPlayer player, string newName, Action<NetworkPlayer, string, string> nameChange = null)
    {
        if (!GlobalInformation.IsServer)
        {
            throw new Exception("This function can only be called by the server");
        }
        if (!IsPlayerConnected(player))
        {
            throw new Exception("The given player is not connected or is a spectator");
        }
        // Only names from the start-up pool can be chosen, which also keeps the server's own name
        // out of a swap.
        if (Array.IndexOf(m_allSelectableNames, newName) < 0)
        {
            throw new Exception("The given name is not available for character selection.");
        }

        var currentName = GetPlayerName(player);
        // Looked up before either branch because the swap branch needs the current owner of the
        // new name.
        var playerOwnerOfNewName = GetPlayerByName(newName);
        
        // The server's own player is the default NetworkPlayer, so ownership is told by the name.
        if (m_playersData.Values.Any(data => data.Name == newName))
        {
            // This means that the new name already belongs to a player
            m_playersData[playerOwnerOfNewName].Name = currentName;
            // In a swap the other player takes over the caller's old name and that name's
            // avatar-pick flag, and the callback is told its new and old name in that order.
            m_playersData[playerOwnerOfNewName].AllowAvatarPick = m_availableConfigurations[currentName].Avatar.AvatarTypeDefinedByPlayer;
            if (nameChange != null)
            {
                nameChange(playerOwnerOfNewName, currentName, newName);
            }
            UpdatePlayerData(playerOwnerOfNewName);
        }
        else
        {
            // This means that the new name does not belong to any player (it is an available name)
            m_availableNames.Remove(newName);
            // With no owner, the two names trade places in the pool. Example: player A holds Ana
            // and asks for Bo, which is free, so Bo leaves the pool and Ana joins it.
            RemoveNameToAvailableNames(newName);
            m_availableNames.Add(currentName);
            AddNameToAvailableNames(currentName);
        }

        m_playersData[player].Name = newName;
        m_playersData[player].AllowAvatarPick = m_availableConfigurations[newName].Avatar.AvatarTypeDefinedByPlayer;
        if (nameChange != null)
        {
            nameChange(player, newName, currentName);
        }
        UpdatePlayerData(player);
    }

    /// <summary>
    /// Randomizes all connected players' names
    /// </summary>
    /// <param name="nameChange">Server callback</param>
    public void RandomizeAssignedNames(Action<NetworkPlayer, string, string> nameChange = null)
    {
        if (!GlobalInformation.IsServer)
        {
            throw new Exception("This function can only be called by the server");
        }

        // Needs at least as many selectable names as named non-server players. Otherwise
        // Random.Range(0, 0) gives 0 and the list access throws.
        var listOfNames = new List<string>(m_allSelectableNames);
        var listOfPlayers = new List<NetworkPlayer>(m_playersData.Keys);
        // The server's own player keeps its name, which is not one of the selectable names.
        listOfPlayers.Remove(Network.player);
        foreach (var player in listOfPlayers)
        {
            // The integer overload of Random.Range excludes the upper bound, so the index is
            // always within listOfNames.
            var indexInNameList = UnityEngine.Random.Range(0, listOfNames.Count);

            var name = listOfNames[indexInNameList];
            listOfNames.RemoveAt(indexInNameList);

            var currentPlayerName = m_playersData[player].Name;
            m_playersData[player].Name = name;
            m_playersData[player].AllowAvatarPick = m_availableConfigurations[name].Avatar.AvatarTypeDefinedByPlayer;
            if (nameChange != null)
            {
                nameChange(player, name, currentPlayerName);
            }
            UpdatePlayerData(player);
        }

        // Clients are first told to drop every old pool name and then to add the names left
        // unassigned, so their mirrors end up matching the new pool.
        foreach (var name in m_availableNames)
        {
            RemoveNameToAvailableNames(name);
        }

        m_availableNames = listOfNames;

        foreach (var name in m_availableNames)
        {
            AddNameToAvailableNames(name);
        }
    }

    /// <summary>
    /// Notifies all clients that the game is going to begin and its level.
    /// </summary>
    /// <param name="levelToLoad">Level to be loaded</param>
    public void StartGame(string levelToLoad, string logPath, uint numberOfRematches)
    {
        if (!GlobalInformation.IsServer)
        {
            throw new Exception("This function can only be called by the server");
        }

        // NumOfWaitingPlayers is the total minus the names still in the pool. Example: a total of
        // 4 with one name left gives 3 waiting, so the game refuses to start until the pool is
        // empty.
        if (NumOfWaitingPlayers < TotalOfPlayers)
        {
            throw new Exception("Some players have not joined the game yet.");
        }

        // ToDictionary throws if two configured players share a name, because names are the join
        // key with the lobby data.
        var namesToConfigurations = m_gameConfiguration.Players.ToDictionary(avatar => avatar.Name);
        var playersData = from p in m_playersData
            join config in namesToConfigurations
            on p.Value.Name equals config.Key
            select new { player = p.Key, data = p.Value, confg = config.Value };

        var hasLocalPlayer = false;
        // Each joined entry changes the shared configuration objects in place, stamping the login
        // ID and, where picking is allowed, the chosen avatar.
        foreach (var p in playersData)
        {
            p.confg.ID = GetPlayerID(p.player);
            if (p.data.AllowAvatarPick)
            {
                p.confg.Avatar.AvatarType = p.data.AvatarOverride;
            }
            // On a non-dedicated server the first human-controlled entry is treated as the local
            // player and is not added to GlobalInformation.connectedPlayers.
            if (!hasLocalPlayer && !GlobalInformation.IsServerDedicated && p.confg.controlerType == ControlerType.HumanControler)
            {
                hasLocalPlayer = true;
            }
            else
            {
                GlobalInformation.connectedPlayers.Add(p.data.Name, p.player);
            }
        }

        //Server:
        Game.Instance.Initialize(m_gameConfiguration, DirectoryManagement.AgentsDirectoryPath, numberOfRematches, new UnityLogger());
        Game.Instance.GameConfiguration.Level = levelToLoad;

        if (logPath != null)
        {
            LoadFromLog(logPath);
        }

        // The server prepares its game state before RPCMode.All, which includes the server itself,
        // makes every machine load the level.
        Simulation.Instance.Update();
        networkView.RPC("GoToPlayMode", RPCMode.All, levelToLoad);
    }

    /// <summary>
    /// Notifies to begin the game.
    /// </summary>
    /// <param name="level"></param>
    [RPC]
    private void GoToPlayMode(string level)
    {
        // Listeners run before Application.LoadLevel, while the lobby scene is still loaded.
        if (OnGameStart != null)
        {
            OnGameStart(level);
        }
        Application.LoadLevel(level);
    }

    private void LoadFromLog(string logPath)
    {
        // The match goes on in the log it resumes from.
        INVITE.Log.LogManager.Instance.LoadLOg();
        // The log is read whole at once, so the file is closed again even if it does not parse.
        StringReader fileInput = new StringReader(File.ReadAllText(logPath));
        // The first line of the log is read here and never parsed. The loop below starts from the
        // second line.
        String nextLine = fileInput.ReadLine();
        String[] splitLine;
        uint daysLeftToEruption = 0;
        var goldRetrievedByPlayers = new Dictionary<Player, uint>();
        var woodRetrievedByPlayers = new Dictionary<Player, uint>();
        String playerName;
        while ((nextLine = fileInput.ReadLine()) != null)
        {
            // Fields are separated by '-'. An event line whose first field contains both "EVENT"
            // and "DAY" starts a day block, and its second field holds the days left to the
            // eruption.
            splitLine = nextLine.Split(new char[] { '-' });
            if (splitLine[0].Contains("EVENT") && (splitLine[0].Contains("DAY")))
            {
                // The two lines after a day header are skipped. Player lines follow until an empty
                // line ends the block.
                fileInput.ReadLine();
                fileInput.ReadLine();
                // Each later day block overwrites this value, so the last day in the log wins.
                // Example: a header reading "EVENT DAY-5" gives 5.
                daysLeftToEruption = uint.Parse(splitLine[1]);
                while ((nextLine = fileInput.ReadLine()).Length != 0)
                {
                    splitLine = nextLine.Split(new char[] { '-' });
                    //Avoid the "Players'" line
                    if (splitLine.Length > 1 && splitLine[0].Equals("Name"))
                    {
                        // After a "Name-X" line come the wood line and the gold line, each read
                        // from its second field, and then one more line that is skipped.
                        playerName = splitLine[1];
                        // Looks the player up by name among the world's agents and casts it to
                        // Player, so the name in the log must match an agent's name.
                        var player = (Player)World.Instance.Agents[playerName];
                        if (woodRetrievedByPlayers.ContainsKey(player))
                        {
                            woodRetrievedByPlayers[player] = uint.Parse(fileInput.ReadLine().Split(new char[] { '-' })[1]);
                        }
                        else
                        {
                            woodRetrievedByPlayers.Add(player, uint.Parse(fileInput.ReadLine().Split(new char[] { '-' })[1]));
                        }
                        if (goldRetrievedByPlayers.ContainsKey(player))
                        {
                            goldRetrievedByPlayers[player] = uint.Parse(fileInput.ReadLine().Split(new char[] { '-' })[1]);
                        }
                        else
                        {
                            goldRetrievedByPlayers.Add(player, uint.Parse(fileInput.ReadLine().Split(new char[] { '-' })[1]));
                        }
                        fileInput.ReadLine();
                    }
                }
            }
        }

        // Days passed is derived as MaximumPlayableDays minus the days left. Example: 10 playable
        // days with 5 left gives 5 days passed.
        Island.Instance.DaysLeftToEruption.SetValue(daysLeftToEruption);
        Island.Instance.DaysPassed.SetValue(Game.Instance.MaximumPlayableDays - daysLeftToEruption);
        // Only players seen in the log get their collected wood and gold set. The others keep
        // their current values.
        foreach (var playerPair in woodRetrievedByPlayers)
        {
            playerPair.Key.WoodCollected.SetValue(playerPair.Value);
        }
        foreach (var playerPair in goldRetrievedByPlayers)
        {
            playerPair.Key.GoldCollected.SetValue(playerPair.Value);
        }
    }
    #endregion

    #region Terminate Connections

    /// <summary>
    /// Terminates all connections
    /// </summary>
    private void ServerCloseConnections()
    {
    }

    /// <summary>
    /// Terminates a client's connection
    /// </summary>
    private void ClientCloseConnections()
    {
    }

    #endregion

    #region RPC

    /// <summary>
    /// Gives an ID to a client.
    /// </summary>
    /// <param name="player">New player</param>
    /// <param name="clientID">Player ID</param>
    [RPC]
    public void AssignID(NetworkPlayer player, String clientID)
    {
        Debug.Log("Machine (" + player.externalIP + ":" + player.externalPort + ") tries to login.");

        // Any ID containing "Spectator" is admitted as a spectator and takes no name from the
        // pool.
        bool isSpectator = clientID.Contains("Spectator");
        if (isSpectator)
        {
            if (NumOfSpectators >= MAX_SPECTATORS)
            {
                Debug.LogWarning("Max amount of spectators already reached. Disconnecting player...");
                Network.CloseConnection(player, true);
                return;
            }
        }
        else
        {
            // A full lobby, or a full spectator set above, makes the server drop the connection
            // instead of throwing.
            if (NumOfWaitingPlayers >= TotalOfPlayers)
            {
                Debug.LogWarning("Max amount of players already reached. Disconnecting player...");
                Network.CloseConnection(player, true);
                return;
            }
        }

        // The newcomer receives the existing lobby state first. AddPlayer then broadcasts the
        // newcomer's own entry to all other machines, the newcomer included.
        InitializeClientData(player);
        AddPlayer(player, clientID, isSpectator);
        Debug.Log(clientID + " logged in");
    }

    /// <summary>
    /// Local player avatar pick.
    /// </summary>
    /// <param name="player">Local player</param>
    /// <param name="avatarTypeIndex">Avatar to be chosen</param>
    [RPC]
    private void OverrideAvatar(NetworkPlayer player, int avatarTypeIndex)
    {
        // The server silently ignores requests for unknown players, indexes outside AVATAR_TYPES
        // and players who may not pick.
        if (!m_playersData.ContainsKey(player))
        {
            return;
        }
        if (avatarTypeIndex < 0 || avatarTypeIndex >= AVATAR_TYPES.Length)
        {
            return;
        }
        var data = m_playersData[player];
        if (!data.AllowAvatarPick)
        {
            return;
        }
        data.AvatarOverride = IntToAvatarType(avatarTypeIndex);
    }

    /// <summary>
    /// Updates the number of players.
    /// </summary>
    /// <param name="num">Total of players</param>
    [RPC]
    private void updateTotalNumOfPlayer(int num)
    {
        m_totalOfPlayers = num;
    }

    /// <summary>
    /// Updates the available names.
    /// </summary>
    /// <param name="name">Player's name</param>
    /// <param name="remove">Determines if it's removing or adding</param>
    [RPC]
    private void updateAvailableNames(string name, bool remove)
    {
        if (remove)
        {
            m_availableNames.Remove(name);
        }
        else
        {
            m_availableNames.Add(name);
        }
    }

    /// <summary>
    /// Updates player data.
    /// </summary>
    /// <param name="player">New player</param>
    /// <param name="name">New player's name</param>
    /// <param name="allowChange">Determines if player is able to change its avatar</param>
    /// <param name="avatarType">Player's avatar</param>
    [RPC]
    private void remote_updatePlayerData(NetworkPlayer player, string name, bool allowChange, int avatarType)
    {
        // Creates the entry on first sight, so a client builds its mirror of every player from
        // these calls alone.
        var playerData = default(PlayerData);
        if (m_playersData.ContainsKey(player))
        {
            playerData = m_playersData[player];
        }
        else
        {
            playerData = new PlayerData();
            m_playersData[player] = playerData;
        }

        playerData.Name = name;
        playerData.AllowAvatarPick = allowChange;
        playerData.AvatarOverride = IntToAvatarType(avatarType);
    }

    /// <summary>
    /// Removes a player's data.
    /// </summary>
    /// <param name="player">Player to be removed</param>
    [RPC]
    private void remote_removePlayerData(NetworkPlayer player)
    {
        if (m_playersData.ContainsKey(player))
        {
            m_playersData.Remove(player);
        }
    }

    /// <summary>
    /// Adds or removes a player from the set of spectators.
    /// </summary>
    /// <param name="player">Spectator</param>
    /// <param name="remove">Determines if it's removing or adding</param>
    [RPC]
    private void remote_updateSpectatorStatus(NetworkPlayer player, bool remove)
    {
        if (remove)
        {
            m_spectatorSet.Remove(player);
        }
        else
        {
            m_spectatorSet.Add(player);
        }
    }
    #endregion

    #region Update Clients Data (private)

    /// <summary>
    /// Server only.
    /// </summary>
    /// <param name="player">Recipient</param>
    private void InitializeClientData(NetworkPlayer player)
    {
        // Sends the state only to the newcomer: the slot total, one call per pool name and one
        // call per named player.
        networkView.RPC("updateTotalNumOfPlayer", player, m_totalOfPlayers);
        foreach (var name in m_availableNames)
        {
            AddNameToAvailableNames(player, name);
        }
        foreach (var p in m_playersData.Keys)
        {
            UpdatePlayerData(player, p);
        }
        // Spectators are re-announced with RPCMode.Others, so every client gets them again. Adding
        // to a HashSet makes the repeat harmless.
        foreach (var p in m_spectatorSet)
        {
            UpdateSpectatorPlayer(p, false);
        }
    }

    /// <summary>
    /// Server only.
    /// </summary>
    /// <param name="player">Recipient</param>
    /// <param name="name">Client's name</param>
    private void AddNameToAvailableNames(NetworkPlayer player, string name)
    {
        networkView.RPC("updateAvailableNames", player, name, false);
    }
    private void AddNameToAvailableNames(string name)
    {
        networkView.RPC("updateAvailableNames", RPCMode.Others, name, false);
    }

    /// <summary>
    /// Server only.
    /// </summary>
    /// <param name="player">Recipient</param>
    /// <param name="name">Client's name</param>
    private void RemoveNameToAvailableNames(NetworkPlayer player, string name)
    {
        networkView.RPC("updateAvailableNames", player, name, true);
    }
    private void RemoveNameToAvailableNames(string name)
    {
        networkView.RPC("updateAvailableNames", RPCMode.Others, name, true);
    }

    /// <summary>
    /// Server only.
    /// </summary>
    /// <param name="player">Client</param>
    private void UpdatePlayerData(NetworkPlayer player)
    {
        var data = m_playersData[player];
        // The avatar travels as its AVATAR_TYPES index and is turned back into the enum by
        // remote_updatePlayerData.
        networkView.RPC("remote_updatePlayerData", RPCMode.Others, player, data.Name, data.AllowAvatarPick, AvatarTypeToInt(data.AvatarOverride));
    }

    /// <summary>
    /// Server only.
    /// </summary>
    /// <param name="recepient">Recipient</param>
    /// <param name="player">Client</param>
    private void UpdatePlayerData(NetworkPlayer recepient, NetworkPlayer player)
    {
        var data = m_playersData[player];
        networkView.RPC("remote_updatePlayerData", recepient, player, data.Name, data.AllowAvatarPick, AvatarTypeToInt(data.AvatarOverride));
    }

    /// <summary>
    /// Server only.
    /// </summary>
    /// <param name="player">Client</param>
    private void RemoteRemovePlayerData(NetworkPlayer player)
    {
        // Removes locally and tells clients only when an entry existed, so a repeated call sends
        // nothing.
        if (m_playersData.ContainsKey(player))
        {
            m_playersData.Remove(player);
            networkView.RPC("remote_removePlayerData", RPCMode.Others, player);
        }
    }

    /// <summary>
    /// Server only.
    /// </summary>
    /// <param name="spectator">New player</param>
    private void UpdateSpectatorPlayer(NetworkPlayer spectator, bool remove)
    {
        networkView.RPC("remote_updateSpectatorStatus", RPCMode.Others, spectator, remove);
    }

    /// <summary>
    /// Server only.
    /// </summary>
    /// <param name="receiver">Receiver</param>
    /// <param name="spectator">New player</param>
    private void UpdateSpectatorPlayer(NetworkPlayer receiver, NetworkPlayer spectator, bool remove)
    {
        networkView.RPC("remote_updateSpectatorStatus", receiver, spectator, remove);
    }
    #endregion

    #region Send Data (private)

    /// <summary>
    /// Client only.
    /// </summary>
    private void SendServerID()
    {
        if (!GlobalInformation.IsClient)
        {
            throw new Exception("Only clients may call this function");
        }
        // The client's own NetworkPlayer is sent along so the server can tie the login ID to this
        // connection.
        networkView.RPC("AssignID", RPCMode.Server, Network.player, GlobalInformation.ClientID);
    }
    #endregion
}
