/*
 * Singleton that shows how many other players are still awaited, using the public howMany count
 * that its callers set. Draw lays out a GUILayout window on the left, while Draw2 paints a grey
 * box against the right edge, placed below the height reported by GUIDisplay.
 */
using UnityEngine;


public class GUIWaitingForOthers {
	public int howMany;
	private static GUIWaitingForOthers instance;
	Rect teamMenuWindow = new Rect();
	int heightTeamMenuWindow;
	int widthTeamMenuWindow;

	private GUIWaitingForOthers() {
		howMany = 0;
	}
	
	static GUIWaitingForOthers() {
		instance = new GUIWaitingForOthers();
	}
	
	public static GUIWaitingForOthers Instance {
		get { return instance; }
	}
	
	public void Draw() {
		GUI.skin = GUIStyles.customSkin;
		widthTeamMenuWindow = (int)(Screen.width *0.25);
		heightTeamMenuWindow = (int)(Screen.height *0.32);

		// Sizes scale with the screen: at 1920 by 1080 the window is 480 by 345, starts 20 pixels
		// off the left edge and 279.6 pixels down.
		teamMenuWindow = new Rect(-20, (Screen.height*0.37f - 120), widthTeamMenuWindow, heightTeamMenuWindow);
		GUILayout.Window(0, teamMenuWindow, DoMainMenu, string.Empty);
	}
	
	void DoMainMenu(int windowId) {
        GUILayout.Label("Message",GUIStyles.label2MenuStyle);
        GUILayout.FlexibleSpace();
        GUILayout.BeginHorizontal();
        GUILayout.Label(GUIStyles.groupImage,GUIStyles.image2Style);
        GUILayout.Space(5f);
        GUILayout.Label(howMany + " " + GUITextLabels.Waiting4OthersText1 + "\n" + GUITextLabels.Waiting4OthersText2, GUIStyles.labelMenuStyle4);
        GUILayout.EndHorizontal();
        GUILayout.FlexibleSpace();
	}

	public void Draw2() {
		float width = (Screen.height/2.5f);
		// Screen.height/7 is integer division done before the float conversion, so 1080 gives 154,
		// not 154.29.
		float height = (Screen.height/7);
		float x = Screen.width - width;
		float y = height/10 + GUIDisplay.Instance.getGuiHeight();
		Color backgroundColor = new Color(0.4f, 0.4f, 0.4f, 1f);
		GUI.backgroundColor = backgroundColor;
		GUI.Box(new Rect(x,y,width,height), string.Empty, GUIStyles.backgroundBoxStyle);
		GUI.Label(new Rect(x,y + height/10,width,height), howMany + " " + GUITextLabels.Waiting4OthersText1 + "\n" + GUITextLabels.Waiting4OthersText2, GUIStyles.upperTextStyle);
	}
}
