/*
 * Runs the built host program as a real process and drives it through text commands on its
 * standard input, then checks what it printed. Each test saves a game configuration to the install
 * folder and runs a server script through HostMatch. Some tests also start client processes
 * through Join before that script. HostMatch then collects and deletes the match's event logs.
 * Tests share the install folder's configuration and log folders, so every test removes the files
 * it creates. Join clients are started first and passed to Output only after the server run
 * returns, so the server and its clients run at the same time.
 */
using System;
using System.Diagnostics;
using System.IO;

using INVITE.Configuration;

using NUnit.Framework;

namespace UnityHost.UnitTests
{
    /// <summary>
    /// The program as a user runs it: the host in the install folder, fed commands on its input.
    /// </summary>
    [TestFixture]
    public class HostTest
    {
        /// <summary>
        /// The parent of the test assembly's folder; e.g. a base directory of /x/tests/ gives
        /// /x/tests/.., which GetFullPath turns into /x, where UnityHost.exe, GameConfigurations
        /// and Logs are looked up.
        /// </summary>
        static readonly string InstallFolder = Path.GetFullPath( Path.Combine( AppDomain.CurrentDomain.BaseDirectory, ".." ) );

        /// <summary>
        /// Runs the program with the commands and gives what it printed.
        /// </summary>
        static string Run( string commands )
        {
            // Blocks until the program exits, so the whole command script has been run when this
            // returns.
            return Output( Start( commands ) );
        }

        /// <summary>
        /// Starts the program with the commands on its input; its log goes with what it prints.
        /// </summary>
        static Process Start( string commands )
        {
            // The exe path is passed to sh as $0, so the quoted path stays one argument to mono.
            // The 2>&1 merges the log on standard error into the captured output, and exec makes
            // the started process mono itself rather than a shell waiting on it.
            var start = new ProcessStartInfo( "sh", "-c 'exec mono \"$0\" 2>&1' \"" + Path.Combine( InstallFolder, "UnityHost.exe" ) + "\"" )
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true
            };
            var host = Process.Start( start );
            // All commands are written at once; closing input right after gives the program
            // end-of-file once the script is used up.
            host.StandardInput.Write( commands );
            host.StandardInput.Close();
            return host;
        }

        /// <summary>
        /// Waits for the started program to end and gives what it printed.
        /// </summary>
        static string Output( Process host )
        {
            // The using disposes the process even when the exit assertion below throws.
            using ( host )
            {
                // Reading to the end before waiting means the child never blocks on a full output
                // pipe. ReadToEnd returns once the child closes its output, and the 60-second wait
                // then fails the test if it has not exited.
                var output = host.StandardOutput.ReadToEnd();
                Assert.IsTrue( host.WaitForExit( 60000 ) );
                return output;
            }
        }

        /// <summary>
        /// Starts a second program that joins the test server as the client of that ID, after
        /// that many seconds, then runs the commands.
        /// </summary>
        static Process Join( string clientID, string commands, int delay = 3 )
        {
            // The same two numbers HostMatch types into the server screen are typed here, so the
            // client reaches that server. The delay gives the server time to start first. Commands
            // must end in a newline, since quit is appended. The caller owns the returned process
            // and must pass it to Output after HostMatch to wait on it and dispose it.
            return Start( "wait " + delay + "\ntype 3=50100\ntype 4=50101\ntype 5=" + clientID + "\nclick Join\n" + commands + "quit\n" );
        }

