/*
 * Shows a client-side waiting window whose content follows the network lifecycle: Standby draws a
 * connecting message, Waiting draws the lobby view with player counts and an optional avatar
 * picker, and Loading draws a game-starting message. Hooking into GlobalGameNetworkServices begins
 * when a window manager is set: if the services are already initialized the ready handler runs at
 * once, otherwise it waits on the static OnInitialized event. The ready handler swaps that
 * subscription for OnTerminated and the instance's OnGameStart, and OnGameStart moves the state to
 * Loading. Setting a null manager unhooks everything, and QUIT closes all connections and pops the
 * windows.
 */
using INVITE.Configuration;
using System;
using UnityEngine;

/// <summary>
/// Generic waiting screen while game is loading the initial information from the server.
/// </summary>
public class ClientWaitingScreen : CenteredWindow
{
    /// <summary>
    /// Screen phases. They only move forward: Standby becomes Waiting in OnGameNetworkReady, and
    /// Waiting becomes Loading in OnGameStarting; nothing sets the state back.
    /// </summary>
    enum States
    {
        Standby,
        Waiting,
        Loading
    }

    States m_state;

    /// <summary>
    /// The window starts in Standby and shows the connecting message until the network reports
    /// ready.
    /// </summary>
    public ClientWaitingScreen()
        : base(0.72f, 0.96f)
    {
        this.m_state = States.Standby;
    }

    /// <summary>
    /// The handlers are removed when the window closes; the finalizer is a last resort.
    /// </summary>
    ~ClientWaitingScreen()
    {
        RemoveHandlers();
    }

    /// <summary>
    /// Both static events are unsubscribed unconditionally, because removing a C# event handler
    /// that was never added does nothing. OnGameStart lives on Instance, so it is unhooked only
    /// while IsInitialized is true.
    /// </summary>
    private void RemoveHandlers()
    {
        GlobalGameNetworkServices.OnInitialized -= OnGameNetworkReady;
        GlobalGameNetworkServices.OnTerminated -= OnNetworkTerminated;
        if (GlobalGameNetworkServices.IsInitialized)
            GlobalGameNetworkServices.Instance.OnGameStart -= OnGameStarting;
    }

    /// <summary>
    /// With a null manager the handlers are removed and nothing new is subscribed.
    /// </summary>
    protected override void OnManagerSet(GUIExtention.WindowManager manager)
    {
        base.OnManagerSet(manager);

        if (manager == null)
        {
            RemoveHandlers();
            return;
        }

        // Running the handler directly when the services are already initialized means the screen
        // does not depend on OnInitialized firing again.
        if (GlobalGameNetworkServices.IsInitialized)
        {
            OnGameNetworkReady();
        }
        else
        {
            GlobalGameNetworkServices.OnInitialized += OnGameNetworkReady;
        }
    }

    void OnGameNetworkReady()
    {
        // The handler removes itself first, so a repeated OnInitialized cannot add the terminated
        // and game-start handlers a second time.
        GlobalGameNetworkServices.OnInitialized -= OnGameNetworkReady;
        GlobalGameNetworkServices.OnTerminated += OnNetworkTerminated;
        GlobalGameNetworkServices.Instance.OnGameStart += OnGameStarting;
        m_state = States.Waiting;
    }

    void OnNetworkTerminated()
    {
        // Drops the game-start hook once the network terminates. m_state is left unchanged, so the
        // last drawn phase stays on screen.
        GlobalGameNetworkServices.OnTerminated -= OnNetworkTerminated;
        GlobalGameNetworkServices.Instance.OnGameStart -= OnGameStarting;
    }

    /// <summary>
    /// levelName is not used; any game start simply switches the screen to the loading view.
    /// </summary>
    void OnGameStarting(string levelName)
    {
        m_state = States.Loading;
    }

