/*
 * Spawns the networked player objects for the current game session once the scene starts. It first
 * checks that the level has at least as many objects tagged CampSite as there are configured
 * teams; if not, it goes to an error screen. On the server it spawns every agent-controlled player
 * and at most one human player for the host, and only when the server is not dedicated. If no
 * human was taken it shows the spectator view, and it then starts the LogManager. On a client it
 * either spectates, or finds the local player's name in the configuration and spawns that player
 * as a human or a simulated player.
 */
using System;
using System.Linq;
using ION.Agents;
using UnityEngine;
using INVITE;
using INVITE.Configuration;
using INVITE.Log;
using Game = INVITE.Game;
using World = ION.Agents.World;
using NetworkConnectionError = UnityEngine.NetworkConnectionError;

/// <summary>
/// Class used to load Players and Agents onto a given map. Is also responsible for starting the LogManager.
/// </summary>
public class Loader : MonoBehaviour
{
    /// <summary>
    /// Starts the loading process of a Game Session. Depends on whether the Session is a Server, a Local
    /// instance or a Client and also on what types of players configurations it has.
    /// </summary>
    private void Start()
    {
        GameConfiguration config = Game.Instance.GameConfiguration;
        // The camp site count is the number of objects tagged CampSite in the loaded level. Each
        // team needs one.
        int campSites = GameObject.FindGameObjectsWithTag("CampSite").Count();
        if (campSites < config.NrTeams)
        {
            GlobalInformation.GoToErrorScreen("Game Session Error:\nTried to hold a " +
                                              config.NrTeams + " team match on a level with only " +
                                              GameObject.FindGameObjectsWithTag("CampSite").Count() + " CampSites.");
            return;
        }
        if (Network.isServer)
            {
                // This flag stays true until the host claims the first human slot, so later human
                // slots are left for clients.
                bool assignFreeHumanToSpectator = true;
                for (int tnum = 0 ; tnum < config.NrTeams ; tnum++) {
                    TeamConfiguration team = config.GetTeam(tnum);
                    for (int pnum = 0 ; pnum < team.Players.Count ; pnum++) {
                        PlayerConfiguration p = team.Players[pnum];
                        switch (p.controlerType) {
                            case ControlerType.AgentControler:
                                LoadAgent(p.Name, pnum + 1);
                                break;
                            case ControlerType.HumanControler:
                                if (assignFreeHumanToSpectator && !GlobalInformation.IsServerDedicated) {
                                    LoadPlayer(p.Name, pnum + 1);
                                    assignFreeHumanToSpectator = false;
                                } break;
                        }
                    }
                }
                // The host gets the spectator view when it has no player of its own, because the
                // server is dedicated or the configuration has no human slot.
                if (assignFreeHumanToSpectator) StartSpectator();
                LogManager.Instance.StartLogManager();
            }
            else if (Network.isClient)
            {
                if (GlobalGameNetworkServices.Instance.IsLocalPlayerSpectator)
                {
                    StartSpectator();
                }
                else
                {
                    string localPlayer = GlobalGameNetworkServices.Instance.LocalPlayerName;
                    for (int tnum = 0; tnum < config.NrTeams; tnum++)
                    {
                        TeamConfiguration team = config.GetTeam(tnum);
                        for (int pnum = 0; pnum < team.Players.Count; pnum++)
                        {
                            PlayerConfiguration p = team.Players[pnum];
                            // The local player is found by matching its name against every
                            // configured player in every team.
                            if (p.Name.Equals(localPlayer))
                            {
                                // Any controller type other than HumanControler is played
                                // automatically through a simulated player.
                                if (p.controlerType != ControlerType.HumanControler)
                                {
                                    LoadSimulatedPlayer(localPlayer, pnum + 1);
                                }
                                else
                                {
                                    LoadPlayer(localPlayer, pnum + 1);
                                }
                            }
                        }
                    }
                }
            }

    }

    /// <summary>
    /// The spectator GUI is bound to no player, so null is passed.
    /// </summary>
    private void StartSpectator()
    {
        GUIManager manager = Camera.main.gameObject.AddComponent<GUIManager>();
        manager.Initialize(new SpectatorGUIDrawer(), null);
    }