        /// <summary>
        /// Saves a configuration whose teams hold the named agents, null naming a human player;
        /// each player has two hours a day, two wood complete a raft, and players may emote.
        /// </summary>
        static GameConfiguration SaveConfiguration( string name, int days, Action<GameConfiguration> rules, params string[][] teams )
        {
            // Team count comes from the outer array and team size only from the first team, so all
            // teams are taken as the same size; an empty teams array throws on teams[0].
            var config = new GameConfiguration( teams.Length, teams[ 0 ].Length );
            config.NumberDaysUntilEruption = days;
            config.PlayerTimePerDay = 2;
            config.WoodRequiredForRaftCompletion = 2;
            config.MaxWoodRaft = 10;
            config.PrivateResourceName = "Gold";
            config.TeamResourceName = "Wood";
            config.AllowExpressingEmotions = true;
            for ( var team = 0; team < teams.Length; team++ )
            {
                config.SetGoldPerWoodRatioForFinishingPlace( team, 10 );
                for ( var member = 0; member < teams[ team ].Length; member++ )
                {
                    var player = config.GetTeam( team ).Players[ member ];
                    // Every human slot gets "Ann" and an agent gets Bot plus team and member
                    // index; e.g. the agent at team 1, member 0 is Bot10, the name the tests look
                    // for in events and votes.
                    player.Name = teams[ team ][ member ] == null ? "Ann" : "Bot" + team + member;
                    if ( teams[ team ][ member ] == null )
                        continue;
                    // A non-null entry is a class name within INVITE.Agents, e.g. "RandomAgent"
                    // becomes INVITE.Agents.RandomAgent loaded from INVITEAgents.
                    player.controlerType = ControlerType.AgentControler;
                    player.DLLPath = "INVITEAgents";
                    player.ControlerTypeName = "INVITE.Agents." + teams[ team ][ member ];
                }
            }
            // Runs after all defaults so a test can override any of them, e.g.
            // WoodRequiredForRaftCompletion = 10.
            rules( config );
            // The file is named after the match, so HostMatch can pick "name.xml" in the server
            // screen and delete it afterwards.
            config.Serialize( Path.Combine( InstallFolder, "GameConfigurations", name + ".xml" ) );
            return config;
        }

        static void SaveAgentsConfiguration( string name, int days )
        {
            // Two one-player agent teams: RandomAgent is Bot00 and LoserAgent is Bot10.
            SaveConfiguration( name, days, config => { }, new[] { "RandomAgent" }, new[] { "LoserAgent" } );
        }

        /// <summary>
        /// The human's first day: to a resource site, the mini-game, back to camp.
        /// </summary>
        const string HUMAN_DAY = "wait 10 Welcome\nclick Ok\nwait 0.5\nsite ResourceSite1\nwait 15 You have 2 hours\nwait 3\n"
            + "type 1=2\nclick OK\nclick Confirm\nwait 10 You feel tired\nclick Return To Camp\nwait 30 I'm ready for the next day\n"
            + "click I'm ready for the next day\n";

        /// <summary>
        /// Hosts the match of that name on a dedicated server, with the configuration of the same
        /// name; gives what the program printed, then the match's log.
        /// </summary>
        static string HostMatch( string name, string lobby, string play, bool dedicated = true )
        {
            // Lobby commands run before the lobby is shown and LAUNCH is clicked, and play
            // commands run after; quit ends the script. With dedicated false, "click No" is added
            // and the host process itself plays the human slot, which is why the human tests
            // without Join pass false.
            var output = Run( "click Start Server\ntype 2=" + name + "\ntype 9=50100\ntype 11=50101\nclick 13\nclick " + name + ".xml\n"
                + ( dedicated ? "" : "click No\n" ) + "click Ok\nwait 0.5\n"
                + lobby + "show\nclick LAUNCH\nwait 0.5\n" + play + "quit\n" );
            // Deleted only after Run returns, because the program reads the file during the run.
            File.Delete( Path.Combine( InstallFolder, "GameConfigurations", name + ".xml" ) );
            // Only files with Event in their name are appended, after the printed output. Each
            // matching log folder is then deleted, so a later run of the same match name finds no
            // old log to resume from.
            foreach ( var folder in Directory.GetDirectories( Path.Combine( InstallFolder, "Logs" ), "Logs for Game " + name + "_*" ) )
            {
                foreach ( var file in Directory.GetFiles( folder, "*Event*" ) )
                    output += File.ReadAllText( file );
                Directory.Delete( folder, true );
            }
            return output;
        }

        [Test]
        public void AgentsMatchIsHostedPlayedAndLogged()
        {
            // A one-day match, so both day 0 and day 1 appear within the 40-second wait.
            SaveAgentsConfiguration( "HostTestMatch", 1 );

            var output = HostMatch( "HostTestMatch", "", "wait 40\n" );

            StringAssert.Contains( "2 out of 2 clients waiting.", output );
            StringAssert.Contains( "Day: 0\nMatch 1", output );
            StringAssert.Contains( "Day: 1\nMatch 1", output );
            StringAssert.Contains( "EVENT_MINIGAME_ENDED-Bot10", output );
            StringAssert.Contains( "EVENT_MATCH_ENDED", output );
        }

