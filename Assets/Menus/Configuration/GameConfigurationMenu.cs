/*
 * Hosts the editing of one GameConfiguration. The constructors store the configuration, the file
 * name and the avatar displayer. OnManagerSet builds a toolbar whose pages all receive this same
 * configuration object, and CenteredDraw shows the active page with Cancel, Save and Back/Next
 * controls beneath it. Because every page and the SaveMenu get the same instance, the edits made
 * on any page are what gets saved. The toolbar only exists once a manager has been set, so drawing
 * relies on that having happened first.
 */
using System;
using UnityEngine;
using ION.Agents;
using GUIExtention;
using Configuration = INVITE.Configuration;
using INVITE.Configuration;


namespace Menus.Configuration
{
    /// <summary>
    /// Configurator - menu class allowing user to define new game setting parameters
    /// </summary>
    public class GameConfigurationMenu : CenteredWindow
    {
        #region attributes

        /// <summary>
        /// Empty when the configuration has no file yet, as for a new or template-based one. It is
        /// handed to SaveMenu as the starting name.
        /// </summary>
        private string m_fileName = string.Empty;

        /// <summary>
        /// GameConfiguration object defining properties set by the user
        /// </summary>
        private GameConfiguration m_game = null;

        private Toolbar m_toolbar = null;
        private Vector2 scrollPosition;

        static private GameConfiguration dllLoader = new GameConfiguration();

        private AvatarDisplayer m_avatarController;

        #endregion


        #region Constructor

        public GameConfigurationMenu(String filename, GameConfiguration game, AvatarDisplayer avatarController) : base(0.96f,0.96f)
        {
            init(filename, game, avatarController);
        }

        public GameConfigurationMenu(AvatarDisplayer avatarController)
            : base(0.96f, 0.96f)
        {
            init(string.Empty, new GameConfiguration(), avatarController);
        }

        /// <summary>
        /// Shared by both constructors. The constructor without a file name passes string.Empty and
        /// a fresh GameConfiguration.
        /// </summary>
        void init(string filename, GameConfiguration game, AvatarDisplayer avatarController)
        {
            m_fileName = filename;
            m_game = game;
            m_avatarController = avatarController;

            scrollPosition = Vector3.zero;
        }

        #endregion

        #region Properties

        public String Filename
        {
            get { return m_fileName; }
        }

        public GameConfiguration Game
        {
            get { return m_game; }
        }

        public AvatarDisplayer AvatarController
        {
            get { return m_avatarController; }
        }


        #endregion


        protected override void OnManagerSet(GUIExtention.WindowManager manager)
        {
            base.OnManagerSet(manager);

            // Setting a null manager keeps whatever toolbar already exists. Only a real manager
            // builds a toolbar, and that toolbar replaces any earlier one together with its pages.
            if (manager == null)
                return;

            GUIStyle configurationToolbarStyle = new GUIStyle(GUIStyles.toolbarStyle);
            // The font size scales with the GUI scale; for example, a scale of 1.5 gives a size of
            // 33.
            configurationToolbarStyle.fontSize = (int)(GUIStyles.getScale() * 22);

            m_toolbar = new Toolbar(configurationToolbarStyle , GUIStyles.scrollViewStyle);
            // Each page receives this window and the same m_game, so the edits made on any page
            // change the one configuration.
            m_toolbar.AddPage(GUITextLabels.BarName1, new ToolbarTeamConfigurationPage(this, m_game));
            m_toolbar.AddPage(GUITextLabels.BarName2, new ToolbarIntroTextConfigurationPage(this, m_game));
            m_toolbar.AddPage(GUITextLabels.BarName5, new ToolbarRulesConfigurationPage(this, m_game)); 
            m_toolbar.AddPage(GUITextLabels.BarName7, new ToolbarVisualFeedbackPage(this, m_game));
        }

        #region Draw Methods

        protected override void CenteredDraw(int windowId)
        {
            GUILayout.Label("Configure Game", GUIStyles.labelMenuStyle);
            GUILayout.Space((int)(10 * GUIStyles.getTitleScale()));

            m_toolbar.Draw();

            GUILayout.BeginHorizontal();
            if (GUILayout.Button("Cancel", GUILayout.ExpandWidth(false)))
            {
                // Closes this editor, then pops the window set that was pushed by the menu that
                // led here.
                CloseWindow();
                Manager.PopWindows();
            }

            GUILayout.FlexibleSpace();

            if (GUILayout.Button("Save Configuration", GUIStyles.middleButtonMenuStyle, GUILayout.ExpandWidth(false)))
            {
                // The editor's window set is pushed so that SaveMenu appears on its own. SaveMenu
                // gets the current file name and the live configuration.
                Manager.PushWindows();
                Manager.AddWindow(new SaveMenu(m_fileName, m_game));
            }

            GUILayout.FlexibleSpace();

            GUILayout.BeginHorizontal();
            // The previous GUI.enabled value is kept so that an outer disabled state still
            // applies, and it is restored after the two buttons.
            bool isEnabled = GUI.enabled;
            // Back is disabled on the first page, because with index 0 the condition is false.
            GUI.enabled = isEnabled && m_toolbar.SelectedOptionIndex > 0;
            if (GUILayout.Button(GUITextLabels.BackString, GUILayout.ExpandWidth(false)))
            {
                m_toolbar.SelectedOptionIndex = m_toolbar.SelectedOptionIndex - 1;
            }
            // Next is disabled on the last page; for example, with 4 pages and index 3, the test 3
            // < 3 is false.
            GUI.enabled = isEnabled && m_toolbar.SelectedOptionIndex < (m_toolbar.NumberOfOptions - 1);
            if (GUILayout.Button(GUITextLabels.NextString, GUILayout.ExpandWidth(false)))
            {
                m_toolbar.SelectedOptionIndex = m_toolbar.SelectedOptionIndex + 1;
            }
            GUI.enabled = isEnabled;
            GUILayout.EndHorizontal();

            GUILayout.EndHorizontal();
        }

        #endregion
    }
}
