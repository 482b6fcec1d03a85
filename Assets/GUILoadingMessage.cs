/*
 * Draws a centred loading window with a "Loading" title, the waiting-room image and a text label
 * side by side. It is immediate-mode GUI code, so Draw has to run during Unity's OnGUI pass on
 * every frame the window should stay visible.
 */
using UnityEngine;

/// <summary>
///   This class provides static methods and properties to manage the loading message window
/// </summary>
public class GUILoadingMessage : IGUI
{
    private static GUILoadingMessage instance = new GUILoadingMessage();
    
    public static float messageSeconds = 1.0f; // time to show message in seconds

    private Vector2 scrollViewVector = Vector2.zero;

    private string innerText = GUITextLabels.LoadingMessageText1;

    private int widthMenuWindow;

    private int heightMenuWindow;

    private Rect mainMenuWindow;

    private Vector2 msgScroll;

    private GUILoadingMessage()
    {
    }

    public static GUILoadingMessage Instance { get { return instance; } }
    
    public void Draw()
    {
        GUI.skin = GUIStyles.customSkin;

        // Takes an eighth of the screen off each side, dividing before multiplying: a width of 800
        // gives 800 - 100 * 2 = 600, and a height of 600 gives 600 - 75 * 2 = 450.
        widthMenuWindow = Screen.width - (Screen.width / 8 * 2);
        heightMenuWindow = Screen.height - (Screen.height / 8 * 2);

        // Only the width loses a further quarter, truncated to an int, so 600 becomes 600 - 150 =
        // 450.
        widthMenuWindow -= (int) (0.25 * widthMenuWindow );

        // Subtracts half the window size from the screen centre, so the window is centred.
        mainMenuWindow = new Rect((Screen.width / 2) - (widthMenuWindow / 2), (Screen.height / 2) - (heightMenuWindow / 2), widthMenuWindow, heightMenuWindow);
        GUILayout.Window(0, mainMenuWindow, DoMainMenu, string.Empty);
    }

    void DoMainMenu(int windowId)
    {
        GUILayout.Label("Loading", GUIStyles.label2MenuStyle);
        GUILayout.FlexibleSpace();
        // The flexible spaces inside each vertical group centre the image and the text vertically
        // within the row.
        GUILayout.BeginHorizontal();
        GUILayout.Space(50);
        GUILayout.BeginVertical();
        GUILayout.FlexibleSpace();
        GUILayout.Label(GUIStyles.waitingRoomImage, GUIStyles.image2Style);
        GUILayout.FlexibleSpace();
        GUILayout.EndVertical();
        GUILayout.Space(20);
        GUILayout.BeginVertical();
        GUILayout.FlexibleSpace();
        GUILayout.Label(innerText, GUIStyles.labelMenuStyle);
        GUILayout.FlexibleSpace();
        GUILayout.EndVertical();
        GUILayout.EndHorizontal();
        GUILayout.FlexibleSpace();
    }

}