        [Test]
        public void RematchStartsByItself()
        {
            SaveAgentsConfiguration( "HostTestRematch", 1 );

            // The same lobby click precedes a rematch in HumanPlaysTheRematch; the longer wait
            // leaves room for the second match to start.
            var output = HostMatch( "HostTestRematch", "click 2\n", "wait 70\n" );

            StringAssert.Contains( "Starting a Rematch...", output );
            StringAssert.Contains( "Day: 0\nMatch 2", output );
        }

        [Test]
        public void MatchResumesFromItsLog()
        {
            SaveAgentsConfiguration( "HostTestResume", 3 );
            // Named with today's date so it matches HostMatch's "Logs for Game HostTestResume_*"
            // pattern and is deleted after the run.
            var folder = Directory.CreateDirectory( Path.Combine( InstallFolder, "Logs", "Logs for Game HostTestResume_" + DateTime.Now.ToString( "yyyy-MM-dd" ) ) );
            // A prewritten log for the same match ID with one day already gone, so the program
            // offers to resume from it instead of starting at day 0.
            File.WriteAllText( Path.Combine( folder.FullName, "MATCHLOG_HostTestResume_Config&EventLog.txt" ),
                "EVENT_GAME_STARTED-HostTestResume\nEVENT_DAY_FORWARD-2-10.0\nSTATE_GAME\nDaysToEruption-2\nSTATE_TEAM\nTeamName-Team 1\n"
                + "RaftProgress-3/2\nSTATE_PLAYER\nName-Bot00\nWood-3\nGold-5\nTimeActions-2\n\n" );

            var output = HostMatch( "HostTestResume", "", "show\nclick 9\nwait 1\nshow\nwait 90 Start a Rematch\n" );

            StringAssert.Contains( "A log of a match with the same match ID has been found", output );
            StringAssert.Contains( "Day: 1\nMatch 1", output );
            StringAssert.DoesNotContain( "Day: 0\nMatch 1", output, "the match resumes on its second day" );
            StringAssert.Contains( "EVENT_DAY_FORWARD-2-10.0", output, "the log keeps the first part of the match" );
            // Only the log from the prewritten event onward is searched, so its checks cover the
            // resumed match and not the printed screens.
            var log = output.Substring( output.IndexOf( "EVENT_DAY_FORWARD-2-10.0" ) );
            StringAssert.Contains( "EVENT_MATCH_ENDED", log, "the resumed match goes on in its log" );
            // Splitting counts occurrences: n matches give n + 1 pieces, so exactly one
            // day-forward event starting with 1 is expected after the resume.
            Assert.AreEqual( 1, log.Split( new[] { "EVENT_DAY_FORWARD-1" }, StringSplitOptions.None ).Length - 1 );
        }

        [Test]
        public void PlayerWhoLeavesTheLobbyFreesTheSlot()
        {
            // One team of a human slot and an agent, so the lobby waits for one client.
            SaveConfiguration( "HostTestLobby", 1, config => { }, new[] { null, "RandomAgent" } );
            // The first client joins after 3 seconds and quits once it is assigned; the second
            // joins after 8 seconds, so the lobby count goes 1, 0, then 1 again.
            var leaving = Join( "Ann", "wait 10 Assigned Name\nclick QUIT\nwait 1\n" );
            var staying = Join( "Ann", "wait 30 Welcome\n", 8 );

            var output = HostMatch( "HostTestLobby", "wait 10 1 out of 1\nwait 10 0 out of 1\nwait 15 1 out of 1\n", "wait 10\n" );
            // Called only to wait for and dispose the leaving client; its output is not checked.
            Output( leaving );

            StringAssert.Contains( "Welcome", Output( staying ) );
            StringAssert.DoesNotContain( "KeyNotFoundException", output );
        }

