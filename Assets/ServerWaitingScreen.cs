/*
 * Host lobby window created with a GameConfiguration. It shows the game identity and ports, lets
 * the host choose a rematch count, rename connected clients and pick a level scene, and then
 * launch. OnManagerSet fills the level combo box from the scene names held by a ReadSceneNames
 * object in the scene. LAUNCH is enabled only while canStart holds; launchGame then either starts
 * the game directly or, if a matching event log exists under Logs, passes the choice to a
 * LogFoundPopup. CANCEL closes all connections and pops the windows.
 */
using System.Collections.Generic;
using System.IO;
using GUIExtention;
using INVITE.Configuration;
using UnityEngine;

public class ServerWaitingScreen : CenteredWindow
{
    GameConfiguration m_gameConfg;
    GUIExtention.StringComboBox m_scenesComboBox;
    /// <summary>
    /// Rematch count chosen in the lobby. CenteredDraw keeps it at zero or above, and launchGame
    /// casts it to uint.
    /// </summary>
    int m_numOfRematches;
    Vector2 m_connectedPlayersScroll = Vector2.zero;

    public ServerWaitingScreen(GameConfiguration gameConfiguration)
        : base(0.96f, 0.96f)
    {
        m_gameConfg = gameConfiguration;
        m_numOfRematches = 0;   
    }

    protected override void OnManagerSet(GUIExtention.WindowManager manager)
    {
        // When the manager is null this returns before building the combo box, so m_scenesComboBox
        // stays null; CenteredDraw checks for that case.
        if (manager == null)
            return;

        List<string> scenesWithGameLevel = new List<string>();
        // Only scene names containing "GameLevel" are kept. The first of them becomes the combo
        // box's initial choice, so at least one name must match.
        foreach (string scene in ((ReadSceneNames)UnityEngine.Object.FindObjectOfType(typeof(ReadSceneNames))).scenes)
        {
            if (scene.Contains("GameLevel"))
                scenesWithGameLevel.Add(scene);
        }

        m_scenesComboBox = new GUIExtention.StringComboBox(manager, scenesWithGameLevel[0], scenesWithGameLevel.ToArray());
        
    }

