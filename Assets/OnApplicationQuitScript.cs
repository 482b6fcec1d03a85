/*
 * Ties quitting to connection cleanup. Escape opens a confirmation box, and both its YES button
 * and GUIScore's OkClicked call Application.Quit. OnApplicationQuit then closes all connections
 * and, outside the editor, kills the process. On a server, a player disconnecting switches on a
 * box listing GlobalInformation.playersWithProblems, and a failed connection attempt sends the
 * player to the error scene.
 */
using UnityEngine;
using System.Diagnostics;


/// <summary>
/// Script connecting ApplicationQuit events with GlobalInformation Class.
/// Any called to UnityEngine.Application.Quit() will result in CloseAllConnections method being called. 
/// </summary>
public class OnApplicationQuitScript : MonoBehaviour
{
    private bool showInServer;

    private bool wantToQuit;

    private void Start()
    {
        showInServer = false;
        // The handler is added in Start and removed in OnDestroy, so the shared GUIScore instance
        // stops calling into this object once it is destroyed.
        GUIScore.Instance.OkClicked += QuitGame;
    }

    private void OnDestroy()
    {
        GUIScore.Instance.OkClicked -= QuitGame;
    }

    void Update()
    {
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            wantToQuit = true;
        }
    }

    void QuitGame()
    {
        Application.Quit();
    }

    public void OnApplicationQuit()
    {
        GlobalInformation.CloseAllConnections();
        if (!Application.isEditor)
        {
            // The process is killed right after cleanup. Inside the editor the current process is
            // the editor itself, hence the check.
            Process.GetCurrentProcess().Kill();
        }
    }

    //For Servers
    void OnPlayerDisconnected(NetworkPlayer player)
    {
        // Once set, the box stays visible for the rest of the session. The disconnecting player is
        // only logged; the names shown come from GlobalInformation.
        this.showInServer = true;
        UnityEngine.Debug.Log(string.Concat("Clean up after player ", player));
    }

    void OnFailedToConnect(NetworkConnectionError error)
    {
        GlobalInformation.GoToErrorScreen(
            "The Domain or Port Number you inserted are not correct!");
    }

    void OnGUI()
    {
        if (showInServer)
        {
            GUI.Box(new Rect(10, Screen.height - 210, 200, 200), string.Empty);
            GUI.Label(new Rect(20, Screen.height - 195, 200, 25), "Network Problems with:");

            int offset = Screen.height - 180;
            for (int i = 0; i < GlobalInformation.playersWithProblems.Count; i++)
            {
                GUI.Label(new Rect(20, offset + (i * 15), 200, 50), GlobalInformation.playersWithProblems[i]);
            }
        }

        if (wantToQuit)
        {
            // The dialog covers the middle third of the screen. On a 1200×900 screen it spans x
            // 400–800 and y 300–600, with YES at (700, 550) in the bottom right and NO at (400,
            // 550) in the bottom left.
            GUI.Box(new Rect(Screen.width / 2 - Screen.width / 6, Screen.height / 2 - Screen.height / 6, Screen.width / 3, Screen.height / 3), string.Empty, "Window");

            GUI.Label(new Rect(Screen.width / 2 - Screen.width / 6, Screen.height / 2 - Screen.height / 6, Screen.width / 3, 50), "Are you sure you want to quit the application?", GUIStyles.centerTextStyle);

            if (GUI.Button(new Rect(Screen.width / 2 - (Screen.width / 6) + (Screen.width / 3) - 100, Screen.height / 2 - Screen.height / 6 + (Screen.height / 3) - 50, 100, 50), "YES", GUIStyles.buttonMenuStyle))
            {
                QuitGame();
            }

            if (GUI.Button(new Rect(Screen.width / 2 - (Screen.width / 6), Screen.height / 2 - Screen.height / 6 + (Screen.height / 3) - 50, 100, 50), "NO", GUIStyles.buttonMenuStyle))
            {
                wantToQuit = false;
            }
        }
    }
}
