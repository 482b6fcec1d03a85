using System;
using System.Diagnostics;
using System.IO;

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
