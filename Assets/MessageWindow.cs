/*
 * Shows a message with an OK button that closes it. Its height is measured up front: the text at
 * half the screen width, plus an OK button and 40 pixels. That total is taken as a fraction of
 * screen height and capped at one half. When the uncapped fraction goes past the cap, the text is
 * drawn in a scroll view.
 */
using GUIExtention;
using UnityEngine;
using INVITE.Configuration;

public class MessageWindow : CenteredWindow
{
    private string m_message;
    private Vector2 m_scroll;
    private bool m_useScroll;

    public MessageWindow(string message)
        : base(0.5f, calculateSizePercent(message))
    {
        m_message = message;
        m_scroll = Vector2.zero;

        m_useScroll = calculateRawSizePercent(message) > 0.5f;
    }

    private static float calculateRawSizePercent(string message)
    {
        float width = Screen.width * 0.5f;
        float height = GUIStyles.helpMessageLabelStyle.CalcHeight(new GUIContent(message), width) + GUI.skin.button.CalcHeight(new GUIContent("OK"), width) + 40;

        // Example: a 300-pixel label, a 20-pixel button and 40 pixels of padding on a 720-pixel
        // screen give 360 / 720 = 0.5, which is not above the cap, so no scroll view is used.
        return height / Screen.height;
    }

    private static float calculateSizePercent(string message)
    {
        float height = calculateRawSizePercent(message);

        return height > 0.5f ? 0.5f : height;
    }

    protected override void OnManagerSet(WindowManager manager)
    {
        base.OnManagerSet(manager);
        if (manager == null)
        {
            return;
        }

        // The window takes focus as soon as it joins a manager.
        manager.FocusWindow(this);
    }

    protected override void CenteredDraw(int windowId)
    {
        // Set on every draw to 1000, which is higher than the 100 SaveMenu uses.
        this.Layer = 1000;
        GUILayout.BeginHorizontal();
        GUILayout.FlexibleSpace();
        GUILayout.BeginVertical();

        if (m_useScroll)
        {
            m_scroll = GUILayout.BeginScrollView(m_scroll);
            GUILayout.Label(m_message, GUIStyles.helpMessageLabelStyle);
            GUILayout.EndScrollView();
        }
        else
        {
            GUILayout.Label(m_message, GUIStyles.helpMessageLabelStyle);
        }

        GUILayout.FlexibleSpace();

        GUILayout.BeginHorizontal();
        GUILayout.FlexibleSpace();
        if (GUILayout.Button("OK"))
        {
            this.CloseWindow();
        }
        GUILayout.FlexibleSpace();
        GUILayout.EndHorizontal();

        GUILayout.EndVertical();
        GUILayout.FlexibleSpace();
        GUILayout.EndHorizontal();
    }
}