        [Test]
        public void HumanPlaysADay()
        {
            // Ten wood for a raft means the two gathered wood cannot finish it, so the match goes
            // on to day 2.
            SaveConfiguration( "HostTestHumanDay", 2, config => config.WoodRequiredForRaftCompletion = 10, new string[] { null } );

            var output = HostMatch( "HostTestHumanDay", "", "wait 10 Welcome\nclick Ok\nwait 0.5\nclick 2\nsite ResourceSite1\nwait 15 You have 2 hours\nwait 3\n"
                + "type 1=1\nclick OK\nwait 0.5\nclick Go Back and Change\ntype 1=2\ntype 4=2\nclick OK\nclick Confirm\nwait 10 You feel tired\n"
                + "click Return To Camp\nwait 30 I'm ready for the next day\nclick I'm ready for the next day\nwait 5 Day 2\n", false );

            StringAssert.Contains( "(sound: ManLaughing)", output );
            StringAssert.Contains( "Attention: you still have 1 hours", output );
            StringAssert.Contains( "You feel tired.", output );
            StringAssert.Contains( "I have collected 2 of Wood", output );
            StringAssert.Contains( "I have collected 0 of Gold", output );
            StringAssert.Contains( "Day 2\n", output );
            // Checked in most human tests, so any "! no control" printed during the script fails
            // the test.
            StringAssert.DoesNotContain( "! no control", output );
        }

        [Test]
        public void HumanVotesSharesTheBonusAndLeaves()
        {
            // With a single player, the human votes for itself and so is elected to share the
            // bonus.
            SaveConfiguration( "HostTestHumanRaft", 3, config => config.DistributionRule = RaftRewardDistributionRule.VoteForBonusLeader, new string[] { null } );

            var output = HostMatch( "HostTestHumanRaft", "", HUMAN_DAY + "wait 10 CAST YOUR VOTE\nclick Ann\nclick CAST YOUR VOTE\nclick Yes.\n"
                + "wait 10 You have been elected to distribute\ntype 4=10\nclick READY.\nwait 10 Score Board\nclick Exit\nwait 5\n", false );

            StringAssert.Contains( "You have been selected to distribute the raft bonus.", output );
            StringAssert.Contains( "Congratulations, you have fled the island!", output );
            // Matches the human giving the whole bonus to itself with "type 4=10": no gold and ten
            // as prize.
            StringAssert.Contains( "ME  Team 1  10 (0 gold + 10 prize)", output );
            StringAssert.DoesNotContain( "! no control", output );
            // Commands are echoed with "> ", so no echoed quit means the program ended before
            // reading it.
            StringAssert.DoesNotContain( "> quit", output, "Exit on the score board ends the program" );
        }

        [Test]
        public void HumanPlaysTheRematch()
        {
            SaveConfiguration( "HostTestHumanRematch", 1, config => { }, new string[] { null } );

            var output = HostMatch( "HostTestHumanRematch", "click 2\n", HUMAN_DAY + "wait 10 Score Board\nwait 90 Welcome\n"
                + HUMAN_DAY.Replace( "type 1=2", "type 4=2" ) + "wait 10 Score Board\n", false );
            // If the rematch text is missing, IndexOf gives -1 and Substring throws, failing the
            // test.
            var rematchStart = output.IndexOf( "Automatically Rematching!" );
            var rematch = output.Substring( rematchStart );
            // Cuts from the first "You feel tired." after the rematch starts, so the escape check
            // looks only at the rematch's ending.
            var rematchEnd = rematch.Substring( rematch.IndexOf( "You feel tired." ) );

            // Remove keeps only the text before the rematch, where the human did escape.
            StringAssert.Contains( "Congratulations, you have fled the island!", output.Remove( rematchStart ) );
            StringAssert.Contains( "Welcome", rematch );
            StringAssert.Contains( "The volcano exploded! You were unable to flee the island.", rematchEnd );
            StringAssert.DoesNotContain( "you have fled", rematchEnd );
            StringAssert.DoesNotContain( "! no control", output );
        }

        [Test]
        public void MatchEndsAtTheEruptionAfterATeamLeaves()
        {
            // The human team escapes on day 1 while LoserAgent's team stays; the match must still
            // run to the eruption, hence the long wait for the score board.
            SaveConfiguration( "HostTestEarlyEscape", 3, config => config.OtherTeamsRaftFeedback = true, new string[] { null }, new[] { "LoserAgent" } );

            var output = HostMatch( "HostTestEarlyEscape", "", HUMAN_DAY + "wait 120 Score Board\n", false );

            StringAssert.IsMatch( @"Team Team 2 - 0/2\n\[\d+:Bot10\]  \[\d+:\?\?\]  \[\d+:\?\?\]", output, "only the rivals' raft is shown" );
            StringAssert.Contains( "Congratulations, you have fled the island!", output );
            StringAssert.Contains( "EVENT_DAY_FORWARD-1", output );
            StringAssert.Contains( "EVENT_MATCH_ENDED", output );
            StringAssert.Contains( "Score Board", output );
        }

