/*
 * Draws the start menu on each GUI pass: a logo, a button that opens the server setup window,
 * fields for the server address, the two ports and the client ID, and buttons to join, open the
 * configuration scene or quit. The four strings are kept in fields because the immediate-mode
 * TextField only returns the edited text, which must be stored and passed back on the next pass.
 * Join parses both ports and starts the client through GlobalInformation, and only then stacks the
 * waiting screen. Any exception on that path sends the player to the error screen instead.
 */
using System;
using UnityEngine;

/// <summary>
/// The start screen: host a match, join one as a player or a spectator, configure games, or exit.
/// </summary>
public class MainMenu : CenteredWindow
{
    /// <summary>
    /// The scene of the configuration menus; its Back returns to scene 0.
    /// </summary>
    public const string CONFIGURATOR_SCENE = "Configurator";

    string serverIP = "127.0.0.1";
    string unityServPort = "50000";
    string ionServPort = "50001";
    string clientID = "Player";

    public MainMenu()
        : base(0.6f, 0.96f)
    {
    }

    protected override void CenteredDraw(int windowId)
    {
        GUILayout.Label(GUIStyles.logoTexture, GUIStyles.labelMenuStyle);
        // Buttons are 80% of the window width; for example, a 500-pixel window gives 400-pixel
        // buttons.
        float buttonWidth = this.WindowWidth * 0.8f;

        if (GUILayout.Button(new GUIContent("Start Server", GUIStyles.startServerImage), GUIStyles.middleButtonMenuStyle, GUILayout.Width(buttonWidth)))
        {
            Manager.PushWindows();
            Manager.AddWindow(new StartInviteServerMenu());
        }

        GUILayout.BeginHorizontal();
        GUILayout.Label(GUITextLabels.ServerLoginText6, GUIStyles.label2MenuStyle, GUILayout.Width(300));
        serverIP = GUILayout.TextField(serverIP, 100, GUIStyles.rowLabelStyle);
        GUILayout.EndHorizontal();

        GUILayout.BeginHorizontal();
        GUILayout.Label(GUITextLabels.ServerLoginText2, GUIStyles.label2MenuStyle, GUILayout.Width(300));
        unityServPort = GUILayout.TextField(unityServPort, 100, GUIStyles.rowLabelStyle);
        GUILayout.EndHorizontal();

        GUILayout.BeginHorizontal();
        GUILayout.Label(GUITextLabels.ServerLoginText3, GUIStyles.label2MenuStyle, GUILayout.Width(300));
        ionServPort = GUILayout.TextField(ionServPort, 100, GUIStyles.rowLabelStyle);
        GUILayout.EndHorizontal();

        GUILayout.BeginHorizontal();
        // A client ID that contains "Spectator" joins as a spectator.
        GUILayout.Label(GUITextLabels.ClientLoginText2, GUIStyles.label2MenuStyle, GUILayout.Width(300));
        clientID = GUILayout.TextField(clientID, 100, GUIStyles.rowLabelStyle);
        GUILayout.EndHorizontal();

        if (GUILayout.Button(new GUIContent("Join", GUIStyles.startHumanPlayerImage), GUIStyles.middleButtonMenuStyle, GUILayout.Width(buttonWidth)))
        {
            joinServer();
        }

        if (GUILayout.Button(new GUIContent("Configure Game", GUIStyles.configureGameImage), GUIStyles.middleButtonMenuStyle, GUILayout.Width(buttonWidth)))
        {
            Application.LoadLevel(CONFIGURATOR_SCENE);
        }

        if (GUILayout.Button(new GUIContent("Exit", GUIStyles.exitImage), GUIStyles.middleButtonMenuStyle, GUILayout.Width(buttonWidth)))
        {
            Application.Quit();
        }
    }

    private void joinServer()
    {
        try
        {
            // int.Parse throws on an empty port, on one such as "50k", or on one past the int
            // range, and then neither StartClient nor the window change takes place.
            GlobalInformation.StartClient(serverIP, int.Parse(unityServPort), int.Parse(ionServPort), clientID);

            Manager.PushWindows();
            Manager.AddWindow(new ClientWaitingScreen());
        }
        catch (System.Exception e)
        {
            // The error text is the full type name and the message, for example
            // "System.FormatException : ...".
            GlobalInformation.GoToErrorScreen(e.GetType().ToString() + " : " + e.Message);
        }
    }
}
