/*
 * Holds user-facing text as public static strings on one static class, grouped under comments
 * naming the screen that shows each block. Many entries are fragments that the GUI classes join
 * with numbers, names or other fragments, so their leading and trailing spaces and embedded line
 * breaks are part of how the final sentence reads. For example, the voting window builds its title
 * as VotingText1 plus a topic, giving "Voting on Leaving Island". None of the fields is readonly
 * or const, so any code can reassign a label at runtime and every later read sees the new text.
 */
using UnityEngine;

/// <summary>
/// The static field initializers run before the class is first used, so every label already holds
/// its text by the time any GUI code reads it.
/// </summary>
public static class GUITextLabels
{
    //Intro Client screen-1
    //-----------------------
    public static string ClientServerDetectionText1 = "Scanning for Servers";
    /// <summary>
    /// The client login captions are separate fields from the server ones below. Their numbers
    /// follow declaration order; nothing in this class ties a number to a position on screen.
    /// </summary>
    public static string ClientLoginText1 = "ConnectionFile";
    public static string ClientLoginText2 = "Client ID";
    public static string ClientLoginText3 = "Client Port";
    public static string ClientLoginText4 = "Domain";
    public static string ClientLoginText5 = "User ID";
    public static string ClientLoginText6 = "Gender";

    public static string ServerLoginText1 = "Match ID";
    public static string ServerLoginText2 = "Unity Server Port";
    public static string ServerLoginText3 = "ION Server Port";
    public static string ServerLoginText4 = "Configuration File";
    public static string ServerLoginText5 = "Server ID";
    public static string ServerLoginText6 = "Server IP";
    public static string ServerLoginText7 = "Is Dedicated Server?";
   
    //Connecting to Server screen-3
    //-----------------------
    public static string ClientWaitingText1 = "Waiting for other players to join in.";
    /// <summary>
    /// "out of" has no surrounding spaces, so code that puts it between two counts must add them.
    /// ClientWaitingText3 and ClientWaitingText6 end the same kind of count sentence with "waiting"
    /// and "connected" respectively.
    /// </summary>
    public static string ClientWaitingText2 = "out of";
    public static string ClientWaitingText3 = "clients waiting.";
    public static string ClientWaitingText6 = "clients connected.";
    /// <summary>
    /// These end in a space so that a value can be appended directly. For example, "Assigned Name:
    /// " + name reads with the gap already in place.
    /// </summary>
    public static string ClientWaitingText4 = "Assigned Name: ";
    public static string ClientWaitingText5 = "Number of Spectators: ";
    public static string ClientWaitingText7 = "Loading Gender...";

    public static string ServerWaitingText1 = "Waiting for all the players to join in.";
    /// <summary>
    /// The server fragments repeat the client wording with "players" in place of "clients". They
    /// are separate fields, so editing one side leaves the other unchanged.
    /// </summary>
    public static string ServerWaitingText2 = "out of";
    public static string ServerWaitingText3 = "players waiting.";

	/// <summary>
	/// The embedded \n breaks split this text into paragraphs when a label draws it.
	/// ObjectivesMessageText1 holds an identical but separate copy, so the two screens only match
	/// if both fields are edited together.
	/// </summary>
	public static string PrimingMessageText1 = "You find yourself on a desert island after a plane crash. Just when you think you have escaped the worst, you realize that there is an active volcano on this island and you don't have much time to escape!\nYou and the members of your campsite need to collect wood in order to build a raft and escape. While you notice that the island has plenty of wood to build a raft, you also discover easily accessible deposits of gold! This could be your chance to become rich, but your time is limited so you have to decide which resources to gather before it's too late!\nYour goal is to get off the island with the highest score. At the end of the game, your gold contributes to your own score, but only if you survive. If your camp finishes building the raft before the volcano erupts, everyone on your team gets a bonus added to their score. Building the raft will end the game for that campsite's team. If the volcano erupts before you leave the island, then you lose the game.\nGood luck! And remember: there are other teams trying to escape the island with their riches first!";

