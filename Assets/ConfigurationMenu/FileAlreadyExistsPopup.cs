/*
 * Shows a confirmation window saying the given file already exists and asking whether to overwrite
 * it. No closes the window; Yes only raises OnYesPressed, so closing the window or writing the
 * file is up to the subscriber. The window takes focus as soon as a manager is assigned.
 */
using UnityEngine;
using GUIExtention;

namespace ConfigurationMenu
{
	public class FileAlreadyExistsPopup : CenteredWindow
	{
		private string m_filename;
		public FileAlreadyExistsPopup(string fileName) : base(0.5f , 0.3f)
		{
			m_filename = fileName;
		}

		#region Events
		public event GUIWindow.WindowEvent OnYesPressed;
		#endregion

		protected override void OnManagerSet(WindowManager manager)
		{
			base.OnManagerSet(manager);

			// With no manager there is nothing to focus, so only the base handling runs.
			if(manager == null)
			{
				return;
			}

			manager.FocusWindow(this);
		}

		protected override void CenteredDraw(int windowId)
		{
			Layer = 750;
			GUIStyle s = new GUIStyle(GUIStyles.simpleLabelStyle);
			s.alignment = TextAnchor.MiddleCenter;
			s.wordWrap = true;
			GUILayout.BeginVertical();

			// Display the file name
			GUILayout.Label("The file \"" + m_filename + "\" already exists." , s);
			GUILayout.Label("Do you wish to overwrite it?" , s);

			GUILayout.FlexibleSpace();

			// Display the possibility to go back
			GUILayout.BeginHorizontal();

			if(GUILayout.Button("No"))
			{
				CloseWindow();
			}

			GUILayout.FlexibleSpace();

			if(GUILayout.Button("Yes"))
			{
				if(OnYesPressed != null)
				{
					OnYesPressed(this);
				}
			}

			GUILayout.EndHorizontal();

			GUILayout.EndVertical();
		}
	}
}
