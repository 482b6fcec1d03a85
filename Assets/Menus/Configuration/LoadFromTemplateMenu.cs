/*
 * Lets the user pick a predefined game configuration in two steps: a main screen chooses a
 * template family (2x2, Nx2 or team games), and a second screen lists that family's templates. The
 * current step is held in m_state, which CenteredDraw reads on every GUI pass to choose the
 * screen, so a change made by a button shows on the next pass. Choosing a template builds that
 * configuration from TemplateConfig only at that moment. It then closes this menu and opens a
 * GameConfigurationMenu on the result with an empty file name.
 */
using System.Linq;
using UnityEngine;
using GUIExtention;

namespace Menus.Configuration
{
    /// <summary>
    /// Menu class used to load game configuration template from a name of predefined xml files
    /// </summary>
    public class LoadFromTemplateMenu : CenteredWindow
    {
        #region Attributes

        /// <summary>
        /// Starts at Main, and only the buttons drawn below change it.
        /// </summary>
        private MenuState m_state;
        private AvatarDisplayer m_avatarControler;

        #endregion

        #region Constructor

        /// <summary>
        /// The displayer is not used here; it is only passed on to each GameConfigurationMenu this
        /// menu opens.
        /// </summary>
        public LoadFromTemplateMenu(AvatarDisplayer controler)
            : base(0.96f, 0.96f)
        {
            m_state = MenuState.Main;
            m_avatarControler = controler;
        }

        #endregion

        #region Enums

        //GUI menu state
        private enum MenuState
        {
            Main,
            Load2x2,
            LoadNx2,
            LoadTeam
        }

        #endregion

        #region Draw Methods

        protected override void CenteredDraw(int windowId)
        {
            // Only one screen is drawn per pass, so a state set by a button takes effect on the
            // following pass.
            switch (m_state)
            {
                case MenuState.Main:
                    drawMain();
                    break;
                case MenuState.Load2x2:
                    DoSelect2x2GameFromTemplate();
                    break;
                case MenuState.LoadNx2:
                    DoSelectNx2GameFromTemplate();
                    break;
                case MenuState.LoadTeam:
                    DoSelectTeamGameFromTemplate();
                    break;
            }
        }

        private void drawMain()
        {
            GUILayout.Label("Select Template", GUIStyles.labelMenuStyle);
            GUILayout.Space((int)(10 * GUIStyles.getTitleScale()));

            if (GUILayout.Button(new GUIContent("2 Players x 2 Strategies Games", GUIStyles.select2x2GameTemplate), GUIStyles.buttonMenuStyle))
            {
                m_state = MenuState.Load2x2;
            }
            if (GUILayout.Button(new GUIContent("N Players x 2 Strategies Games", GUIStyles.selectNx2GameTemplate), GUIStyles.buttonMenuStyle))
            {
                m_state = MenuState.LoadNx2;
            }
            if (GUILayout.Button(new GUIContent("Team Games", GUIStyles.selectTeamGameTemplate), GUIStyles.buttonMenuStyle))
            {
                m_state = MenuState.LoadTeam;
            }

            GUILayout.BeginHorizontal();
            // Back on this screen leaves the template menu entirely. The Back buttons on the
            // family screens, by contrast, only return to Main.
            if (GUILayout.Button(GUITextLabels.BackString, GUIStyles.middleButtonMenuStyle, GUILayout.ExpandWidth(false)))
            {
                // Closes this menu and pops the window set that the root menu pushed before
                // opening it.
                CloseWindow();
                Manager.PopWindows();
            }
            GUILayout.EndHorizontal();

            
        }

        private void DoSelect2x2GameFromTemplate()
        {
            GUILayout.Label("Select 2x2 Template", GUIStyles.labelMenuStyle);
            GUILayout.Space((int)(10 * GUIStyles.getTitleScale()));
            
            if (GUILayout.Button(new GUIContent("2x2 Prisoner's Dilemma", GUIStyles.prisonerGameTemplate), GUIStyles.buttonMenuStyle))
            {
                CloseWindow();
                // The template is loaded only on click, so each choice yields a new configuration.
                // The empty file name means Save starts without a name.
                Manager.AddWindow(new GameConfigurationMenu(string.Empty, TemplateConfig.load2x2PrisonersDilemma(), m_avatarControler));
            }

            if (GUILayout.Button(new GUIContent("2x2 Snow Drift", GUIStyles.chickenGameTemplate), GUIStyles.buttonMenuStyle))
            {
                CloseWindow();
                Manager.AddWindow(new GameConfigurationMenu(string.Empty, TemplateConfig.load2x2Chicken(), m_avatarControler));
            }

            if (GUILayout.Button(new GUIContent("2x2 Stag Hunt", GUIStyles.stagHuntGameTemplate), GUIStyles.buttonMenuStyle))
            {
                CloseWindow();
                Manager.AddWindow(new GameConfigurationMenu(string.Empty, TemplateConfig.load2x2StagHunt(), m_avatarControler));
            }

            GUILayout.BeginHorizontal();
            if (GUILayout.Button(GUITextLabels.BackString, GUIStyles.middleButtonMenuStyle, GUILayout.ExpandWidth(false)))
            {
                // Returns to the family choice without closing the window.
                m_state = MenuState.Main;
            }
            GUILayout.EndHorizontal();
        }