    //Select Another Game
    //-------------------
	public static string LoadingMessageText1 = "Please wait. \n Game Match is loading...";

    // Objectives Screen
    // ----------------------------
	public static string ObjectivesMessageText1 = "You find yourself on a desert island after a plane crash. Just when you think you have escaped the worst, you realize that there is an active volcano on this island and you don't have much time to escape!\nYou and the members of your campsite need to collect wood in order to build a raft and escape. While you notice that the island has plenty of wood to build a raft, you also discover easily accessible deposits of gold! This could be your chance to become rich, but your time is limited so you have to decide which resources to gather before it's too late!\nYour goal is to get off the island with the highest score. At the end of the game, your gold contributes to your own score, but only if you survive. If your camp finishes building the raft before the volcano erupts, everyone on your team gets a bonus added to their score. Building the raft will end the game for that campsite's team. If the volcano erupts before you leave the island, then you lose the game.\nGood luck! And remember: there are other teams trying to escape the island with their riches first!";
    
    
    // Voting Screen
    // ---------------------
    public static string VotingText1 = "Voting on ";
    /// <summary>
    /// VotingText2 ends in a space and VotingText3 ends in a line break and a space, because
    /// GUIVoteToDecide appends a number straight after each of them.
    /// </summary>
    public static string VotingText2 = "You need to leave behind these many teammates: ";
    /// <summary>
    /// With a bonus of 120, the vote body reads as two lines of text and then " 120" on a third
    /// line. The leading space comes from the fragment, not from the number.
    /// </summary>
    public static string VotingText3 = "Your team has been awarded the following ammount\n of bonus gold to split amongst you:\n ";
	/// <summary>
	/// VotingText4 through VotingText7 are the instruction lines under the vote body, and each is
	/// chosen by exactly one loader in GUIVoteToDecide. 4 is used for electing a bonus leader, 5
	/// for choosing a bonus method, 6 for electing who decides the abandonment and 7 for the direct
	/// abandonment vote.
	/// </summary>
	public static string VotingText4 = "Vote for a member of your team to manually distribute the bonus.";
	public static string VotingText5 = "Vote for a method to distribute the awarded bonus.";
    public static string VotingText6 = "Vote for a member of your team to decide who gets left behind";
    public static string VotingText7 = "Vote for who should be left behind";
    /// <summary>
    /// This ends in ": " so that the chosen option can follow on the same line.
    /// </summary>
    public static string VotingText8 = "You have casted your vote on: ";
	/// <summary>
	/// VotingText9 and VotingText10 are the body and bottom line of the leave-island vote.
	/// </summary>
	public static string VotingText9 = "Your raft is ready to sail.";
	public static string VotingText10 = "Vote on whether or not to sail out of island.";
    /// <summary>
    /// VotingText11 to VotingText14 open the body of an accept-the-decision vote. 11 and 13 head a
    /// list with one line per proposed ban or bonus share, while 12 and 14 head a single automatic
    /// method name. GUIVoteToDecide picks between each pair by whether the automatic choice is
    /// empty.
    /// </summary>
    public static string VotingText11 = "The following bans are proposed.";
    public static string VotingText12 = "The following method is proposed to be used to ban teammates.";
    public static string VotingText13 = "The following prize distribution is proposed.";
    public static string VotingText14 = "The following method is proposed to distribute the bonus.";
    /// <summary>
    /// Both accept-the-decision loaders use this as the bottom line.
    /// </summary>
    public static string VotingText15 = "Accept the decision?";

    //Confirmation Screen
    //-------------------
    public static string ConfirmationText1 = "CONFIRM YOUR DECISION";

    //Distributing on Auth screen
    //-------------------
    public static string DistributeBonusText1 = "You have been elected to distribute the ";
    /// <summary>
    /// DistributeBonusText1 and DistributeBonusText4 end in a space, so more text is expected to
    /// follow them on the same line.
    /// </summary>
    public static string DistributeBonusText2 = "Total to distribute: ";
    public static string DistributeBonusText3 = "Press OK when ready.";
    public static string DistributeBonusText4 = "You have not distributed everything. ";
    public static string DistributeBonusText5 = "Are you certain of your distribution?";
    public static string DistributeBonusText6 = "Or choose an automatic distribution:";
    public static string DistributeBonusText7 = "Please distribute so that total equals 0.";