    private void LoadAgent(string playerName, int member)
    {
        IPlayer player = World.Instance.Agents[playerName] as IPlayer;
        GameObject loadPlayer = (GameObject) Resources.Load("Prefabs/Player");

        GameObject campSite;

        // The team's camp site is looked up in Zone.UnityLocales to get its scene object.
        Zone.UnityLocales.TryGetValue(player.Team.CampSite, out campSite);
        
        Vector3 campPos = campSite.transform.position;
        // Only x and z come from the camp, and the height comes from the prefab. For example, a
        // camp at (10, 0, 4) and a prefab at height 1 give (10, 1, 4).
        Vector3 landPos = new Vector3(campPos.x, loadPlayer.transform.position.y, campPos.z);
        
        // Network.Instantiate in group 0 creates the avatar on every connected peer.
        GameObject instancePlayer = (GameObject)Network.Instantiate(loadPlayer, landPos, Quaternion.identity, 0);
        
        UnityPlayer unityPlayer = instancePlayer.GetComponent<UnityPlayer>();
        unityPlayer.TellToConnectAvatar(player.AvatarType.Value.ToString());
        unityPlayer.setStartSite(campSite.GetComponent<CampZone>());
        unityPlayer.InitializePlayer(player);
        // Agent avatars are also marked with AssignInhumanity and given an InviteAgentsStarter.
        // Human and simulated players get neither.
        unityPlayer.AssignInhumanity();

        InviteAgentsStarter playerStarter = instancePlayer.AddComponent<InviteAgentsStarter>();

        playerStarter.InitializePlayer(player);
        
        // The locale is set last, after the avatar has been connected and initialized, which
        // starts the player at the camp.
        player.Locale.SetValue(player.Team.CampSite);
    }

    private void LoadPlayer(string playerName, int member)
    {
        GameObject instancePlayer;

        IPlayer player = World.Instance.Agents[playerName] as IPlayer;

        GameObject campSite;

        Zone.UnityLocales.TryGetValue(player.Team.CampSite, out campSite);

        GameObject loadPlayer = (GameObject) Resources.Load("Prefabs/Player");

        Vector3 campPos = campSite.transform.position;
        Vector3 landPos = new Vector3(campPos.x, loadPlayer.transform.position.y, campPos.z);
        
        instancePlayer = (GameObject)Network.Instantiate(loadPlayer, landPos, Quaternion.identity, 0);
        
        UnityPlayer unityPlayer = instancePlayer.GetComponent<UnityPlayer>();
        
        unityPlayer.TellToConnectAvatar(player.AvatarType.Value.ToString());
        unityPlayer.setStartSite(campSite.GetComponent<CampZone>());
        unityPlayer.InitializePlayer(player);
        
        // The main camera hosts the GUIManager, which draws the human HUD for this player.
        GUIManager manager = Camera.main.gameObject.AddComponent<GUIManager>();
        manager.Initialize(new HumanPlayerGUIDrawer(), player);

        player.Locale.SetValue(player.Team.CampSite);
    }

    private void LoadSimulatedPlayer(string playerName, int member)
    {
        IPlayer player = World.Instance.Agents[playerName] as IPlayer;
        GameObject loadPlayer = (GameObject) Resources.Load("Prefabs/Player");

        GameObject campSite;

        Zone.UnityLocales.TryGetValue(player.Team.CampSite, out campSite);

        Vector3 campPos = campSite.transform.position;
        Vector3 landPos = new Vector3(campPos.x, loadPlayer.transform.position.y, campPos.z);

        GameObject instancePlayer =
            (GameObject) Network.Instantiate(loadPlayer, new Vector3(campPos.x, loadPlayer.transform.position.y, campPos.z),
                                   Quaternion.identity , 0);
        UnityPlayer unityPlayer = instancePlayer.GetComponent<UnityPlayer>();
        unityPlayer.TellToConnectAvatar(player.AvatarType.Value.ToString());
        unityPlayer.setStartSite(campSite.GetComponent<CampZone>());
        unityPlayer.InitializePlayer(player);

        // The camera follows the simulated avatar, since there is no human input to steer the
        // view.
        GameObject.FindGameObjectWithTag("MainCamera").GetComponent<MouseMover>().ChangeTarget(unityPlayer.transform);
        GUIManager manager = Camera.main.gameObject.AddComponent<GUIManager>();
        manager.Initialize(new SimulatedPlayerGUIDrawer(), player);

        player.Locale.SetValue(player.Team.CampSite);
    }
}
