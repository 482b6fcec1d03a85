/*
 * Creates a window manager in Start holding a ConfiguratorMenu bound to the avatar displayer, then
 * forwards each Update and OnGUI call to it.
 */
using UnityEngine;
using Menus.Configuration;

public class GUIConfigurator : MonoBehaviour
{
	#region Attributes
	[SerializeField]
	private AvatarDisplayer m_avatarController;

	private GUIExtention.WindowManager m_windowManager;

	#endregion

	void Start()
	{
		m_windowManager = new GUIExtention.WindowManager(this);

		m_windowManager.AddWindow(new ConfiguratorMenu(m_avatarController));
	}
	
	void Update()
	{
		m_windowManager.Update();
	}

	private void OnGUI()
	{
		m_windowManager.Draw();
	}
}
