/*
 * Lets the user pick a saved configuration file from a combo box and open it in the configuration
 * editor. The combo box needs the window manager, so it is built in OnManagerSet. CenteredDraw
 * uses it without a null check, so the window must be given a manager before it is drawn. Each
 * draw re-reads the file list. Load parses the selected file and replaces this window with a
 * GameConfigurationMenu, and Cancel closes this window and pops the manager's windows.
 */
namespace Menus.Configuration
{
    using GUIExtention;
    using UnityEngine;
    using INVITE.Configuration;

    public class LoadGameConfiguration : CenteredWindow
    {
        /// <summary>
        /// Not used here except to pass on unchanged to the GameConfigurationMenu opened by Load.
        /// </summary>
        private AvatarDisplayer m_avatarController;
        private StringComboBox m_comboBoxGameFiles;

        public LoadGameConfiguration(AvatarDisplayer avatarController)
            : base(0.75f, 0.50f)
        {
            m_avatarController = avatarController;
        }

        protected override void OnManagerSet(WindowManager manager)
        {
            base.OnManagerSet(manager);
            if (manager == null)
            {
                return;
            }

            string[] filenames = DirectoryManagement.GetConfigurationFilesPath();
            // With no files the initial selection is null, which Load checks before opening
            // anything. Each option is a full path but is labelled with its bare file name only.
            m_comboBoxGameFiles = new StringComboBox(Manager, filenames.Length == 0 ? null : filenames[0], filenames, false, (path) =>
            {
                return new GUIContent(System.IO.Path.GetFileName(path));
            });
        }

        protected override void CenteredDraw(int windowId)
        {
            GUILayout.Label("Load Configuration", GUIStyles.labelMenuStyle);
            GUILayout.Space(10 * GUIStyles.getTitleScale());
            GUIStyle comboBoxStyle = new GUIStyle();
            comboBoxStyle.padding.left = 30;
            comboBoxStyle.normal.textColor = new Color(0.28f, 0.157f, 0.047f);
            comboBoxStyle.hover.textColor = new Color(0.5f, 0.5f, 0.5f);
            comboBoxStyle.fontSize = 24;

            // Just did because the files might have changed, so we refresh the options.
            m_comboBoxGameFiles.SetOptions(DirectoryManagement.GetConfigurationFilesPath());
            GUILayout.BeginVertical("Box");
            GUILayout.BeginHorizontal();
            GUILayout.Label("Filename: ", GUIStyles.simpleLabelStyle, GUILayout.ExpandWidth(false));
            GUILayout.Space(5);
            m_comboBoxGameFiles.Draw(GUIStyles.ComboBoxButtonStyle, GUIStyles.ComboBoxListElementStyle, GUILayout.ExpandWidth(true));
            GUILayout.EndHorizontal();
            GUILayout.EndVertical();

            GUILayout.FlexibleSpace();

            GUILayout.BeginHorizontal();
            // Back button
            if (GUILayout.Button("Cancel", GUIStyles.middleButtonMenuStyle, GUILayout.ExpandWidth(false)))
            {
                this.CloseWindow();
                Manager.PopWindows();
            }

            GUILayout.FlexibleSpace();

            // Continue button
            if (GUILayout.Button("Load", GUIStyles.middleButtonMenuStyle, GUILayout.ExpandWidth(false)))
            {
                // SelectedOption holds the full path used for parsing, while SelectedLabel holds
                // the bare file name passed as the first argument.
                if (m_comboBoxGameFiles.SelectedOption == null)
                {
                    Manager.AddWindow(new MessageWindow("There is no configuration file to load."));
                }
                else
                {
                    this.CloseWindow();
                    Manager.AddWindow(new GameConfigurationMenu(m_comboBoxGameFiles.SelectedLabel.text, GameConfiguration.FromXMLFile(m_comboBoxGameFiles.SelectedOption), m_avatarController));
                }
            }

            GUILayout.EndHorizontal();
        }
    }
}