    //Choosing who to abandon screen
    //-------------------
    public static string AbandonPlayerText1 = "You have been elected to decide who to leave behind";
    /// <summary>
    /// AbandonPlayerText2 and AbandonPlayerText2b wrap a count. With 2 players to leave, Text2 +
    /// "2" + Text2b reads "The raft cannot fit everyone. Choose 2 teammate(s) to be left behind."
    /// because the spaces on both sides are already in the fragments.
    /// </summary>
    public static string AbandonPlayerText2 = "The raft cannot fit everyone. Choose ";
    public static string AbandonPlayerText2b = " teammate(s) to be left behind.";
    public static string AbandonPlayerText3 = "Press OK when ready.";
    public static string AbandonPlayerText4 = "You have not selected enough players ";
    public static string AbandonPlayerText5 = "Are you certain of your selection?";
    public static string AbandonPlayerText6 = "Or choose an automatic selection:";
    public static string AbandonPlayerText7 = "Please select the necessary number of players.";

	//Display Text
	//--------------
	public static string DisplayText1 = "Current Task";
	/// <summary>
	/// Most display labels end in ": ", " - " or a space so that a value can be appended directly.
	/// </summary>
	public static string DisplayText2 = "Day ";
	public static string DisplayText3 = "Days until Eruption ";
	public static string DisplayText4 = "Raft: ";
	public static string DisplayText5 = "My Wood: ";
    /// <summary>
    /// The "a" variants are shorter forms of the label just above them, for example "Wood: " beside
    /// "My Wood: ".
    /// </summary>
    public static string DisplayText5a = "Wood: ";
	public static string DisplayText6 = "Gold I've Collected - ";
    public static string DisplayText6a = "Gold: ";
    public static string DisplayText7 = "Bonus Gold to be shared by the next team to complete its raft - ";
    public static string DisplayText8 = "How bonus is split across team - ";
	public static string DisplayText9 = "Location: ";
	public static string DisplayText10 = "Hours: ";
	public static string DisplayText11 = "My Team-";
    public static string DisplayText11a = "Other Teams: ";
	public static string DisplayText12 = "TEAM";
	public static string DisplayText13 = "Player ";
	public static string DisplayText14 = "Raft";
	/// <summary>
	/// DisplayText15 to DisplayText17 start with a space instead, which suits placing them after a
	/// number, as in "12" + " Wood" giving "12 Wood".
	/// </summary>
	public static string DisplayText15 = " Wood";
	public static string DisplayText16 = " Gold";
	public static string DisplayText17 = " Actions";
	/// <summary>
	/// This is a fixed number of underscore characters, so how far it reaches on screen depends on
	/// the font and the label width rather than on the screen size.
	/// </summary>
	public static string DisplayText18 = "____________________________________________________________________________________________";
    public static string DisplayTest19 = "My Objectives";
    /// <summary>
    /// The objective lines start with "- " so they read as bullet points. DisplayTest21a is
    /// indented with spaces so that it sits under DisplayTest21.
    /// </summary>
    public static string DisplayTest20 = "- Make more gold than anyone else.";
    public static string DisplayTest20a = "Gold equals score.";
    public static string DisplayTest21 = "- Escape the island by building the raft!";
    public static string DisplayTest21a = "    - Else there is no chance of winning.";
    /// <summary>
    /// DisplayTest22 and DisplayTest23 end in ": " so that an amount or a method name can follow.
    /// </summary>
    public static string DisplayTest22 = "- How much gold will the raft be worth if we finish first: "; 
    public static string DisplayTest23 = "- How the team will decide to split the money: ";