    /// <summary>
    /// Draws the content for the current phase inside one vertical group, then the QUIT button
    /// beneath it in every state.
    /// </summary>
    protected override void CenteredDraw(int windowId)
    {
        GUILayout.BeginVertical();
        switch (m_state)
        {
            case States.Standby:
                this.DrawConnectingToServer();
                break;
            case States.Waiting:
                this.DrawWaitingScreen();
                break;
            case States.Loading:
                this.DrawLoadingStage();
                break;
        }
        if (GUILayout.Button("QUIT", GUIStyles.middleButtonMenuStyle))
        {
            // Connections are torn down before this window closes and the manager pops its
            // windows.
            GlobalInformation.CloseAllConnections();
            this.CloseWindow();
            this.Manager.PopWindows();
        }
        GUILayout.EndVertical();
    }

    /// <summary>
    /// Used by both Standby and Loading. It draws a square image at half the window width, then
    /// msg, then a fixed wait line. Each row is centred horizontally by flexible spaces, and the
    /// whole block is centred vertically by flexible spaces above and below.
    /// </summary>
    private void DrawLoadingScreen(string msg)
    {
        GUILayout.FlexibleSpace();

        GUILayout.BeginHorizontal();
        GUILayout.FlexibleSpace();
        // An aspect ratio of 1 reserves a square: a window 1000 pixels wide gets a 500 by 500
        // slot.
        var rect = GUILayoutUtility.GetAspectRect(1, GUILayout.Width(this.WindowWidth * 0.5f));
        // The texture is drawn only during Repaint, while GetAspectRect still runs in every pass
        // so the layout reserves the space.
        if (Event.current.type == EventType.Repaint)
        {
            GUI.DrawTexture(rect, GUIStyles.loadingImage);
        }
        GUILayout.FlexibleSpace();
        GUILayout.EndHorizontal();

        GUILayout.BeginHorizontal();
        GUILayout.FlexibleSpace();
        GUILayout.Label(msg, GUIStyles.labelMenuStyle);
        GUILayout.FlexibleSpace();
        GUILayout.EndHorizontal();

        GUILayout.BeginHorizontal();
        GUILayout.FlexibleSpace();
        GUILayout.Label("Please Wait...", GUIStyles.labelMenuStyle);
        GUILayout.FlexibleSpace();
        GUILayout.EndHorizontal();

        GUILayout.FlexibleSpace();
    }

    private void DrawConnectingToServer()
    {
        DrawLoadingScreen("Connecting to server");
    }

