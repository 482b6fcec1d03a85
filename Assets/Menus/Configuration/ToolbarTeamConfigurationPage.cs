/*
 * Draws the team tab of the game configuration menu with Unity's immediate-mode GUILayout, so Draw
 * runs on every GUI pass and reads and writes the shared GameConfiguration directly each time. The
 * top row edits the team and player counts and opens avatar windows. Below it, each team gets a
 * row with a delete button, a name field, an avatar button and a foldout listing its players. Each
 * player's controller choice goes through SelectPlayerControlerType, which keeps one lazily built
 * AgentEntryComboBox per player in a cache that is dropped whenever the player count changes. Team
 * deletion waits until the team loop ends, so the team list and the foldout flags change together.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using INVITE.Configuration;

namespace Menus.Configuration
{
    /// <summary>
    /// Page for configuring teams and players
    /// </summary>
    public class ToolbarTeamConfigurationPage : GUIExtention.ToolbarPage
    {
        /// <summary>
        /// The maximum number of teams
        /// </summary>
        private const int MAX_TEAMS = 10;

        // The parent page
        private GameConfigurationMenu m_mainMenu;

        // The game configuration
        private GameConfiguration m_game;

        // Cache which agents can be selected as controller
        private Dictionary<PlayerConfiguration, AgentEntryComboBox> m_playersTypes;

        // Foldout flags for teams
        private bool[] m_teamFoldouts;

        // Constructor
        public ToolbarTeamConfigurationPage(GameConfigurationMenu mainMenu, GameConfiguration game) : base(mainMenu)
        {
            m_mainMenu = mainMenu;
            m_game = game;
            // Starts empty; an entry is added the first time each player's controller row is
            // drawn.
            m_playersTypes = new Dictionary<PlayerConfiguration, AgentEntryComboBox>();
            // Sized from the team count at construction; Draw resizes it whenever NrTeams later
            // differs, so it does not have to be kept in step here.
            m_teamFoldouts = new bool[m_game.NrTeams];
        }

        private static readonly GUIContent NR_TEAMS_LABEL = new GUIContent("Nº Teams: ", "How many teams the match will have.");
        private static readonly GUIContent NR_PLAYERS_LABEL = new GUIContent("Players per Team: ", "How many players each team will have.");

        public override void Draw()
        {
            // widths
            int widthlabels = (int)(GUIStyles.widthMenuWindow / 2 - GUIStyles.widthMenuWindow *0.055);
            int editWidth = widthlabels / 2;
            

            GUILayout.BeginHorizontal();
            GUILayout.BeginVertical();

            GUILayout.BeginHorizontal();

            // Number of Teams and Players

            m_game.NrTeams = MenuAuxiliaryFunctions.DrawNumberSeleterControl(NR_TEAMS_LABEL, m_game.NrTeams, 2, MAX_TEAMS);
            GUIExtentions.HelpButton("nr_teams", Manager);
            GUILayout.FlexibleSpace();

            // Players per team gets the range 1 to 5 here. The result is held in a local and
            // compared before being stored, so that a change can be detected.
            int newPlayers = MenuAuxiliaryFunctions.DrawNumberSeleterControl(NR_PLAYERS_LABEL, m_game.NrPlayers, 1, 5);
            GUIExtentions.HelpButton("nr_players", Manager);
            // Clearing the cache makes SelectPlayerControlerType build a fresh combo box for each
            // player on its next call, seeded from that player's stored controller fields.
            if (newPlayers != m_game.NrPlayers)
            {
                m_game.NrPlayers = newPlayers;
                // Reset player type controllers (will be reloaded next round)
                m_playersTypes.Clear();
            }
            GUILayout.FlexibleSpace();

            // Apply avatar configurations to all teams
            if (GUILayout.Button(new GUIContent("Set Avatar for All Teams"), "ShortButton"))
            {
                // Teams Avatar Configuration
                Manager.PushWindows();
                // Passing null for both team and player marks this as the all-teams request; the
                // per-team and per-player buttons further down pass their own team and player
                // instead.
                Manager.AddWindow(new AvatarConfigurationMenu(m_game, null, null, m_mainMenu.AvatarController));
            }
            GUIExtentions.HelpButton("set_avatar_for_all", Manager);

            // These three End calls close the Horizontal, Vertical and Horizontal opened above, in
            // reverse order, as GUILayout needs every Begin matched within the same pass.
            GUILayout.EndHorizontal();
            GUILayout.EndVertical();
            GUILayout.EndHorizontal();

            GUILayout.Space(10);

            GUILayout.Label("Teams", GUIStyles.middleLabel22MenuStyle, GUILayout.ExpandWidth(true));
            GUIExtentions.HelpButton("teams_tab_help", Manager, GUIStyles.middleLabel22MenuStyle);
            GUILayout.Space(10);

            // Teams
            if (m_game.NrTeams > 0)
            {
                // Make sure we have the correct number of foldouts
                if (m_teamFoldouts.Length != m_game.NrTeams)
                {
                    // Array.Resize keeps the existing flags up to the new length. Growing from 3
                    // to 5 teams leaves teams 0 to 2 as they were and adds two collapsed (false)
                    // entries, while shrinking drops the trailing flags.
                    Array.Resize(ref m_teamFoldouts, m_game.NrTeams);
                }

                // Removal flag
                int team_to_remove = -1;

                // The delete index is only recorded inside this loop and applied after it. This
                // keeps the team list the same length while it is iterated, and every Begin/End
                // group of this pass still pairs up.
                for (int i_team = 0; i_team < m_game.NrTeams; i_team++)
                {
                    TeamConfiguration team = m_game.GetTeam(i_team);

                    GUILayout.BeginVertical();
                    // The empty-text GUIContent only attaches a tooltip to the whole row, which is
                    // drawn with no style.
                    GUILayout.BeginHorizontal(new GUIContent(string.Empty, "Edit Team Name"), GUIStyle.none);

                    // Removal of team
                    if (GUILayout.Button(new GUIContent("X", "Delete Team"), "ShortButton"))
                    {
                        team_to_remove = i_team;
                    }

                    // Team name
                    GUILayout.Label("Team Name:", GUIStyles.simpleLabelStyle, GUILayout.ExpandWidth(false));
                    GUILayout.Space(5);
                    // TextField returns the edited string on every pass, so assigning it straight
                    // back keeps team.Name current without a separate save step.
                    team.Name = GUILayout.TextField(team.Name, GUIStyles.rowLabelStyle, GUILayout.ExpandWidth(true));

                    // Team Avatar
                    if (GUILayout.Button(new GUIContent("Set Team Avatar", "Set the Team's Avatar"), "ShortButton"))
                    {
                        // Team Avatar Configuration
                        Manager.PushWindows();
                        Manager.AddWindow(new AvatarConfigurationMenu(m_game, team, null, m_mainMenu.AvatarController));
                    }
                    GUILayout.EndHorizontal();

                    // Player foldout
                    m_teamFoldouts[i_team] = GUIExtentions.Foldout(m_teamFoldouts[i_team], "Edit players");

                    // Players are laid out only while the foldout is open, so their combo boxes
                    // are first created when a team is expanded.
                    if (m_teamFoldouts[i_team])
                    {
                        // The boxed group with 30 pixels of leading space indents the player rows
                        // under their team.
                        GUILayout.BeginHorizontal("box");
                        GUILayout.Space(30);
                        GUILayout.BeginVertical();

                        foreach (PlayerConfiguration player in team.Players)
                        {
                            GUILayout.BeginHorizontal();

                            // Player name
                            GUILayout.Label("Player Name:", GUIStyles.simpleLabelStyle, GUILayout.ExpandWidth(false));
                            player.Name = GUILayout.TextField(player.Name, GUIStyles.rowLabelStyle, GUILayout.ExpandWidth(true));

                            // Player Type
                            GUILayout.Space(5);
                            GUILayout.Label("Type:", GUIStyles.simpleLabelStyle, GUILayout.ExpandWidth(false));
                            // Draws this player's controller combo box and stores the chosen
                            // controller back into player.
                            SelectPlayerControlerType(player);

                            GUILayout.Space(5);

                            // Player Avatar
                            // Avatar is still seen as standalone, for possible improvements
                            if (GUILayout.Button(new GUIContent("Set Avatar", "Avatar Configuration for this player"), "ShortButton"))
                            {
                                // Player Avatar Configuration
                                Manager.PushWindows();
                                Manager.AddWindow(new AvatarConfigurationMenu(m_game, team, player, m_mainMenu.AvatarController));
                            }

                            GUILayout.EndHorizontal();
                        }

                        GUILayout.EndVertical();
                        GUILayout.EndHorizontal();
                    }

                    GUILayout.EndVertical();
                }

                // -1 means no delete button was pressed during this pass.
                if (team_to_remove != -1)
                {
                    // The removed team's foldout flag goes with it, so later teams keep theirs.
                    List<bool> foldouts = new List<bool>(m_teamFoldouts);
                    foldouts.RemoveAt(team_to_remove);
                    m_teamFoldouts = foldouts.ToArray();
                    // The team is removed after the foldout array has been rebuilt. If RemoveTeam
                    // lowers NrTeams by one, the two lengths already match on the next pass and no
                    // resize happens.
                    m_game.RemoveTeam(team_to_remove);
                }
            }
        }

        /// <summary>
        /// Draws the controller type selection for a player and stores the choice
        /// </summary>
        private void SelectPlayerControlerType(PlayerConfiguration player)
        {
            AgentEntryComboBox comboBox;
            // The PlayerConfiguration itself is the cache key, so each player keeps one combo box,
            // and its selection, across passes.
            if (!m_playersTypes.TryGetValue(player, out comboBox))
            {
                // Create a combo box starting with the player's current controller
                comboBox = new AgentEntryComboBox(Manager);
                // Seeding the selection from the player's stored controller type, DLL path and
                // type name lets a loaded configuration show its controller rather than the
                // default first entry.
                comboBox.SelectedOption = new AgentEntry(null, player.controlerType, player.DLLPath, player.ControlerTypeName);
                m_playersTypes[player] = comboBox;
            }

            // Draw returns the current selection on every pass, whether or not it changed.
            AgentEntry selected = comboBox.Draw(GUIStyles.ComboBoxButtonStyle, GUIStyles.ComboBoxListElementStyle, GUILayout.ExpandWidth(false));

            // Write back
            player.controlerType = selected.controlerType;
            // All three fields are copied on every pass, so the player always mirrors the combo
            // box, and a new pick takes effect in the same frame it is made.
            player.DLLPath = selected.DLLPath;
            player.ControlerTypeName = selected.ControlerTypeName;
        }

        /// <summary>
        /// The agent entry combo box
        /// </summary>
        private class AgentEntryComboBox : GUIExtention.ComboBox<AgentEntry>
        {
            /// <summary>
            /// The base constructor receives the default entry, the shared entry list and the label
            /// function. defaultEntry can be called here because AGENT_ENTRIES is a static field
            /// filled during type initialisation, before any instance exists.
            /// </summary>
            public AgentEntryComboBox(GUIExtention.WindowManager windowManager) : base(windowManager, defaultEntry(), AGENT_ENTRIES, labelGenerator)
            {

            }

            /// <summary>
            /// Filled once from DirectoryManagement.GetAgentsDLL and shared by every player's combo
            /// box; the list is not read again afterwards.
            /// </summary>
            private static readonly AgentEntry[] AGENT_ENTRIES = DirectoryManagement.GetAgentsDLL();

            protected override AgentEntry getDefaultValue()
            {
                return defaultEntry();
            }

            protected override bool IsEqual(AgentEntry v1, AgentEntry v2)
            {
                return v1.Equals(v2);
            }

            private static AgentEntry defaultEntry()
            {
                // Needs at least one agent entry; the first one found becomes the default.
                return AGENT_ENTRIES[0];
            }

            private static GUIContent labelGenerator(AgentEntry entry)
            {
                // The help key is the DLL name with its spaces removed plus "_help", so a name "My
                // Agent" looks up "MyAgent_help". The text found becomes the option's tooltip.
                return new GUIContent(entry.DLLName, HelpTextLoader.Instance[entry.DLLName.Replace(" ", string.Empty) + "_help"]);
            }
        }
    }
}