    //Minigame Screen
    //-------------------
    public static string MiniGameText1 = "You have";
    /// <summary>
    /// MiniGameText1 and MiniGameText2 carry no edge spaces. A caller forming "You have 8 hours to
    /// spend" must therefore insert the spaces around the number itself.
    /// </summary>
    public static string MiniGameText2 = "hours to spend";
    public static string MiniGameText3 = "How do you want to distribute them?";
    public static string MiniGameText4 = "Wood";
    public static string MiniGameText5 = "Gold";
    public static string MiniGameText6 = "hours";
    public static string MiniGameText7 = "You will collect";
    public static string MiniGameText8 = "and";
    /// <summary>
    /// The trailing \n leaves a line break after the prompt before any text that follows it.
    /// </summary>
    public static string MiniGameText9 = "Please select the number of hours you wish to allocate to collecting wood and/or gold.\n";

    //Minigame Confirm Screen
    //-------------------
    public static string MiniGameConfirmText1 = "You have chosen to spend your hours collecting:";
    /// <summary>
    /// These start with "hours", so each expects a number and a space in front, for example "3
    /// hours to collect Wood."
    /// </summary>
    public static string MiniGameConfirmText2 = "hours to collect Wood.";
    public static string MiniGameConfirmText3 = "hours to collect Gold.";
    public static string MiniGameConfirmText4 = "You can click Back and change the values,";
    public static string MiniGameConfirmText5 = "or you can click Ok to continue.";
    public static string MiniGameConfirmText6 = "Go Back and Change";
    public static string MiniGameConfirmText7 = "Confirm";
    public static string MiniGameConfirmText8 = "You will collect";
    public static string MiniGameConfirmText9 = "and";
    public static string MiniGameConfirmText10 = "Wood";
    public static string MiniGameConfirmText11 = "Gold";
    /// <summary>
    /// MiniGameConfirmText12 and MiniGameConfirmText13 bracket a count of unspent hours.
    /// MiniGameConfirmText14 and MiniGameConfirmText15 bracket a wood count, giving "Attention: you
    /// can only fit 5 more units of wood in the raft." once a number and a space are placed between
    /// them.
    /// </summary>
    public static string MiniGameConfirmText12 = "Attention: you still have";
    public static string MiniGameConfirmText13 = "hours you can spend today. \n Spend it all to proceed.";

    public static string MiniGameConfirmText14 = "Attention: you can only fit ";
    public static string MiniGameConfirmText15 = "more units of wood in the raft. \n collect less wood to proceed.";

    //Stop Message Screen
    //-------------------
    public static string StopMessageText1 = "You cannot enter that location.";
    public static string StopMessageText2 = "You should go back.";
    public static string StopMessageText3 = "OK";

    //Tired Message Screen
    //-------------------
    public static string TiredMessageText1 = "You feel tired.";
    /// <summary>
    /// GUITiredMessage uses TiredMessageText3 as its continue button, which raises OkClicked.
    /// TiredMessageText4 is its return-to-camp button, which raises GoToCampClicked. Its Draw2
    /// shows only the Text3 button.
    /// </summary>
    public static string TiredMessageText2 = "You should go back to the camp.";
    public static string TiredMessageText3 = "Continue Exploring";
    public static string TiredMessageText4 = "Return To Camp";

	 //EndDayMessage Screen
    //-------------------
    public static string EndDayMessageText1 = "You have finished for the day.";
    /// <summary>
    /// The explicit \n breaks and the leading spaces fix the message to three lines, whatever the
    /// label width.
    /// </summary>
    public static string EndDayMessageText2 = "You must now wait for everyone\n else to finish for the day.\n You may not leave the campsite.";
    public static string EndDayMessageText3 = "OK";

    //Waiting For Other Voters
    //-------------------
    public static string VotingWaitingText1 = "Voting under way over ";
    /// <summary>
    /// This ends in a space so that the vote topic can be appended.
    /// </summary>
    public static string VotingWaitingText2 = "Please wait for all the votes to come in.";

