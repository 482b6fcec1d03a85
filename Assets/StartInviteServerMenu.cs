/*
 * Form that collects a game ID, a server ID, a dedicated flag, two ports and a configuration file,
 * then starts a server and opens ServerWaitingScreen. The config combo box is created once a
 * manager is set, and its options are refreshed from DirectoryManagement on every draw. Pressing
 * Ok parses both ports and calls startServer. startServer loads the XML configuration, calls
 * GlobalInformation.StartServer and replaces this window with the lobby. Parse, file and other
 * failures are sent to the error screen instead.
 */
using System;
using System.IO;
using UnityEngine;
using GUIExtention;

public class StartInviteServerMenu : CenteredWindow
{
    /// <summary>
    /// Options are full paths; pathConverter shows only the file name part.
    /// </summary>
    GUIExtention.StringComboBox m_loadedConfigFilesComboBox;
    string configFilePath;
    /// <summary>
    /// Default field texts. The ports stay as strings until Ok parses them.
    /// </summary>
    string unityServPort = "50000";
    string ionServPort = "50001";
    string gameID = "Match_X";
    string serverID = "Invite Server";
    bool m_dedicatedServer = true;

    public StartInviteServerMenu()
        : base(0.96f, 0.96f)
    {

    }

    protected override void OnManagerSet(GUIExtention.WindowManager manager)
    {
        base.OnManagerSet(manager);

        if (manager == null)
            return;

        // The box is created empty with no selection; UpdateConfigFilesList then fills it and
        // picks the first file if there is one.
        m_loadedConfigFilesComboBox = new GUIExtention.StringComboBox(manager, null, new string[] { }, false, pathConverter);
        UpdateConfigFilesList();
    }

    static GUIContent pathConverter(string value)
    {
        return new GUIContent(Path.GetFileName(value));
    }

    void UpdateConfigFilesList()
    {
        string[] files = DirectoryManagement.GetConfigurationFilesPath();
        m_loadedConfigFilesComboBox.SetOptions(files);

        // A default is set only when the selection is null and at least one file exists; with no
        // files the selection stays null.
        if (m_loadedConfigFilesComboBox.SelectedOption == null && files.Length > 0)
            m_loadedConfigFilesComboBox.SelectedOption = files[0];
    }

