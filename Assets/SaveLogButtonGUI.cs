/*
 * Draws a 110 by 25 "Save Log File" button at the screen's top-left corner; MyDraw returns true
 * only on the call that registers a click.
 */
using UnityEngine;

public class SaveLogButtonGUI
{   
    public static SaveLogButtonGUI Instance;

    private Rect rect;
	public SaveLogButtonGUI(){}
	static SaveLogButtonGUI() {  Instance = new SaveLogButtonGUI();  }


    public bool MyDraw()
    {
            rect = new Rect(0, 0, 110, 25);
            if (GUI.Button(rect, "Save Log File"))
			{
                return true;
			}

        return false;
    }
}