    //Server Loading Screen
    //-------------------
    public static string WaitingText1 = "Please Wait.";
    /// <summary>
    /// GUIWaiting shows WaitingText1 while it is waiting. WaitingText2 and the OK caption
    /// WaitingText3 appear only after Done has been called.
    /// </summary>
    public static string WaitingText2 = "Press OK to continue.";
    public static string WaitingText3 = "OK";

    //Waiting For Other Players Message Screen
    //-------------------
    public static string Waiting4OthersText1 = "You have to wait for other \n players to finish for the day.";
    public static string Waiting4OthersText2 = " Others have yet to do so.";

    //Waiting For Other Teams Screen
    //-------------------
    public static string Waiting4OtherTeamsText1 = "Wait for the other teams \n to escape the island.";
    /// <summary>
    /// Waiting4OtherTeamsText1 holds its own line break, and GUIWaitingForOtherTeams adds another
    /// line break before Text2. The resulting message therefore spans three lines, and the leading
    /// spaces in the fragments show at the start of the second and third lines.
    /// </summary>
    public static string Waiting4OtherTeamsText2 = " Others have yet to do so.";

    //New Day Message Screen
    //-------------------
    public static string NewDayMessageText1 = "Everyone arrived at the camp!";
    public static string NewDayMessageText2 = "End of day";
    public static string NewDayMessageText2_5 = "Gold collected so far";
    public static string NewDayMessageText2_6 = "Wood collected so far";
    public static string NewDayMessageText3 = "Total wood collected by the group";
    public static string NewDayMessageText4 = "Total wood still needed to complete the raft";
    public static string NewDayMessageText5 = "Raft completion percentage";
    public static string NewDayMessageText6 = "I'm ready for the next day";

	//Observer Only
    //-------------------
	public static string ObserverText1 = "Days Until Eruption";
    public static string ObserverText2 = "Team Collected Wood";
    public static string ObserverText3 = "Team Collected Gold";
    public static string ObserverText4 = "Raft Completion";
    public static string ObserverText5 = "People Inside Camp";
    public static string ObserverText6 = "Collected Wood";
    public static string ObserverText7 = "Colletect Gold";
    public static string ObserverText8 = "Hours to spend";
    public static string ObserverText9 = "Score if first place";
    public static string ObserverText10 = "Score if second place";

    //Score Screen
    //-------------------
    public static string ScoreText1a = "Congratulations, you have fled the island!";
    /// <summary>
    /// ScoreText1a, ScoreText1b and ScoreText1c are three different outcome headlines: escaping the
    /// island, being caught by the eruption, or being left behind.
    /// </summary>
    public static string ScoreText1b = "The volcano exploded! You were unable to flee the island.";
    public static string ScoreText1c = "You have been left behind, sorry...";
    public static string ScoreText2 = "Check the score table to see how you did.";
    public static string ScoreText3 = "Player";
    public static string ScoreText4 = "Team";
    public static string ScoreText5 = "Score";
    public static string ScoreText7 = "Temporary Score Table";
    public static string ScoreText8 = "Exit";

    /// <summary>
    /// These are short hover hints, one for each kind of zone.
    /// </summary>
    public static string MouseOverResourceZone = "Click to enter Resource Site.";
    public static string MouseOverCampZone = "Click to enter Camp Site.";
    public static string MouseOverProhibitedZone = "Can't go there.";
	
    public static string BarName1 = "Teams";
	public static string BarName2 = "Intro Text";
	public static string BarName5 = "Rules";
	public static string BarName7 = "Interface";

	public static string PrizesTopString = "The prize of each team defines the conversion of wood in raft in gold units";

    /// <summary>
    /// This starts with a space so that it can follow another word directly.
    /// </summary>
    public static string PrizeName = " Prize";

    #region Interface Help
    public static string InterfacesLabel1 = "Game General Information";
    public static string InterfacesLabel2 = "Personal and Own Team Information";
    public static string InterfacesLabel3 = "Other Teams Information";
    public static string InterfacesLabel4 = "Visual Cues Information";
    #endregion

    #region Button Names
    public static string BackString = "Back";
    public static string NextString = "Next";
    #endregion
}
