/*
 * Offers a choice between resuming a match from a found log and starting it fresh under the same
 * match ID. The constructor stores the log path, level name and rematch count. Either button
 * closes the window and hands all three to the network service's StartGame, with the log path
 * passed only when loading.
 */
using GUIExtention;
using UnityEngine;

/// <summary>
/// Special control window, asking whether the administrator should continue an unfinshed game, or start a new game.
/// </summary>
public class LogFoundPopup : CenteredWindow
{
    private string m_logPath;
    private string m_levelName;
    private uint m_numberOfRematches;

    public LogFoundPopup(string logPath, string levelName, uint numberOfRematches)
        : base(0.97f, 0.50f)
    {
        m_logPath = logPath;
        m_levelName = levelName;
        m_numberOfRematches = numberOfRematches;
    }

    protected override void CenteredDraw(int windowId)
    {
        // Focusing and raising the window on every draw keeps this choice in front while it is
        // open.
        GUI.FocusWindow(windowId);
        GUI.BringWindowToFront(windowId);
        GUILayout.BeginVertical();
        GUILayout.Label("A log of a match with the same match ID has been found\n Do you wish to load this match, or start from scratch?", GUIStyles.labelMenuStyle);

        GUILayout.FlexibleSpace();

        GUILayout.BeginHorizontal();
        if (GUILayout.Button("Start a New Match with this ID\n(Log will be rewriten)", GUIStyles.middleButtonMenuStyle))
        {
            startMatch(false);
        }

        GUILayout.FlexibleSpace();

        if (GUILayout.Button("Load Match\n(Starting from the last day that was fully played)", GUIStyles.middleButtonMenuStyle))
        {
            startMatch(true);
        }

        GUILayout.EndHorizontal();
        GUILayout.EndVertical();
    }

    private void startMatch(bool useLog)
    {
        this.CloseWindow();
        // Passing null in place of the log path is the only difference between the two buttons.
        GlobalGameNetworkServices.Instance.StartGame(
            m_levelName, useLog ? m_logPath : null,
            m_numberOfRematches);
    }
}