        private void DoSelectNx2GameFromTemplate()
        {
            GUILayout.Label("Select Nx2 Template", GUIStyles.labelMenuStyle);
            GUILayout.Space((int)(10 * GUIStyles.getTitleScale()));
            
             // Follows the same pattern as the 2x2 screen: build the template on click, close this
             // menu, then open the editor on it.
             if (GUILayout.Button(new GUIContent("Nx2 Prisoner's Dilemma", GUIStyles.prisonerGameTemplate), GUIStyles.buttonMenuStyle))
             {
                CloseWindow();
                Manager.AddWindow(new GameConfigurationMenu(string.Empty, TemplateConfig.loadNx2PrisonersDilemma(), m_avatarControler));
             }

            if (GUILayout.Button(new GUIContent("Nx2 Snow Drift", GUIStyles.chickenGameTemplate), GUIStyles.buttonMenuStyle))
            {
                CloseWindow();
                Manager.AddWindow(new GameConfigurationMenu(string.Empty, TemplateConfig.loadNx2Chicken(), m_avatarControler));
            }

            if (GUILayout.Button(new GUIContent("Nx2 Stag Hunt", GUIStyles.stagHuntGameTemplate), GUIStyles.buttonMenuStyle))
            {
                CloseWindow();
                Manager.AddWindow(new GameConfigurationMenu(string.Empty, TemplateConfig.loadNx2StagHunt(), m_avatarControler));
            }

            GUILayout.BeginHorizontal();
            if (GUILayout.Button(GUITextLabels.BackString, GUIStyles.middleButtonMenuStyle, GUILayout.ExpandWidth(false)))
            {
                m_state = MenuState.Main;
            }
            GUILayout.EndHorizontal();
        }

        private void DoSelectTeamGameFromTemplate()
        {
            GUILayout.Label("Select Team Game Template", GUIStyles.labelMenuStyle);
            GUILayout.Space((int)(10 * GUIStyles.getTitleScale()));

            // Team templates use text-only buttons. The four variants pair neutral or competitive
            // with linear or step-level.
            if (GUILayout.Button("Neutral linear", GUIStyles.buttonMenuStyle))
            {
                CloseWindow();
                Manager.AddWindow(new GameConfigurationMenu(string.Empty, TemplateConfig.loadTeamGameNeutralLinear(), m_avatarControler));
            }
            if (GUILayout.Button("Neutral step-level", GUIStyles.buttonMenuStyle))
            {
                CloseWindow();
                Manager.AddWindow(new GameConfigurationMenu(string.Empty, TemplateConfig.loadTeamGameNeutralStepLevel(), m_avatarControler));
            }
            if (GUILayout.Button("Competitive linear", GUIStyles.buttonMenuStyle))
            {
                CloseWindow();
                Manager.AddWindow(new GameConfigurationMenu(string.Empty, TemplateConfig.loadTeamGameCompetitiveLinear(), m_avatarControler));
            }
            if (GUILayout.Button("Competitive step-level", GUIStyles.buttonMenuStyle))
            {
                CloseWindow();
                Manager.AddWindow(new GameConfigurationMenu(string.Empty, TemplateConfig.loadTeamGameCompetitiveStepLevel(), m_avatarControler));
            }

            GUILayout.BeginHorizontal();
            if (GUILayout.Button(GUITextLabels.BackString, GUIStyles.middleButtonMenuStyle, GUILayout.ExpandWidth(false)))
            {
                // Like the other family screens, this returns to Main and keeps the window open.
                m_state = MenuState.Main;
            }
            GUILayout.EndHorizontal();
        }

        #endregion
    }
}
