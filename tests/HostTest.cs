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
        static readonly string InstallFolder = Path.GetFullPath( Path.Combine( AppDomain.CurrentDomain.BaseDirectory, ".." ) );

        /// <summary>
        /// Runs the program with the commands and gives what it printed.
        /// </summary>
        static string Run( string commands )
        {
            var start = new ProcessStartInfo( "mono", Path.Combine( InstallFolder, "UnityHost.exe" ) )
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };
            using ( var host = Process.Start( start ) )
            {
                host.ErrorDataReceived += ( sender, line ) => { };
                host.BeginErrorReadLine();
                host.StandardInput.Write( commands );
                host.StandardInput.Close();
                var output = host.StandardOutput.ReadToEnd();
                Assert.IsTrue( host.WaitForExit( 60000 ) );
                return output;
            }
        }

        /// <summary>
        /// Saves a configuration of a RandomAgent and a LoserAgent, each in a team of its own.
        /// </summary>
        static void SaveAgentsConfiguration( string name, int days )
        {
            var config = new GameConfiguration( 2, 1 );
            config.NumberDaysUntilEruption = days;
            config.PlayerTimePerDay = 2;
            config.WoodRequiredForRaftCompletion = 2;
            config.MaxWoodRaft = 10;
            config.PrivateResourceName = "Gold";
            config.TeamResourceName = "Wood";
            var agents = new[] { "INVITE.Agents.RandomAgent", "INVITE.Agents.LoserAgent" };
            for ( var team = 0; team < 2; team++ )
            {
                var player = config.GetTeam( team ).Players[ 0 ];
                player.controlerType = ControlerType.AgentControler;
                player.DLLPath = "INVITEAgents";
                player.ControlerTypeName = agents[ team ];
            }
            config.Serialize( Path.Combine( InstallFolder, "GameConfigurations", name + ".xml" ) );
        }

        /// <summary>
        /// Hosts the match of that name on a dedicated server, with the configuration of the same
        /// name; gives what the program printed, then the match's log.
        /// </summary>
        static string HostMatch( string name, string lobby, string play )
        {
            var output = Run( "click Start Server\ntype 2=" + name + "\ntype 9=50100\ntype 11=50101\nclick 13\nclick " + name + ".xml\nclick Ok\nwait 0.5\n"
                + lobby + "show\nclick LAUNCH\nwait 0.5\n" + play + "quit\n" );
            File.Delete( Path.Combine( InstallFolder, "GameConfigurations", name + ".xml" ) );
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
            SaveAgentsConfiguration( "HostTestMatch", 1 );

            var output = HostMatch( "HostTestMatch", "", "wait 40\n" );

            StringAssert.Contains( "2 out of 2 clients waiting.", output );
            StringAssert.Contains( "Day: 0\nMatch 1", output );
            StringAssert.Contains( "Day: 1\nMatch 1", output );
            StringAssert.Contains( "EVENT_MINIGAME_ENDED-Team 2_Player_1", output );
            StringAssert.Contains( "EVENT_MATCH_ENDED", output );
        }

        [Test]
        public void RematchStartsByItself()
        {
            SaveAgentsConfiguration( "HostTestRematch", 1 );

            var output = HostMatch( "HostTestRematch", "click 2\n", "wait 70\n" );

            StringAssert.Contains( "Starting a Rematch...", output );
            StringAssert.Contains( "Day: 0\nMatch 2", output );
        }

        [Test]
        public void MatchResumesFromItsLog()
        {
            SaveAgentsConfiguration( "HostTestResume", 3 );
            var folder = Directory.CreateDirectory( Path.Combine( InstallFolder, "Logs", "Logs for Game HostTestResume_x" ) );
            File.WriteAllText( Path.Combine( folder.FullName, "MATCHLOG_HostTestResume_Config&EventLog.txt" ),
                "EVENT_GAME_STARTED-HostTestResume\nEVENT_DAY_FORWARD-1-10.0\nSTATE_GAME\nDaysToEruption-1\nSTATE_TEAM\nTeamName-Team 1\n"
                + "RaftProgress-3/2\nSTATE_PLAYER\nName-Team 1_Player_1\nWood-3\nGold-5\nTimeActions-2\n\n" );

            var output = HostMatch( "HostTestResume", "", "show\nclick 9\nwait 1\nshow\n" );

            StringAssert.Contains( "A log of a match with the same match ID has been found", output );
            StringAssert.Contains( "Day: 2\nMatch 1", output );
        }

        [Test]
        public void MainMenuShowsAndExitEnds()
        {
            var output = Run( "click Exit\n" );

            StringAssert.Contains( "[1:Start Server]", output );
            StringAssert.Contains( "[7:Configure Game]", output );
            StringAssert.EndsWith( "Bye.\n", output );
        }

        [Test]
        public void ConfigurationSavedOverwrittenAndLoadedBack()
        {
            var file = Path.Combine( InstallFolder, "GameConfigurations", "hosttest.xml" );
            File.Delete( file );

            var output = Run( "click Configure Game\nclick Create from Template\nclick 2 Players x 2 Strategies Games\n"
                + "click 2x2 Prisoner's Dilemma\nclick Edit players\nclick 21\nclick RandomAgent\n"
                + "click Save Configuration\nwait 0.3\nshow\ntype 1=hosttest\nclick Save\nclick OK\n"
                + "click Save Configuration\ntype 1=hosttest\nclick Save\nwait 0.3\nclick Yes\nclick OK\nclick Cancel\n"
                + "click Edit Configuration\nclick Load\nclick Edit players\nwait 0.3\nshow\nclick Cancel\nclick Back\nwait 0.3\nshow\nquit\n" );
            File.Delete( file );

            StringAssert.Contains( "You must specify a name for the file.", output );
            StringAssert.Contains( "The file \"hosttest.xml\" already exists.", output );
            var loaded = output.Substring( output.LastIndexOf( "Load Configuration" ) );
            StringAssert.Contains( "Type:  [21:RandomAgent]", loaded );
            StringAssert.Contains( "[1:Start Server]", loaded );
            StringAssert.DoesNotContain( "! no control", output );
        }

        [Test]
        public void HelpButtonShowsItsText()
        {
            var output = Run( "click Configure Game\nclick New Configuration\nclick 8\nwait 0.3\nquit\n" );

            StringAssert.Contains( "How many teams play the match.", output );
        }
    }
}
