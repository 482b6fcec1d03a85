/*
 * Draws the visual-feedback page of the configuration toolbar as four titled groups of toggles:
 * general game information, personal, own team and other teams. Each toggle is followed by a help
 * button keyed by a string id. Every control reads its value from the shared GameConfiguration and
 * writes the result straight back, so the object always matches the screen and no separate apply
 * step exists. The task-progress display type for own and other teams is not a plain checkbox; it
 * goes through VagueFeedbackOptions, which shows one bool as an Amount/Percent pair. Draw runs on
 * each GUI pass, so its GUILayout Begin/End calls must stay balanced.
 */
using System;
using UnityEngine;
using INVITE.Configuration;

using GUIExtention;

/// <summary>
/// Configuration GUI - 'Visual Feedback' page class
/// </summary>
public class ToolbarVisualFeedbackPage : ToolbarPage
{
    /// <summary>
    /// The same configuration object that the parent editor and its other pages use. This page only
    /// reads and assigns its feedback flags.
    /// </summary>
    private GameConfiguration m_game;

    public ToolbarVisualFeedbackPage(GUIExtention.GUIWindow parentWindow, GameConfiguration game)
        : base(parentWindow)
    {
        m_game = game;
    }

    /// <summary>
    /// Returns the new value, where true stands for Percent and false for Amount.
    /// </summary>
    private bool VagueFeedbackOptions(bool value, GUIContent label)
    {

        // The tooltip is placed on the box group rather than on the label, so hovering anywhere in
        // the box sets it. The label is built from the text and image only.
        GUILayout.BeginHorizontal(new GUIContent(string.Empty, label.tooltip), "box");
        GUILayout.BeginVertical();
        GUILayout.FlexibleSpace();
        GUILayout.Label(new GUIContent(label.text, label.image), GUIStyles.simpleLabelStyle);
        GUILayout.FlexibleSpace();
        GUILayout.EndVertical();
        GUILayout.BeginVertical();
        	// Amount is drawn as the inverse of value. Clicking a checked Amount therefore makes
        	// value true, and the Percent toggle drawn next in the same pass already shows
        	// checked.
        	value = !GUILayout.Toggle(!value, "Amount", GUIStyles.ToggleStyle);
	        GUILayout.FlexibleSpace();
	        // For example, with value false, Amount shows checked and Percent unchecked. Clicking
	        // Percent returns true and sets value to true; clicking the checked Amount also sets
	        // it to true. Either click swaps the choice rather than clearing both.
	        value = GUILayout.Toggle(value, "Percent", GUIStyles.ToggleStyle);
        GUILayout.EndVertical();
        GUILayout.EndHorizontal();
        return value;
    }

