/*
 * Draws the rules tab of the game configuration menu with Unity's GUILayout, writing every edited
 * value straight back into the shared GameConfiguration on each GUI pass. The constructor builds
 * the combo boxes once, seeded from the configuration's current values. Draw then lays out
 * sections for duration, private resource, team resource, prizes, end of game and other actions.
 * Some values are linked while drawing: the maximum team resource is raised to at least the target
 * amount, and the prize rows follow the team count. The unit shown beside each prize follows the
 * prize type, and the distribution function row appears only for the automatic distribution rule.
 */
using Menus.Configuration;
using INVITE.Configuration;
using System;
using System.Linq;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// Page for the tool bar containing rule settings
/// </summary>
public class ToolbarRulesConfigurationPage : GUIExtention.ToolbarPage
{
    // The height of seperations
    private const int SEPARATION_HEIGHT = 10;

    // Horizontal distance between labels and values
    private const int FIELD_SEPARATION_DISTANCE = 5;

    /// <summary>
    /// Combo boxes keep their selection between passes, so they are fields built once in the
    /// constructor rather than inside each Draw call.
    /// </summary>
    private GUIExtention.StringComboBox m_comboBoxPrivateResources;
    private GUIExtention.StringComboBox m_comboBoxTeamResources;

    private GUIExtention.EnumComboBox<RaftRewardDistributionRule> m_comboBoxRaftDistributionRule;
    private GUIExtention.EnumComboBox<RaftRewardDistributionFunction> m_comboBoxRaftDistributionFunction;

    private GUIExtention.EnumComboBox<PlayerAbandonRule> m_comboBoxAbandonmentRule;

    private IslandLeaveTimeComboBox m_comboBoxIslandLeaveTime;

    /// <summary>
    /// Edited in place on every Draw pass; nothing is buffered on this page.
    /// </summary>
    private GameConfiguration m_game;
    public ToolbarRulesConfigurationPage(GUIExtention.GUIWindow parentWindow, GameConfiguration game) : base(parentWindow)
    {
        m_game = game;
        
        // A null private resource name falls back to "Gold" as the first selection. The three
        // names are only labels, as the Type tooltip in Draw says.
        m_comboBoxPrivateResources = new GUIExtention.StringComboBox(Manager, m_game.PrivateResourceName ?? "Gold", new string[] { "Gold", "Sea Shells", "Coral" } );

        m_comboBoxTeamResources = new GUIExtention.StringComboBox(Manager, m_game.TeamResourceName, new string[] { "Wood" } );
        // Whatever name was stored, the selection is set to "Wood", the only option, and Draw
        // writes that back into TeamResourceName on its first pass.
        m_comboBoxTeamResources.SelectedOption = "Wood";

        m_comboBoxRaftDistributionRule = new GUIExtention.EnumComboBox<RaftRewardDistributionRule>(Manager, m_game.DistributionRule);
        m_comboBoxRaftDistributionFunction = new GUIExtention.EnumComboBox<RaftRewardDistributionFunction>(Manager, m_game.DistributionFunction);

        m_comboBoxAbandonmentRule = new GUIExtention.EnumComboBox<PlayerAbandonRule>(Manager, m_game.AbandonmentRule);

        // Seeded from the stored leaving time, so an existing configuration shows its own value.
        m_comboBoxIslandLeaveTime = new IslandLeaveTimeComboBox(Manager, m_game.LeavingIslandTime);
    }