    private void DrawWaitingScreen()
    {
        // The counts and the avatar flag are read once per call, so everything drawn in one pass
        // uses the same values.
        int totalOfPlayers = GlobalGameNetworkServices.Instance.TotalOfPlayers;
        bool showAvatarSelection = GlobalGameNetworkServices.Instance.AvatarSelectionEnabled;
        int numOfWaitingPlayers = GlobalGameNetworkServices.Instance.NumOfWaitingPlayers;
        GUILayout.Label("Waiting for other players", GUIStyles.label2MenuStyle);
        GUILayout.FlexibleSpace();

        Rect rect1 = new Rect();
        Rect rect2 = new Rect();

        GUILayout.BeginHorizontal();

        GUILayout.FlexibleSpace();

        GUILayout.BeginVertical();

        GUILayout.FlexibleSpace();

        GUILayout.BeginVertical();
        // Both image slots get a minimum width of a quarter of the window and a gap of 5 percent
        // of it; an 800-pixel window gives 200 and 40.
        GUILayoutOption minWidthOpt = GUILayout.MinWidth((int)(this.WindowWidth * 0.25f));
        int space = (int)(this.WindowWidth * 0.05f);
        GUILayout.BeginHorizontal();
        GUILayout.BeginVertical();
        GUILayout.FlexibleSpace();
        rect1 = GUILayoutUtility.GetAspectRect(1, GUIStyles.image2Style, minWidthOpt);
        GUILayout.FlexibleSpace();
        GUILayout.EndVertical();

        GUILayout.Space(space);

        GUILayout.BeginVertical();
        GUILayout.FlexibleSpace();
        // The shared style's alignment is changed only for the two name labels, then restored to
        // MiddleCenter, so other users of labelMenuStyle see the restored value.
        GUIStyles.labelMenuStyle.alignment = TextAnchor.LowerCenter;
        GUILayout.Label(GUITextLabels.ClientWaitingText4, GUIStyles.labelMenuStyle);
        GUILayout.Label(GlobalGameNetworkServices.Instance.LocalPlayerName, GUIStyles.labelMenuStyle);
        GUIStyles.labelMenuStyle.alignment = TextAnchor.MiddleCenter;
        GUILayout.FlexibleSpace();
        GUILayout.EndVertical();

        GUILayout.EndHorizontal();

        GUILayout.FlexibleSpace();

        GUILayout.BeginHorizontal();
        GUILayout.BeginVertical();
        GUILayout.FlexibleSpace();
        rect2 = GUILayoutUtility.GetAspectRect(1, GUIStyles.image2Style, minWidthOpt);
        GUILayout.FlexibleSpace();
        GUILayout.EndVertical();

        GUILayout.Space(space);

        GUILayout.BeginVertical();
        GUILayout.FlexibleSpace();
        GUILayout.Label(GUITextLabels.ClientWaitingText1, GUIStyles.labelMenuStyle4);
        // Produces text in the form "waiting Text2 total Text3"; for example, 3 waiting out of 5
        // shows the numbers 3 and 5 joined by the two label texts.
        GUILayout.Label(numOfWaitingPlayers + " " + GUITextLabels.ClientWaitingText2 + " " + totalOfPlayers + " " + GUITextLabels.ClientWaitingText3, GUIStyles.labelMenuStyle4);
        GUILayout.FlexibleSpace();
        GUILayout.EndVertical();

        GUILayout.EndHorizontal();

        GUILayout.EndVertical();

        GUILayout.FlexibleSpace();

        GUILayout.EndVertical();

        GUILayout.FlexibleSpace();

        GUILayout.EndHorizontal();

        // The reserved rects are not valid during Layout, so the images are drawn only in later
        // events. Both rects are shrunk to squares of the smaller width so the two icons match;
        // widths of 220 and 200 give two 200 by 200 squares.
        if (Event.current.type != EventType.Layout)
        {
            float size = (rect1.width < rect2.width ? rect1.width : rect2.width);
            float length = size;
            rect1.height = length;
            rect1.width = length;
            GUI.Label(rect1, GUIStyles.playerAssignedName, GUIStyles.image2Style);

            length = size;
            rect2.height = length;
            rect2.width = length;
            GUI.Label(rect2, GUIStyles.otherWaitingPlayers, GUIStyles.image2Style);
        }

        // The selecter is given every AvatarTypes value, and its result is written back to
        // LocalPlayerAvatarType on each pass. Any exception thrown by DrawSelecter replaces the
        // picker with the ClientWaitingText7 label.
        if (showAvatarSelection)
        {
            GUILayout.Label(GUITextLabels.ClientLoginText6, GUIStyles.label2MenuStyle);
            GUILayout.BeginHorizontal();
            GUILayout.FlexibleSpace();
            try
            {
                GlobalGameNetworkServices.Instance.LocalPlayerAvatarType = GUIExtentions.DrawSelecter(
                    GlobalGameNetworkServices.Instance.LocalPlayerAvatarType, (AvatarTypes[])Enum.GetValues(typeof(AvatarTypes)), AvatarTypeToGUIContentConverter);
            }
            catch (Exception)
            {
                // It has no avatars to select from, show this error to the user
                GUILayout.Label(GUITextLabels.ClientWaitingText7, GUIStyles.labelMenuStyle4);
            }
            
            GUILayout.FlexibleSpace();
            GUILayout.EndHorizontal();
        }
    }

    private void DrawLoadingStage()
    {
        DrawLoadingScreen("The game is starting.");
    }

    /// <summary>
    /// Maps each avatar value to the label and image shown in the selecter. The androgenous entry
    /// has text only, and any other value gets GUIContent.none.
    /// </summary>
    static GUIContent AvatarTypeToGUIContentConverter(AvatarTypes t)
    {
        switch (t)
        {
            case AvatarTypes.AndrogenousAvatar1:
                return new GUIContent("Androgenous");
            case AvatarTypes.MaleAvatar1:
                return new GUIContent("Male", GUIStyles.maleImage);
            case AvatarTypes.FemaleAvatar1:
                return new GUIContent("Female", GUIStyles.femaleImage);
            default:
                return GUIContent.none;
        }
    }
}
