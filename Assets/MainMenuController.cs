/*
 * Creates a window manager holding the main menu on start, then forwards Unity's per-frame Update
 * and OnGUI calls to it.
 */
using UnityEngine;
using GUIExtention;

public class MainMenuController : MonoBehaviour
{
	private WindowManager m_windowManager;

	void Start()
    {      
        m_windowManager = new WindowManager(this);
        m_windowManager.AddWindow(new MainMenu());  
	}
	
	void Update()
	{
		m_windowManager.Update();
	}
	
	void OnGUI()
	{
		m_windowManager.Draw();
	}
}