        [Test]
        public void HumanLeavesATeammateBehind()
        {
            SaveConfiguration( "HostTestHumanAbandon", 3, config =>
            {
                // Two players with an abandonment rule; the human is elected to choose and leaves
                // Bot01 behind.
                config.UnitsOfWoodFitPlayer = 2;
                config.AbandonmentRule = PlayerAbandonRule.VoteToAbandonHiarchyByWood;
            }, new[] { null, "LoserAgent" } );

            var output = HostMatch( "HostTestHumanAbandon", "", HUMAN_DAY + "wait 40 Choose 1 teammate(s) to be left behind.\nclick Bot01\nclick READY.\n"
                + "wait 10 The following bans are proposed.\n", false );

            StringAssert.Contains( "You have been elected to decide who to leave behind", output );
            StringAssert.Contains( "The following bans are proposed.\nBot01", output );
        }

        [Test]
        public void SecondProcessJoinsAsPlayerAndLeaves()
        {
            // Default dedicated server: the client process plays the human slot and quits after
            // its day, which the server logs as a disconnect.
            SaveConfiguration( "HostTestJoin", 2, config => { }, new[] { null, "RandomAgent" } );
            var client = Join( "Ann", "wait 20 Welcome\nclick Ok\nwait 0.5\nsite ResourceSite1\nwait 15 You have 2 hours\nwait 3\n"
                + "type 1=2\nclick OK\nclick Confirm\nwait 10 You feel tired\n" );

            var output = HostMatch( "HostTestJoin", "wait 10 Change Name to\n", "wait 40\n" );
            var clientOutput = Output( client );

            StringAssert.Contains( "Assigned Name:\nAnn\n", clientOutput );
            StringAssert.Contains( "You feel tired.", clientOutput );
            StringAssert.Contains( "[log] Ann logged in", output );
            StringAssert.Contains( "[log] Player 1 disconnected.", output );
        }

        [Test]
        public void ServerPlayerKeepsItsNameWhenNamesAreRandomized()
        {
            // Two human slots, the second renamed Bob by the rules callback; one is the host's own
            // player and the other is joined by the client.
            SaveConfiguration( "HostTestNames", 1, config => config.GetTeam( 0 ).Players[ 1 ].Name = "Bob", new string[] { null, null } );
            var client = Join( "Cli", "wait 10 Assigned Name\nwait 5\n" );

            var output = HostMatch( "HostTestNames", "wait 10 Change Name to\nclick Randomize Assigned Names\nwait 0.5\n", "", false );
            Output( client );
            // Cuts the lobby text from the randomize click to LAUNCH, so the check sees only the
            // lobby shown after randomizing.
            var lobby = output.Substring( output.IndexOf( "> click Randomize Assigned Names" ) );

            StringAssert.DoesNotContain( "Exception", output );
            // Expects the server player to keep Ann and the client slot's name field to still hold
            // Bob.
            StringAssert.Contains( "Server Player - Ann\nClient (127.0.0.1)\nChange Name to:  [5:*Bob]", lobby.Remove( lobby.IndexOf( "> click LAUNCH" ) ) );
        }

        [Test]
        public void SecondProcessPlaysASimulatedPlayer()
        {
            // The human slot is turned into a simulated controller, yet a joining client still
            // takes it.
            SaveConfiguration( "HostTestSimulated", 2, config => config.GetTeam( 0 ).Players[ 0 ].controlerType = ControlerType.SimulatedControler,
                new[] { null, "RandomAgent" } );
            var client = Join( "Ann", "wait 40 Wait for others\n" );

            HostMatch( "HostTestSimulated", "wait 10 Change Name to\n", "wait 30\n" );
            var clientOutput = Output( client );

            StringAssert.Contains( "Assigned Name:\nAnn\n", clientOutput );
            StringAssert.Contains( "Wait for others", clientOutput );
        }

        [Test]
        public void SecondProcessJoinsAsSpectator()
        {
            // An all-agent config, so the joining client can only watch.
            SaveAgentsConfiguration( "HostTestSpectator", 2 );
            var client = Join( "Spectator", "wait 30 Match 1\n" );

            var output = HostMatch( "HostTestSpectator", "wait 10 Number of Spectators: 1\n", "wait 10\n" );
            var clientOutput = Output( client );

            StringAssert.Contains( "The game is starting.", clientOutput );
            StringAssert.Contains( "Match 1", clientOutput );
            StringAssert.Contains( "Number of Spectators: 1", output );
        }