    public override void Draw()
    {
        int rowwidth = (int)((GUIStyles.widthMenuWindow / 2) - (GUIStyles.widthMenuWindow*0.055) - 50);
        int textFieldWidth = rowwidth / 2;


        // This outer vertical group is closed by the last EndVertical in Draw; each section inside
        // opens and closes its own groups.
        GUILayout.BeginVertical();

        GUILayout.BeginVertical();
        GUILayout.Label("Duration", GUIStyles.middleLabel22MenuStyle, GUILayout.ExpandWidth(true));
        GUIExtentions.HelpButton("confg_rules_duration", Manager,GUIStyles.middleLabel22MenuStyle);
        GUILayout.Space(SEPARATION_HEIGHT);
        GUILayout.BeginHorizontal();
        GUILayout.FlexibleSpace();


        GUILayout.Label(new GUIContent("Days to Eruption:", "How many days the vulcano will take to erupt (and the match to end)."), GUIStyles.simpleLabelStyle);
        GUILayout.Space(FIELD_SEPARATION_DISTANCE);
        // Passes a lower bound of 1 and no practical upper bound; hours per day below uses the
        // same range.
        m_game.NumberDaysUntilEruption = MenuAuxiliaryFunctions.DoNumberSelecterControl(m_game.NumberDaysUntilEruption, 1, int.MaxValue);
        GUIExtentions.HelpButton("confg_rules_days_to_eruption", Manager);
        GUILayout.FlexibleSpace();

        GUILayout.Label(new GUIContent("Hours per Day:", "How many hours a day players will have for collecting resources."), GUIStyles.simpleLabelStyle);
        GUILayout.Space(FIELD_SEPARATION_DISTANCE);
        m_game.PlayerTimePerDay = MenuAuxiliaryFunctions.DoNumberSelecterControl(m_game.PlayerTimePerDay, 1, int.MaxValue);
        GUIExtentions.HelpButton("confg_rules_hours_per_day", Manager);

        GUILayout.FlexibleSpace();
        GUILayout.EndHorizontal();
        GUILayout.EndVertical();


        GUILayout.Space(SEPARATION_HEIGHT);

        GUILayout.BeginVertical();
        GUILayout.Label("Private Resource", GUIStyles.middleLabel22MenuStyle, GUILayout.ExpandWidth(true));
        GUIExtentions.HelpButton("confg_rules_prv_rsrc", Manager, GUIStyles.middleLabel22MenuStyle);
        GUILayout.Space(10);
        GUILayout.BeginHorizontal();
        GUILayout.FlexibleSpace();

        GUILayout.Label(new GUIContent("Type: ", "Nomenclature only, pick what to call the resources that makes up the individual score"), GUIStyles.simpleLabelStyle);
        GUILayout.Space(FIELD_SEPARATION_DISTANCE);
        // The combo box returns its current selection on every pass, so the name is rewritten
        // every frame even when it has not changed.
        m_game.PrivateResourceName =( m_comboBoxPrivateResources.Draw(GUIStyles.ComboBoxButtonStyle, GUIStyles.ComboBoxListElementStyle));
        GUIExtentions.HelpButton("confg_rules_prv_rsrc_type", Manager);
        GUILayout.FlexibleSpace();

        GUILayout.Label(new GUIContent("Starting Amount:", "Units that team has at match start"), GUIStyles.simpleLabelStyle);
        GUILayout.Space(FIELD_SEPARATION_DISTANCE);
        // Though placed under Private Resource, this edits InitTeamGold, using the selector
        // overload without explicit bounds.
        m_game.InitTeamGold = MenuAuxiliaryFunctions.DoNumberSelecterControl(m_game.InitTeamGold);
        GUIExtentions.HelpButton("confg_rules_prv_rsrc_amount", Manager);

        GUILayout.FlexibleSpace();
        GUILayout.EndHorizontal();
        GUILayout.EndVertical();


        GUILayout.Space(SEPARATION_HEIGHT);

        GUILayout.BeginVertical();

        GUILayout.Label("Team Resource", GUIStyles.middleLabel22MenuStyle, GUILayout.ExpandWidth(true));
        GUIExtentions.HelpButton("confg_rules_team_rsrc", Manager, GUIStyles.middleLabel22MenuStyle);
        GUILayout.Space(10);
        GUILayout.FlexibleSpace();

        GUILayout.BeginHorizontal();

        GUILayout.Label(new GUIContent("Type: ", "Nomenclature only, pick what to call the resource that benefits the team"), GUIStyles.simpleLabelStyle);
        GUILayout.Space(FIELD_SEPARATION_DISTANCE);
        // Always yields "Wood", the single option the constructor offered.
        m_game.TeamResourceName = (m_comboBoxTeamResources.Draw(GUIStyles.ComboBoxButtonStyle, GUIStyles.ComboBoxListElementStyle));
        GUIExtentions.HelpButton("confg_rules_team_rsrc_type", Manager);
        GUILayout.FlexibleSpace();

        GUILayout.Label(new GUIContent("Starting Amount:", "Units that team has at match start"), GUIStyles.simpleLabelStyle);
        GUILayout.Space(FIELD_SEPARATION_DISTANCE);
        m_game.InitWoodRaft = MenuAuxiliaryFunctions.DoNumberSelecterControl(m_game.InitWoodRaft);
        GUIExtentions.HelpButton("confg_rules_team_rsrc_amount", Manager);

        GUILayout.EndHorizontal();

        GUILayout.BeginHorizontal();

        GUILayout.Label(new GUIContent("Target Amount:", "Units that team needs to leave the island"), GUIStyles.simpleLabelStyle);
        GUILayout.Space(FIELD_SEPARATION_DISTANCE);
        m_game.WoodRequiredForRaftCompletion = MenuAuxiliaryFunctions.DoNumberSelecterControl(m_game.WoodRequiredForRaftCompletion);
        GUIExtentions.HelpButton("confg_rules_team_tgt_amount", Manager);
        GUILayout.FlexibleSpace();

        GUILayout.Label(new GUIContent("Maximum Allowed:", "Not Implemented"), GUIStyles.simpleLabelStyle);
        GUILayout.Space(FIELD_SEPARATION_DISTANCE);
        m_game.MaxWoodRaft = MenuAuxiliaryFunctions.DoNumberSelecterControl(m_game.MaxWoodRaft);
        GUIExtentions.HelpButton("confg_rules_team_rsrc_max", Manager);
        
        // Keeps the maximum from falling below the target. With a target of 50 and a maximum of
        // 30, the maximum becomes 50 on this pass. Since this runs after both fields are read,
        // lowering the maximum below the target is undone at once, and raising the target carries
        // the maximum up with it.
        if (m_game.MaxWoodRaft < m_game.WoodRequiredForRaftCompletion)
        {
            m_game.MaxWoodRaft = m_game.WoodRequiredForRaftCompletion;
        }
        
        GUILayout.EndHorizontal();
        GUILayout.EndVertical();

        GUILayout.Space(SEPARATION_HEIGHT);

        GUILayout.BeginVertical();
        // Prize
        GUILayout.Label("Prize", GUIStyles.middleLabel22MenuStyle, GUILayout.ExpandWidth(true));
        GUIExtentions.HelpButton("confg_rules_prizes", Manager, GUIStyles.middleLabel22MenuStyle);
        GUILayout.Space(SEPARATION_HEIGHT);

        // Make text box wide enough for max string
        float leftWidth =  GUIStyles.TextFieldStyle.CalcSize(new GUIContent("00st Prize")).x;
        // The label column is measured from a sample two-digit ordinal, so labels up to the tenth
        // place fit. The edit box takes a fifth of the window width left after that column.
        float editWidth = (ParentWindow.WindowWidth - leftWidth)*0.2f;
        // One prize row per team in finishing order, where index i is place i + 1.
        for (int i = 0; i < m_game.NrTeams; ++i)
        {
            GUILayout.BeginHorizontal(
                new GUIContent(string.Empty, "Establish prizes by chronological order of team task completed (ex: first team to complete raft gets first prize)."), 
                new GUIStyle());
            // The label is the place number, an ordinal suffix from getNumberThString, and
            // GUITextLabels.PrizeName.
            GUILayout.Label((i + 1) + MenuAuxiliaryFunctions.getNumberThString(i + 1) + GUITextLabels.PrizeName, 
                GUIStyles.simpleLabelStyle,
                GUILayout.Width(leftWidth));
            GUILayout.Space(5);
            float ratio = m_game.GetGoldPerWoodRatioForFinishingPlace(i);
            // The stored ratio is turned into text and parsed back on every pass.
            string text = GUILayout.TextField(ratio.ToString(), GUIStyles.TextFieldStyle, GUILayout.Width(editWidth));
            // Text that does not parse as a float, an empty field included, stores 0 for this
            // place. Deleting the digits of "2.5", for example, sets that prize to 0 until a new
            // number is typed.
            if (!float.TryParse(text, out ratio))
                ratio = 0;

            // TypeOfPrize is read here, before the toggles further down can change it, so a change
            // of type shows in these unit labels from the next pass on.
            bool isFixed = m_game.TypeOfPrize == TypeOfPrice.Fixed;

            if (isFixed)
            {
                // A fixed prize is an amount of the private resource.
                GUILayout.Label(" " + m_game.PrivateResourceName, GUIStyles.simpleLabelStyle);
            }
            else
            {
                // A relative prize is shown as a percentage of the team resource.
                GUILayout.Label(" % <- " + m_game.TeamResourceName, GUIStyles.simpleLabelStyle);
            }
   
            GUILayout.FlexibleSpace();

            // Write back
            m_game.SetGoldPerWoodRatioForFinishingPlace(i, ratio);

            GUILayout.EndHorizontal();
        }

        GUILayout.Space(SEPARATION_HEIGHT / 2);
        GUILayout.BeginHorizontal(
            new GUIContent(string.Empty, "Select how prizes work. Fixed gives the amount above directly to the team. Relative multiplies the amount above by the units of team resource collected."),
            GUIStyle.none);
        
        GUILayout.Label("Type of Prize: ", GUIStyles.simpleLabelStyle);
        GUILayout.Space(FIELD_SEPARATION_DISTANCE);

        // The two toggles act as an exclusive pair: the second shows the inverse of isFixed2 and
        // stores its result inverted. With Fixed set, clicking Relative turns its false into true,
        // so isFixed2 becomes false. With Relative set, clicking Fixed makes isFixed2 true, and
        // the second toggle, now drawn unchecked, leaves it true.
        bool isFixed2 = m_game.TypeOfPrize == TypeOfPrice.Fixed;
        isFixed2 = GUILayout.Toggle(isFixed2, "Fixed", GUIStyles.ToggleStyle);
        GUILayout.Space(FIELD_SEPARATION_DISTANCE);
        isFixed2 = !GUILayout.Toggle(!isFixed2, "Relative to Team Resources", GUIStyles.ToggleStyle);

        // Write back
        m_game.TypeOfPrize = isFixed2 ? TypeOfPrice.Fixed : TypeOfPrice.Relative;
        GUIExtentions.HelpButton("confg_rules_prize_type", Manager);

        GUILayout.FlexibleSpace();

        GUILayout.EndHorizontal();

        // The distribution function row is drawn only for the automatic rule. While it is hidden,
        // the stored function is left as it was.
        if (m_game.DistributionRule == RaftRewardDistributionRule.Automatic)
        {
            GUILayout.Space(SEPARATION_HEIGHT / 2);
            GUILayout.BeginHorizontal();

            GUILayout.Label(new GUIContent("Distribution Function:", "How to automatically distribute prizes between team members"), GUIStyles.simpleLabelStyle);
            GUILayout.Space(FIELD_SEPARATION_DISTANCE);
            m_game.DistributionFunction = m_comboBoxRaftDistributionFunction.Draw(GUIStyles.ComboBoxButtonStyle, GUIStyles.ComboBoxListElementStyle);
            GUIExtentions.HelpButton("confg_rules_prize_dist_func", Manager);

            GUILayout.FlexibleSpace();
            GUILayout.EndHorizontal();
        }

        GUILayout.EndVertical();

        // End of game
        GUILayout.Space(SEPARATION_HEIGHT);

        GUILayout.Label("End of Game", GUIStyles.middleLabel22MenuStyle, GUILayout.ExpandWidth(true));
        GUIExtentions.HelpButton("confg_rules_end_game", Manager, GUIStyles.middleLabel22MenuStyle);
        GUILayout.Space(SEPARATION_HEIGHT);

        // The empty-text GUIContent attaches only a tooltip to the departure row.
        GUILayout.BeginHorizontal(new GUIContent(string.Empty, "Select when team will leave the island, having completed the necessary task(ex: Built Raft)"), new GUIStyle());
        GUILayout.Label("Departure at:", GUIStyles.simpleLabelStyle);
        GUILayout.Space(FIELD_SEPARATION_DISTANCE);
        // Limited to the two values offered by IslandLeaveTimeComboBox.
        m_game.LeavingIslandTime = m_comboBoxIslandLeaveTime.Draw(GUIStyles.ComboBoxButtonStyle, GUIStyles.ComboBoxListElementStyle);
        GUIExtentions.HelpButton("confg_rules_departure", Manager);
        GUILayout.FlexibleSpace();
        GUILayout.EndHorizontal();

        // Extra
        GUILayout.Space(SEPARATION_HEIGHT);

        GUILayout.Label("Other Actions", GUIStyles.middleLabel22MenuStyle, GUILayout.ExpandWidth(true));
        GUIExtentions.HelpButton("confg_rules_other", Manager, GUIStyles.middleLabel22MenuStyle);
        GUILayout.Space(SEPARATION_HEIGHT);

        GUILayout.BeginHorizontal();
        GUILayout.Label(new GUIContent("Use Emotes", "Enables/Disables the Emote buttons from the game interface."), GUIStyles.simpleLabelStyle);
        GUILayout.Space(FIELD_SEPARATION_DISTANCE);
        // The checkbox width is 8 times getToggleScale, the same width used by the two disabled
        // toggles after it.
        m_game.AllowExpressingEmotions = GUILayout.Toggle(m_game.AllowExpressingEmotions, string.Empty, GUIStyles.ToggleStyle, GUILayout.Width(8 * MenuAuxiliaryFunctions.getToggleScale()));
        GUIExtentions.HelpButton("confg_rules_other_emotes", Manager);
        GUILayout.FlexibleSpace();

        // Disabling the GUI greys out the two placeholder toggles below; their return values are
        // discarded, so nothing is stored.
        GUI.enabled = false;
        GUILayout.Label(new GUIContent("Punish Other", "Not implemented"), GUIStyles.simpleLabelStyle);
        GUILayout.Space(FIELD_SEPARATION_DISTANCE);
        GUILayout.Toggle(false, string.Empty, GUIStyles.ToggleStyle, GUILayout.Width(8 * MenuAuxiliaryFunctions.getToggleScale()));
        GUILayout.FlexibleSpace();

        GUILayout.Label(new GUIContent("Reward Other", "Not implemented"), GUIStyles.simpleLabelStyle);
        GUILayout.Space(FIELD_SEPARATION_DISTANCE);
        GUILayout.Toggle(false, string.Empty, GUIStyles.ToggleStyle, GUILayout.Width(8 * MenuAuxiliaryFunctions.getToggleScale()));
        // GUI.enabled is global GUI state, so it has to be switched back on here. Otherwise every
        // control drawn afterwards, on this page or elsewhere, would stay disabled.
        GUI.enabled = true;

        GUILayout.EndHorizontal();


        GUILayout.EndVertical();
    }

    /// <summary>
    /// Combo box over the two IslandLeaveTime values, labelled with their enum member names.
    /// </summary>
    private class IslandLeaveTimeComboBox : GUIExtention.ComboBox<IslandLeaveTime>
    {
        public IslandLeaveTimeComboBox(GUIExtention.WindowManager mananger, IslandLeaveTime initialValue) : 
            base(mananger, initialValue, new IslandLeaveTime[] { IslandLeaveTime.AtRaftCompletion, IslandLeaveTime.AtEruption }, conversion)
        {

        }

        private static GUIContent conversion(IslandLeaveTime value)
        {
            // Enum.GetName makes the label the member name, so AtEruption is shown as
            // "AtEruption".
            return new GUIContent(Enum.GetName(typeof(IslandLeaveTime), value));
        }

        protected override IslandLeaveTime getDefaultValue()
        {
            // Returned to the base ComboBox as its default value; it is also the first option
            // listed in the constructor.
            return IslandLeaveTime.AtRaftCompletion;
        }

        protected override bool IsEqual(IslandLeaveTime v1, IslandLeaveTime v2)
        {
            // Enum values compare by value through Equals.
            return v1.Equals(v2);
        }
    }
}