    protected override void CenteredDraw(int windowId)
    {
        GUILayout.Label("Start Server", GUIStyles.labelMenuStyle);
        GUILayout.Space(10 * GUIStyles.getTitleScale());

        GUILayout.BeginVertical();

        GUILayout.BeginHorizontal();
        GUILayout.Label(GUITextLabels.ServerLoginText1, GUIStyles.label2MenuStyle, GUILayout.Width(300));
        GUIExtentions.HelpButton("start_server_game_id", Manager);
        gameID = GUILayout.TextField(gameID, 100, GUIStyles.rowLabelStyle);
        GUILayout.EndHorizontal();

        GUILayout.BeginHorizontal();
        GUILayout.Label(GUITextLabels.ServerLoginText5, GUIStyles.label2MenuStyle, GUILayout.Width(300));
        GUIExtentions.HelpButton("start_server_server_id", Manager);
        serverID = GUILayout.TextField(serverID, 100, GUIStyles.rowLabelStyle);
        GUILayout.EndHorizontal();

        GUILayout.BeginHorizontal();
        GUILayout.Label(GUITextLabels.ServerLoginText7, GUIStyles.label2MenuStyle, GUILayout.Width(300));
        GUIExtentions.HelpButton("start_server_is_dedicated", Manager);

        // The Yes and No toggles work as one radio pair. No is drawn on the negated flag and
        // negated back, so clicking No sets m_dedicatedServer to false and clicking Yes sets it to
        // true.
        m_dedicatedServer = GUILayout.Toggle(m_dedicatedServer, "Yes", GUIStyles.ToggleStyle);
        m_dedicatedServer = !GUILayout.Toggle(!m_dedicatedServer, "No", GUIStyles.ToggleStyle);

        GUILayout.EndHorizontal();

        GUILayout.BeginHorizontal();
        GUILayout.Label(GUITextLabels.ServerLoginText2, GUIStyles.label2MenuStyle, GUILayout.Width(300));
        GUIExtentions.HelpButton("start_server_server_port", Manager);
        unityServPort = GUILayout.TextField(unityServPort, 100, GUIStyles.rowLabelStyle);
        GUILayout.EndHorizontal();

        GUILayout.BeginHorizontal();
        GUILayout.Label(GUITextLabels.ServerLoginText3, GUIStyles.label2MenuStyle, GUILayout.Width(300));
        GUIExtentions.HelpButton("start_server_ion_port", Manager);
        ionServPort = GUILayout.TextField(ionServPort, 100, GUIStyles.rowLabelStyle);
        GUILayout.EndHorizontal();

        GUILayout.BeginHorizontal();
        GUILayout.Label(GUITextLabels.ServerLoginText4, GUIStyles.label2MenuStyle, GUILayout.Width(300));
        GUIExtentions.HelpButton("start_server_game_cfg", Manager);
        // The option list is fetched again on every draw, so files that appear while the menu is
        // open show up without reopening it.
        UpdateConfigFilesList();
        // Draw returns the current selection, which becomes the path passed to startServer; it can
        // be null when no files exist.
        configFilePath = m_loadedConfigFilesComboBox.Draw(GUIStyles.ComboBoxButtonStyle, GUIStyles.ComboBoxListElementStyle);
        GUILayout.EndHorizontal();

        GUILayout.EndVertical();

        GUILayout.FlexibleSpace();

        GUILayout.BeginHorizontal();
        float buttonWidth = this.WindowWidth * 0.3f;
        if (GUILayout.Button("Ok", GUIStyles.middleButtonMenuStyle, GUILayout.Width(buttonWidth)))
        {
            // int.Parse throws on a non-numeric port text, outside the try in startServer, so it
            // goes to the error screen here.
            try
            {
                startServer(gameID, serverID, int.Parse(unityServPort), int.Parse(ionServPort), configFilePath, m_dedicatedServer);
            }
            catch (System.FormatException e)
            {
                GlobalInformation.GoToErrorScreen(e.GetType().ToString() + " : " + e.Message);
            }
        }
        GUILayout.FlexibleSpace();

        if (GUILayout.Button("Back", GUIStyles.middleButtonMenuStyle, GUILayout.Width(buttonWidth)))
        {
            this.CloseWindow();
            this.Manager.PopWindows();
        }

        GUILayout.EndHorizontal();
    }

    /// <summary>
    /// The window closes and the lobby opens with the loaded configuration only when every step
    /// succeeds. On any exception the close is skipped and the error goes to GoToErrorScreen; a
    /// missing file or folder gets a message that includes the path.
    /// </summary>
    private void startServer(string gameID, string serverID, int unityPort, int ionPort, string configFilePath, bool isDedicated)
    {
        try
        {
            // The configuration is loaded first, so a bad file fails before any server is started.
            INVITE.Configuration.GameConfiguration gameConfiguration = INVITE.Configuration.GameConfiguration.FromXMLFile(configFilePath);

            GlobalInformation.StartServer(gameConfiguration, gameID, serverID, unityPort, ionPort, isDedicated);

            this.CloseWindow();
            Manager.AddWindow(new ServerWaitingScreen(gameConfiguration));
        }
        catch (System.IO.FileNotFoundException)
        {
            GlobalInformation.GoToErrorScreen("File not Found -> \n " + configFilePath);
        }
        catch (System.IO.DirectoryNotFoundException)
        {
            GlobalInformation.GoToErrorScreen("Directory not Found -> \n " + configFilePath);
        }
        catch (System.Exception e)
        {
            GlobalInformation.GoToErrorScreen(e.GetType().ToString() + " : " + e.Message);
        }
    }
}