    override public void Draw()
    {
        // Column width for two toggles per row: half the menu width, less 5.5% of it and another
        // 50 pixels. For example, a width of 1000 gives 500 - 55 - 50 = 395, truncated to int.
        int width = (int)(GUIStyles.widthMenuWindow / 2 - GUIStyles.widthMenuWindow * 0.055 - 50);
        int halfWidth = (width / 2);

        GUILayout.BeginVertical();
        // Each section title expands to the full width and is followed by its own help button.
        GUILayout.Label("General Game Information", GUIStyles.middleLabel22MenuStyle, GUILayout.ExpandWidth(true));
        GUIExtentions.HelpButton("confg_feedback_general", Manager, GUIStyles.middleLabel22MenuStyle);
        GUILayout.Space(10);
        GUILayout.BeginHorizontal();
        // Each toggle reads and assigns the same flag, so a click is stored in the configuration
        // in the same pass.
        m_game.DistributionMethodFeedback = GUILayout.Toggle(m_game.DistributionMethodFeedback, new GUIContent("Show Prize Distribution Rule",
                         "Will player see/know how the prize(s) will be distributed?"), GUIStyles.ToggleStyle, GUILayout.Width(width));
        GUIExtentions.HelpButton("confg_feedback_distribution_feedback", Manager);
        m_game.WinningBonusFeedback = GUILayout.Toggle(m_game.WinningBonusFeedback, new GUIContent("Show Prize(s) to be awarded",
                         " Will player see/know the exact value of the prize(s) to be awarded."), GUIStyles.ToggleStyle, GUILayout.Width(width));
        GUIExtentions.HelpButton("confg_feedback_prize_feedback", Manager);
        GUILayout.EndHorizontal();
        GUILayout.BeginHorizontal();
        m_game.DaysLeftToEruptionFeedback = GUILayout.Toggle(m_game.DaysLeftToEruptionFeedback, new GUIContent("Show Days to Eruption",
                 "Will player see the exact countdown to the game end."), GUIStyles.ToggleStyle, GUILayout.Width(width));
        GUIExtentions.HelpButton("confg_feedback_display_eruption_days", Manager);
        // Same pattern as the other toggles, with the tooltip giving example names.
        m_game.Tagnames = GUILayout.Toggle(m_game.Tagnames, 
                new GUIContent("Include team tags in character's names", "Example: Teammate_NAME, TeamT2_NAME"), GUIStyles.ToggleStyle, GUILayout.Width(width));
        GUIExtentions.HelpButton("confg_feedback_display_tagnames", Manager);
        GUILayout.EndHorizontal();

        GUILayout.BeginHorizontal();
        m_game.AllowPrimingMessageDurringGame = GUILayout.Toggle(m_game.AllowPrimingMessageDurringGame, new GUIContent("Enable Intro Text Reread",
                        "Allow players to re-read the initial primming message durring the game."), GUIStyles.ToggleStyle, GUILayout.Width(width));
        GUIExtentions.HelpButton("confg_feedback_allow_intro_text", Manager);
        m_game.VulcanoVisualFeedback = GUILayout.Toggle(m_game.VulcanoVisualFeedback, new GUIContent("Show Visual Cues of Game Ending", "Ex: Show volcano gradually getting closer to erupting"), 
                GUIStyles.ToggleStyle, GUILayout.Width(width));
        GUIExtentions.HelpButton("confg_feedback_volcano", Manager);
        GUILayout.EndHorizontal();
        GUILayout.EndVertical();
        // Groups are separated by a fixed 10 pixels, which does not follow the GUI scale.
        GUILayout.Space(10);
        GUILayout.BeginVertical();
        GUILayout.Label("Personal Information", GUIStyles.middleLabel22MenuStyle, GUILayout.ExpandWidth(true));
        GUIExtentions.HelpButton("confg_feedback_player_info", Manager, GUIStyles.middleLabel22MenuStyle);
        GUILayout.Space(10);
        GUILayout.BeginHorizontal();
        m_game.PersonalWoodFeedback = GUILayout.Toggle(m_game.PersonalWoodFeedback, new GUIContent("Show Contribution to Team Resource",
                          "Will player see/know the exact ammount of team resources collected by him."), GUIStyles.ToggleStyle, GUILayout.Width(width));
        GUIExtentions.HelpButton("confg_feedback_player_wood", Manager);
        m_game.PersonalGoldFeedback = GUILayout.Toggle(m_game.PersonalGoldFeedback, new GUIContent("Show Private Resource",
                        "Will player see/know the exact ammount of private resources collected by him."), GUIStyles.ToggleStyle, GUILayout.Width(width));
        GUIExtentions.HelpButton("confg_feedback_player_gold", Manager);
        GUILayout.EndHorizontal();
        GUILayout.EndVertical();
        GUILayout.Space(10);
        GUILayout.BeginVertical();
        GUILayout.Label("Own Team Information", GUIStyles.middleLabel22MenuStyle, GUILayout.ExpandWidth(true));
        GUIExtentions.HelpButton("confg_feedback_team_info", Manager, GUIStyles.middleLabel22MenuStyle);
        GUILayout.Space(10);
        GUILayout.BeginHorizontal();
        m_game.TeamWoodFeedback = GUILayout.Toggle(m_game.TeamWoodFeedback, new GUIContent("Show Individual Contribution",
                          "Will player see/know the exact ammount of team resources collected by his teammates."), GUIStyles.ToggleStyle, GUILayout.Width(width));
        GUIExtentions.HelpButton("confg_feedback_team_wood", Manager);
        m_game.TeamGoldFeedback = GUILayout.Toggle(m_game.TeamGoldFeedback, new GUIContent("Private Resource",
                        "Will player see/know the exact ammount of private resources collected by his teammates."), GUIStyles.ToggleStyle, GUILayout.Width(width));
        GUIExtentions.HelpButton("confg_feedback_team_gold", Manager);
        GUILayout.EndHorizontal();
        GUILayout.BeginHorizontal();
        m_game.TeamRaftCompletionFeedback = GUILayout.Toggle(m_game.TeamRaftCompletionFeedback, new GUIContent("Show Task Progress",
                          "Will player see/know the progress of the task (Ex: track raft completion) "), GUIStyles.ToggleStyle, GUILayout.Width(width));
        GUIExtentions.HelpButton("confg_feedback_team_task", Manager);
        // The returned value replaces the flag directly. The boxed group shares this row with the
        // task-progress toggle.
        m_game.TeamRaftVagueFeedback = VagueFeedbackOptions(m_game.TeamRaftVagueFeedback, 
                                                            new GUIContent("Type of Task Progress Display:", "Will the player see the task progress by amount or percentage"));
        GUIExtentions.HelpButton("confg_feedback_team_vague_task", Manager, "box");
        GUILayout.EndHorizontal();
        GUILayout.BeginHorizontal();
        m_game.MyTeamRaftVisualFeedback = GUILayout.Toggle(m_game.MyTeamRaftVisualFeedback, new GUIContent("Show Visual Cues of Task Progress","Ex: Show or not show the raft physically being built in the game environment."),
            GUIStyles.ToggleStyle, GUILayout.Width(width));
        GUIExtentions.HelpButton("confg_feedback_team_visual_task", Manager);
        // Flexible space pushes the single toggle and its help button to the left, since this row
        // has only one control pair.
        GUILayout.FlexibleSpace();
        GUILayout.EndHorizontal();
        GUILayout.EndVertical();
        GUILayout.Space(10);
        GUILayout.BeginVertical();
        GUILayout.Label("Other Team(s) Information", GUIStyles.middleLabel22MenuStyle, GUILayout.ExpandWidth(true));
        GUIExtentions.HelpButton("confg_feedback_other_team_info", Manager, GUIStyles.middleLabel22MenuStyle);
        GUILayout.Space(10);
        GUILayout.BeginHorizontal();
        m_game.OtherTeamsWoodFeedback = GUILayout.Toggle(m_game.OtherTeamsWoodFeedback, new GUIContent("Show Individual Contribution",
                  "Will player see/know the exact ammount of team resources collected by the members of other teams."), GUIStyles.ToggleStyle, GUILayout.Width(width));
        GUIExtentions.HelpButton("confg_feedback_other_team_wood", Manager);
        m_game.OtherTeamsGoldFeedback = GUILayout.Toggle(m_game.OtherTeamsGoldFeedback, new GUIContent("Show Private Resource",
            "Will player see/know the exact ammount of private resources collected by the members of other teams."), GUIStyles.ToggleStyle, GUILayout.Width(width));
        GUIExtentions.HelpButton("confg_feedback_other_team_gold", Manager);
        GUILayout.EndHorizontal();
        GUILayout.BeginHorizontal();
        m_game.OtherTeamsRaftFeedback = GUILayout.Toggle(m_game.OtherTeamsRaftFeedback, new GUIContent("Show Task Progress",
           "Will player see/know the progress of other teams' tasks (Ex: track their raft completion)"), GUIStyles.ToggleStyle, GUILayout.Width(width));
        GUIExtentions.HelpButton("confg_feedback_other_team_task", Manager);
        // Other teams have their own flag for the display type, independent of the own-team choice
        // above.
        m_game.OtherTeamsRaftVagueFeedback = VagueFeedbackOptions(m_game.OtherTeamsRaftVagueFeedback, 
                                                                  new GUIContent("Type of Task Progress Display:", "Will the player see the task progress by amount or percentage"));
        GUIExtentions.HelpButton("confg_feedback_other_team_vague_task", Manager, "box");
        GUILayout.EndHorizontal();
        GUILayout.BeginHorizontal();
        // Last toggle of the page; the closing EndHorizontal and EndVertical below balance the row
        // and the group opened for this section.
        m_game.OtherTeamsRaftVisualFeedback = GUILayout.Toggle(m_game.OtherTeamsRaftVisualFeedback, new GUIContent("Show Visual Cues of Task Progress",
            "Ex: Show or not show other teams' rafts physically being built in the game environment."),
            GUIStyles.ToggleStyle, GUILayout.Width(width));
        GUIExtentions.HelpButton("confg_feedback_other_team_visual_task", Manager);
        GUILayout.FlexibleSpace();
        GUILayout.EndHorizontal();
        GUILayout.EndVertical();
    }
}