        [Test]
        public void MainMenuShowsAndExitEnds()
        {
            // Exit ends the program alone; output ends with Bye and no quit is needed.
            var output = Run( "click Exit\n" );

            StringAssert.Contains( "[1:Start Server]", output );
            StringAssert.Contains( "[7:Configure Game]", output );
            StringAssert.EndsWith( "Bye.\n", output );
        }

        [Test]
        public void ConfigurationSavedOverwrittenAndLoadedBack()
        {
            var file = Path.Combine( InstallFolder, "GameConfigurations", "hosttest.xml" );
            // Removed first so the first save does not meet an existing file.
            File.Delete( file );

            var output = Run( "click Configure Game\nclick Create from Template\nclick 2 Players x 2 Strategies Games\n"
                + "click 2x2 Prisoner's Dilemma\nclick Edit players\nclick 21\nclick RandomAgent\nclick Rules\n"
                + "click Save Configuration\nwait 0.3\nshow\ntype 1=hosttest\nclick Save\nclick OK\n"
                + "click Save Configuration\ntype 1=hosttest\nclick Save\nwait 0.3\nclick Yes\nclick OK\nclick Cancel\n"
                + "click Edit Configuration\nclick 1\nclick hosttest.xml\nclick Load\nclick Rules\nclick 1\nclick Edit players\nwait 0.3\nshow\n"
                + "click Cancel\nclick Back\nwait 0.3\nshow\nquit\n" );
            File.Delete( file );

            StringAssert.Contains( "You must specify a name for the file.", output );
            StringAssert.Contains( "The file \"hosttest.xml\" already exists.", output );
            // Only the text after the last "Load Configuration" is checked, so the saved values
            // must come back from the file.
            var loaded = output.Substring( output.LastIndexOf( "Load Configuration" ) );
            StringAssert.Contains( "Type:  [21:RandomAgent]", loaded );
            StringAssert.Contains( "Type:   [15:Sea Shells]", loaded );
            StringAssert.Contains( "[1:Start Server]", loaded );
            StringAssert.DoesNotContain( "! no control", output );
        }

        [Test]
        public void LoadedConfigurationKeepsItsRulesWhenSaved()
        {
            // Two non-default rules are written, loaded through the editor, saved over the same
            // file, and read back.
            SaveConfiguration( "hosttestrules", 1, config =>
            {
                config.UnitsOfWoodFitPlayer = 2;
                config.DistributionRule = RaftRewardDistributionRule.VoteForBonusLeader;
            }, new string[] { null } );
            var file = Path.Combine( InstallFolder, "GameConfigurations", "hosttestrules.xml" );

            Run( "click Configure Game\nclick Edit Configuration\nclick 1\nclick hosttestrules.xml\nclick Load\nclick Rules\n"
                + "click Save Configuration\ntype 1=hosttestrules\nclick Save\nwait 0.3\nclick Yes\nclick OK\nquit\n" );
            var saved = GameConfiguration.FromXMLFile( file );
            File.Delete( file );

            Assert.AreEqual( 2, saved.UnitsOfWoodFitPlayer );
            Assert.AreEqual( RaftRewardDistributionRule.VoteForBonusLeader, saved.DistributionRule );
        }

        [Test]
        public void PortThatIsNoNumberGoesToTheErrorScreen()
        {
            // The same field HostMatch fills with a number gets letters, and the parse failure is
            // expected in the output.
            var output = Run( "click Start Server\ntype 9=abc\nclick Ok\nwait 0.5\nquit\n" );

            StringAssert.Contains( "System.FormatException : Input string was not in a correct format.", output );
        }

        [Test]
        public void HelpButtonShowsItsText()
        {
            // Uses a new configuration, so the default resource name (Gold) is expected among the
            // rules.
            var output = Run( "click Configure Game\nclick New Configuration\nclick 8\nwait 0.3\nclick Rules\nwait 0.3\nquit\n" );

            StringAssert.Contains( "How many teams play the match.", output );
            StringAssert.Contains( "Type:   [15:Gold]", output );
        }
    }
}
