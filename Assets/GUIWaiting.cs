/*
 * Shows a shared progress window in two phases. Wait enters the waiting phase, which shows a
 * loading image, the message and "Please Wait.". Done switches to a phase that shows the message
 * with "Press OK to continue." and an OK button. The OK button, or a direct call to CallOkClicked,
 * resets the state and passes the remembered game stage to OkClicked. While closing is true,
 * Update counts frame time and calls CallOkClicked once timeToClose seconds have passed.
 */
using UnityEngine;

public class GUIWaiting
{
    private bool waiting = true;
    private bool closing;
    private float counter;
    /// <summary>
    /// This is measured in seconds, because Update adds Time.deltaTime to counter.
    /// </summary>
    private float timeToClose = 2f;

    private int widthMenuWindow;
    private int heightMenuWindow;

    private Rect mainMenuWindow;

    public string missedGameStage = string.Empty;

    private string message = string.Empty;

    public event System.Action<string> OkClicked;

    // private constructor
    private GUIWaiting() { }
        
    private static GUIWaiting instance = new GUIWaiting();
    public static GUIWaiting Instance 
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
        // The window is 75% of the screen wide and 40% high, centered on the screen. On a 1920 by
        // 1080 screen that gives 1440 by 432 placed at (240, 324).
        widthMenuWindow = (int)(Screen.width * 0.75f);
        heightMenuWindow = (int)(Screen.height * 0.4f);

        mainMenuWindow = new Rect( (Screen.width - widthMenuWindow) * 0.5f, (Screen.height - heightMenuWindow) * 0.5f, widthMenuWindow, heightMenuWindow);
        GUILayout.Window(0, mainMenuWindow, DoMainMenu, string.Empty);
	}

    public void Update()
    {
        if(closing)
        {
            counter += Time.deltaTime;
            // CallOkClicked zeros counter and clears closing, so the timer fires only once for
            // each closing phase.
            if(counter >= timeToClose)
            {
                this.CallOkClicked();
            }
        }
    }


	void DoMainMenu(int windowId)
    {
        //window for main menu

		GUILayout.Label("Processing...", GUIStyles.label2MenuStyle);

        // This branch is the finished phase, drawn after Done has cleared waiting.
        if(!waiting)
        {
			GUILayout.FlexibleSpace();
			GUILayout.BeginHorizontal();
			GUILayout.Space(50);
			GUILayout.BeginVertical();
			GUILayout.FlexibleSpace();
			GUILayout.Label(GUIStyles.loadingImage, GUIStyles.image2Style);
			GUILayout.FlexibleSpace();
			GUILayout.EndVertical();
			GUILayout.Space(20);
			GUILayout.BeginVertical();
			GUILayout.FlexibleSpace();
			GUILayout.Label(message + "\n" + GUITextLabels.WaitingText2, GUIStyles.labelMenuStyle);
			GUILayout.FlexibleSpace();
			GUILayout.EndVertical();
			GUILayout.EndHorizontal();
			GUILayout.FlexibleSpace();
			if(GUILayout.Button(GUITextLabels.WaitingText3, GUIStyles.middleButtonMenuStyle))
			{
                this.CallOkClicked();
            }
        }
        else
        {
			GUILayout.FlexibleSpace();

			GUILayout.BeginHorizontal();
			GUILayout.Box(GUIStyles.loadingImage ,GUIStyles.imageStyle);
			GUILayout.BeginVertical();
			GUILayout.FlexibleSpace();
			GUILayout.Label(message, GUIStyles.labelMenuStyle);
			GUILayout.Label(GUITextLabels.WaitingText1, GUIStyles.labelMenuStyle);
			GUILayout.FlexibleSpace();
			GUILayout.EndVertical();
			GUILayout.EndHorizontal();

			GUILayout.FlexibleSpace();

         }
	}

    public bool IsWaiting()
    {
        // This is true while either flag is set, so a pending timed close still counts as waiting.
        return waiting || closing;
    }

    public void Wait(string waitingmessage)
    {
        message = waitingmessage;

        this.waiting = true;
        closing = false;
    }

	public void Wait(string waitingmessage, string currentgamestage)
	{
		message = waitingmessage;
		// Only this overload records a stage. The one-argument Wait leaves any previously stored
		// stage in place for the next OK.
		missedGameStage = currentgamestage;

		this.waiting = true;
		closing = false;
	}
    
    public void Done()
    {
        this.waiting = false;
        // Clearing the message means the finished view shows an empty first line above "Press OK
        // to continue.".
        message = string.Empty;
    }

    public void Done(string newmessage)
    {
        this.waiting = false;
        message = newmessage;
    }
    
    /// <summary>
    /// Reset the state before raising the event so a handler can call Wait again. The stage is
    /// cleared before the handler runs, so a stage set inside the handler is kept. The event must
    /// have a subscriber, because it is raised without a null check.
    /// </summary>
    public void CallOkClicked()
    {
        closing = false;
        this.waiting = false;
		this.counter = 0f;
        string stage = missedGameStage;
        missedGameStage = string.Empty;
        OkClicked(stage);
    }

}
