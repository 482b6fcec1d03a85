/*
 * Draws a small message prefixed with the public howMany count, which callers set before drawing.
 * The single instance is created in the static constructor and reached through Instance. Draw
 * places a GUILayout window near the left edge. Draw2 paints a plain box directly under the height
 * reported by GUIDisplay.Instance.getGuiHeight.
 */
using UnityEngine;

public class GUIWaitingForOtherTeams
{
    public int howMany;
	
	private static GUIWaitingForOtherTeams instance;

    private Rect teamMenuWindow;

    private int heightTeamMenuWindow;
    private int widthTeamMenuWindow;
    
    private GUIWaitingForOtherTeams()
    {
        howMany = 0;
     
    }
    
    static GUIWaitingForOtherTeams()
    {
        instance = new GUIWaitingForOtherTeams();
    }

    public static GUIWaitingForOtherTeams Instance
    {
        get 
        {
            return instance;
        }
    }

    public void Draw()
    {
        // temporary - restore skin back to normal
		GUI.skin = GUIStyles.customSkin;
		widthTeamMenuWindow = (int)(Screen.width*0.25);
        heightTeamMenuWindow = (int)(Screen.height * 0.32);

		// An x of -20 pushes the left edge just off-screen. The y position is 37% of the screen
		// height minus 120, so on a 1080-high screen it is 399.6 - 120 = 279.6.
		teamMenuWindow = new Rect(-20, (float)(Screen.height*0.37) - 120f, widthTeamMenuWindow, heightTeamMenuWindow);

        GUILayout.Window(0, teamMenuWindow, DoMainMenu, string.Empty);
    }

    void DoMainMenu(int windowId)
    {
        
        //window for main menu
        GUILayout.Label("Message", GUIStyles.label2MenuStyle);

		GUILayout.FlexibleSpace();

		GUILayout.BeginHorizontal();
		GUILayout.Label(GUIStyles.groupImage ,GUIStyles.image2Style);
		GUILayout.Space(5);
	    // With howMany set to 2, the label reads "2 Wait for the other teams " and then " to
	    // escape the island." and " Others have yet to do so." on the next two lines.
	    GUILayout.Label( howMany + " " + GUITextLabels.Waiting4OtherTeamsText1 +
                    "\n" + GUITextLabels.Waiting4OtherTeamsText2, GUIStyles.labelMenuStyle4);
		GUILayout.EndHorizontal();

		GUILayout.FlexibleSpace();

        
        
    }

	public void Draw2()
	{	
		// The box width is taken from the screen height, so a 1080-high screen gives 432.
		// Screen.height / 7 is integer division, giving 154 before the result becomes a float.
		float boxwidth = Screen.height/2.5f; 
		float boxheight = Screen.height/7;
        float boxx = 0;
        float boxy = boxheight/10 + GUIDisplay.Instance.getGuiHeight();
		
		// Use dark color for background box
		Color backgroundColor = new Color(0.4f, 0.4f, 0.4f, 1);
		GUI.backgroundColor = backgroundColor;
		// Draw background with given width and height
		GUI.Box(new Rect(boxx, boxy, boxwidth, boxheight), string.Empty, GUIStyles.backgroundBoxStyle);
		
		GUI.Label(new Rect(boxx, boxy + boxheight/10, boxwidth, boxheight), howMany + " " + GUITextLabels.Waiting4OtherTeamsText1 +
		          "\n" + GUITextLabels.Waiting4OtherTeamsText2, GUIStyles.upperTextStyle);

		
	}
}