    protected override void CenteredDraw(int windowId)
    {
        GUILayout.Label("Game Lobby", GUIStyles.labelMenuStyle);
        GUILayout.Space(10);

        GUILayout.Label("Game Information", GUIStyles.middleLabel2MenuStyle);
        GUILayout.BeginHorizontal(GUI.skin.scrollView);
        GUILayout.BeginVertical();
        GUILayout.Label(GUITextLabels.ServerLoginText1 + ": " + GlobalInformation.GameID, GUIStyles.label3MenuStyle);
        GUILayout.Label(GUITextLabels.ServerLoginText6 + ": " + GlobalInformation.MachineIP, GUIStyles.label3MenuStyle);
        GUILayout.EndVertical();
        GUILayout.FlexibleSpace();
        GUILayout.BeginVertical();
        GUILayout.Label(GUITextLabels.ServerLoginText2 + ": " + GlobalInformation.UnityPort, GUIStyles.label3MenuStyle);
        GUILayout.Label(GUITextLabels.ServerLoginText3 + ": " + GlobalInformation.IONPort, GUIStyles.label3MenuStyle);
        GUILayout.EndVertical();
        GUILayout.EndHorizontal();

        GUILayout.Space(10);

        GUILayout.BeginVertical();
        GUILayout.Label("Server Instance Setup", GUIStyles.middleLabel2MenuStyle);
        GUILayout.BeginHorizontal();
        GUILayout.Label("Nº of Rematches:", GUIStyles.simpleLabelStyle);
        GUILayout.Space(5);
        // The number control can return negative values; these are clamped back to 0, so the uint
        // cast in launchGame never receives a negative number.
        this.m_numOfRematches = MenuAuxiliaryFunctions.DoNumberSelecterControl(this.m_numOfRematches);
        if (this.m_numOfRematches < 0)
            this.m_numOfRematches = 0;

        GUILayout.FlexibleSpace();
        GUILayout.EndHorizontal();
        GUILayout.EndVertical();

        GUILayout.Space(10);

        GUILayout.Label("Players Connected", GUIStyles.middleLabel2MenuStyle);
        m_connectedPlayersScroll = GUILayout.BeginScrollView(m_connectedPlayersScroll, GUILayout.ExpandHeight(true));
        GlobalGameNetworkServices networkServices = GlobalGameNetworkServices.Instance;
        GUILayout.BeginHorizontal();
        GUILayout.BeginVertical();
        GUILayout.Label(networkServices.NumOfWaitingPlayers + " " + GUITextLabels.ClientWaitingText2 + " " + networkServices.TotalOfPlayers + " " + GUITextLabels.ClientWaitingText3, GUIStyles.label3MenuStyle);
        GUILayout.Label(GUITextLabels.ClientWaitingText5 + networkServices.NumOfSpectators, GUIStyles.label3MenuStyle);
        GUILayout.EndVertical();
        GUILayout.FlexibleSpace();
        if (GUILayout.Button("Randomize Assigned Names", GUIStyles.middleButtonMenuStyle))
            GlobalGameNetworkServices.Instance.RandomizeAssignedNames();
        GUILayout.EndHorizontal();
        string[] names = networkServices.AllSelectableNames;
        // The server's own entry shows only its name. Each client gets a grid of all selectable
        // names, five per row, with its current name highlighted.
        foreach (var pair in networkServices.GetConnectedPlayersAndNames())
        {
            if (pair.Key == Network.player)
                GUILayout.Label("Server Player - " + pair.Value, GUIStyles.rowLabelStyle);
            else
            {
                GUILayout.Label("Client (" + pair.Key.ipAddress + ")", GUIStyles.rowLabelStyle);
                
                GUILayout.BeginHorizontal();
                GUILayout.Label("Change Name to:", GUIStyles.rowLabelStyle);
                // IndexOf returns -1 when the current name is not in the list, so no cell is
                // highlighted; a click then makes newValue differ from value, and the chosen name
                // is applied.
                int value = System.Array.IndexOf(names, pair.Value);
                int newValue = GUILayout.SelectionGrid(value, names, 5, GUIStyles.rowLabelStyle);
                if (newValue != value)
                    GlobalGameNetworkServices.Instance.ChangePlayerName(pair.Key, names[newValue]);
                GUILayout.EndHorizontal();
            }
        }
        GUILayout.EndScrollView();

        GUILayout.FlexibleSpace();

        GUILayout.BeginVertical();
        GUILayout.Label("Game Level to Load", GUIStyles.middleLabel2MenuStyle);
        if (m_scenesComboBox != null)
            m_scenesComboBox.Draw(GUIStyles.ComboBoxButtonStyle, GUIStyles.ComboBoxListElementStyle);
        GUILayout.EndVertical();

        GUILayout.FlexibleSpace();

        GUILayout.BeginHorizontal();
        if (GUILayout.Button("CANCEL", GUIStyles.middleButtonMenuStyle))
        {
            GlobalInformation.CloseAllConnections();
            CloseWindow();
            Manager.PopWindows();
        }

        GUILayout.FlexibleSpace();
        // GUI.enabled gates only the LAUNCH button and is reset to true afterwards, so controls
        // drawn later stay active.
        GUI.enabled = canStart();
        if (GUILayout.Button("LAUNCH", GUIStyles.middleButtonMenuStyle))
        {
            launchGame();
        }
        GUI.enabled = true;

        GUILayout.EndHorizontal();
    }

    bool canStart()
    {
        // True when the waiting count equals the expected total: 4 of 4 enables launch, 3 of 4
        // does not.
        return GlobalGameNetworkServices.Instance.NumOfWaitingPlayers == GlobalGameNetworkServices.Instance.TotalOfPlayers;
    }

    void launchGame()
    {
        string logFileFound = null;
        List<string> FilesInLogs = null;

        // If listing the Logs folder throws, the file list is treated as empty, so launching still
        // goes ahead without a log.
        try { FilesInLogs = new List<string>(Directory.GetFiles("Logs", "*.txt", SearchOption.AllDirectories)); }
        catch (System.Exception) { FilesInLogs = new List<string>(); }

        foreach (string file in FilesInLogs)
        {
            // A file matches when its path contains the game ID and "Event" but not "Output"; the
            // first match found is used.
            if (file.Contains(GlobalInformation.GameID) && file.Contains("Event") && !file.Contains("Output"))
            {
                logFileFound = file; break;
            }
        }

        // With no match the game starts with a null log argument; otherwise the popup receives the
        // found path, the chosen level and the rematch count.
        if (logFileFound == null)
            GlobalGameNetworkServices.Instance.StartGame(m_scenesComboBox.SelectedOption, null, (uint)m_numOfRematches);
        else
            Manager.AddWindow(new LogFoundPopup(logFileFound, m_scenesComboBox.SelectedOption, (uint)m_numOfRematches));
    }
}
