using UnityEngine;

/// <summary>
/// This class is used by the GameLogic to allow us to change screens at will,
/// from wherever we are in the game.
/// </summary>
public static class GUIScreens {
	public enum GUIScreenType {
        GUINull,
		GUIServer,
		GUILoginClient,
		GUILoginServer,
		GUIPrimingMessage,
		GUIMiniGame,
		GUIMiniGameConfirm,
		GUITiredMessage,
		GUIStopMessage,
		GUIEndDayMessage,
		GUIDisplay,
        GUIObserver,
	}

	/// <summary>
	/// This starts as the observer screen, not GUINull. Code that switches screens compares against
	/// this field.
	/// </summary>
	public static GUIScreenType CurrentScreen = GUIScreenType.GUIObserver;
}
