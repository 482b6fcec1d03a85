/*
 * Draws a toolbar page for the game's intro text settings, writing the intro time and log tag
 * straight into the GameConfiguration on every draw. A toggle seeded from the configuration's
 * global-message flag picks which section follows. One choice shows a single button that opens
 * GlobalPrimingMenu for all teams; the other shows one row per team, each opening TeamPrimingMenu
 * for that team. The texts themselves are edited in those windows, which are added through the
 * page's window manager.
 */
using GUIExtention;
using INVITE.Configuration;
using UnityEngine;

namespace Menus.Configuration
{
    public class ToolbarIntroTextConfigurationPage : ToolbarPage
    {
        private static readonly GUIContent GLOBAL_INTRO_TEXT_LABEL= new GUIContent("Is Intro Text the Same for All Teams:", "Sets the same intro text for all teams.");
        private static readonly GUIContent TEXT_DURATION_LABEL = new GUIContent("Intro Time (Seconds):  ", "How many seconds until the match can actually start (after the game has been loaded).");
        private static readonly GUIContent GLOBAL_TEXT_BUTTON_LABEL = new GUIContent("Set Text", "Set Intro Text for all Teams.");
        private static readonly GUIContent PRIMING_TAG_LABEL = new GUIContent("Log Tag:", "Tag to identify the type of priming in test. Log and IA purposes only.");

        private GameConfiguration m_game;
        /// <summary>
        /// Seeded once from m_game.IsGlobalPrimingMessage; after that, only the toggle in Draw
        /// changes it, and it decides which section is drawn.
        /// </summary>
        private bool isGlobalPrimming;

        public ToolbarIntroTextConfigurationPage(GUIWindow parentWindow, GameConfiguration game)
            : base(parentWindow)
        {
            m_game = game;
            isGlobalPrimming = m_game.IsGlobalPrimingMessage;
        }

        public override void Draw()
        {
            // Width of each team name label: half the menu window width less 5.5% of that width.
            // For example, 1000 gives 500 - 55 = 445, truncated to int.
            int width = (int)(GUIStyles.widthMenuWindow / 2 - GUIStyles.widthMenuWindow * 0.055);

            GUILayout.BeginVertical();

            GUILayout.Space(10.0f);

            GUILayout.BeginHorizontal();
            GUILayout.FlexibleSpace();
            GUILayout.BeginVertical();

            GUILayout.BeginHorizontal();
            GUILayout.BeginHorizontal();
            GUILayout.Label(GLOBAL_INTRO_TEXT_LABEL, GUIStyles.simpleLabelStyle);
            GUILayout.Space(5.0f);
            isGlobalPrimming = GUILayout.Toggle(isGlobalPrimming, string.Empty, GUIStyles.ToggleStyle);
            GUIExtentions.HelpButton("confg_intro_set_global", Manager);
            GUILayout.EndHorizontal();

            GUILayout.FlexibleSpace();

            // The number control returns the value, possibly edited, and it is written back to the
            // configuration on each pass rather than in a separate save step.
            m_game.PrimingMessageTime = MenuAuxiliaryFunctions.DrawNumberSeleterControl(TEXT_DURATION_LABEL, m_game.PrimingMessageTime);
            GUIExtentions.HelpButton("confg_intro_time", Manager);
            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal();

            GUILayout.BeginHorizontal();
            GUILayout.Label(PRIMING_TAG_LABEL, GUIStyles.simpleLabelStyle);
            GUILayout.Space(5.0f);
            
            {
                // A null tag is replaced by a default so the text field always has a string to
                // edit; the replacement stays in the configuration.
                if (m_game.PrimingTag == null)
                    m_game.PrimingTag = "Tag";

                m_game.PrimingTag = GUILayout.TextField(m_game.PrimingTag, GUIStyles.TextFieldStyle, GUILayout.ExpandWidth(true));
            }
            GUIExtentions.HelpButton("confg_intro_tag", Manager);
            GUILayout.EndHorizontal();

            GUILayout.FlexibleSpace();
            GUILayout.EndHorizontal();
       
            GUILayout.EndVertical();
            GUILayout.FlexibleSpace();
            GUILayout.EndHorizontal();

            GUILayout.Space(10.0f);

            if (isGlobalPrimming)
            {
                // Set Global Text
                GUILayout.Label("Global Intro Text", GUIStyles.middleLabel22MenuStyle, GUILayout.ExpandWidth(true));
                GUIExtentions.HelpButton("confg_intro_global", Manager, GUIStyles.middleLabel22MenuStyle);

                GUILayout.Space(10.0f);

                if (GUILayout.Button(GLOBAL_TEXT_BUTTON_LABEL, new GUIStyle(GUIStyles.middleButtonMenuStyle), GUILayout.ExpandWidth(true)))
                {
                    // Opens a separate window to edit the single intro text shared by all teams.
                    Manager.AddWindow(new GlobalPrimingMenu(m_game));
                }
            }
            else
            {
                // Set Team Text
                GUILayout.Label("Team Intro Text", GUIStyles.middleLabel22MenuStyle, GUILayout.ExpandWidth(true));
                GUIExtentions.HelpButton("confg_intro_team", Manager, GUIStyles.middleLabel22MenuStyle);

                GUILayout.Space(10.0f);

                if (m_game.NrTeams > 0)
                {
                    // One row per team in GetTeam index order, each with a button that opens an
                    // editor bound to that team's configuration.
                    for (int i = 0; i < m_game.NrTeams; i++)
                    {
                        TeamConfiguration tc = m_game.GetTeam(i);

                        GUILayout.BeginHorizontal();
                        GUILayout.FlexibleSpace();
                        GUILayout.Label(tc.Name, GUIStyles.rowLabelStyle, GUILayout.Width(width));
                        GUILayout.Space(5.0f);
                        if (GUILayout.Button(new GUIContent("Set Intro Text", "Set Specific Team Intro."), "ShortButton"))
                        {
                            Manager.AddWindow(new TeamPrimingMenu(tc));
                        }
                        GUILayout.FlexibleSpace();
                        GUILayout.EndHorizontal();
                    }
                }
            }
            GUILayout.EndVertical();
        }
    }
}
