// The host program of the Unity stand-in: not Unity. It does the Unity player's part and no more:
// builds the scenes' objects (Scenes.cs), runs the frames in real time, prints the GUI as text when
// it changes and reads commands from standard input.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Threading;
using UnityEngine;

namespace UnityHost
{
    public static class Program
    {
        const int FRAME_MILLISECONDS = 33;

        /// <summary>
        /// The text that the GUI is awaited to show, by a "wait seconds text" command.
        /// </summary>
        static string awaitedText;

        const string HELP = "commands: click N|text, type N|text=value, key Escape|O|PageUp|PageDown|Mouse0, "
            + "site name (click it to walk there), wait seconds [text], show, help, quit";

        public static void Main( string[] args )
        {
            // The game finds its folders (Agents, MiniGames, Logs, GameConfigurations) beside the program.
            Directory.SetCurrentDirectory( AppDomain.CurrentDomain.BaseDirectory );
            Scenes.Register();

            var commands = new BlockingCollection<string>();
            new Thread( () =>
            {
                string line;
                while ( ( line = Console.In.ReadLine() ) != null )
                    commands.Add( line );
                commands.CompleteAdding();
            } ) { IsBackground = true }.Start();

            Engine.Start();
            string printed = null;
            var awaiting = false;
            var waitUntil = DateTime.MinValue;
            while ( !Engine.QuitRequested )
            {
                Engine.RunFrame();
                if ( Engine.Frame != printed )
                {
                    printed = Engine.Frame;
                    Show( printed );
                }
                if ( awaiting && Engine.CommandOutcome != null )
                {
                    awaiting = false;
                    if ( Engine.CommandOutcome.Length > 0 )
                        Console.WriteLine( "! " + Engine.CommandOutcome );
                }
                string command;
                if ( awaitedText != null && printed.Contains( awaitedText ) )
                {
                    awaitedText = null;
                    waitUntil = DateTime.MinValue;
                }
                if ( !awaiting && DateTime.Now >= waitUntil )
                {
                    if ( commands.TryTake( out command ) )
                        awaiting = Run( command.Trim(), printed, ref waitUntil );
                    else if ( commands.IsCompleted )
                        Application.Quit();
                }
                Thread.Sleep( FRAME_MILLISECONDS );
            }
            Console.WriteLine( "Bye." );
            Console.Out.Flush();
            Engine.SendToAll( "OnApplicationQuit", false );
        }

        static void Show( string frame )
        {
            Console.WriteLine( "------------------------------------------------------------" );
            Console.Write( frame );
            Console.Out.Flush();
        }

        /// <summary>
        /// Runs a command; tells whether it waits for the next frame's GUI.
        /// </summary>
        static bool Run( string command, string frame, ref DateTime waitUntil )
        {
            if ( command.Length == 0 || command.StartsWith( "#" ) )
                return false;
            Console.WriteLine( "> " + command );
            var split = command.IndexOf( ' ' );
            var verb = split < 0 ? command : command.Substring( 0, split );
            var argument = split < 0 ? "" : command.Substring( split + 1 ).Trim();
            switch ( verb )
            {
                case "click":
                case "type":
                    Engine.Command( verb + " " + argument );
                    return true;
                case "key":
                    KeyCode key;
                    if ( Enum.TryParse( argument, true, out key ) )
                        Engine.PressKey( key );
                    else
                        Console.WriteLine( "! no key " + argument );
                    return false;
                case "site":
                    if ( !Engine.Click( argument ) )
                        Console.WriteLine( "! no site " + argument );
                    return false;
                case "wait":
                    // "wait 5" waits 5 seconds; "wait 5 text" waits until the GUI shows the text, 5 seconds at most.
                    var words = argument.Split( new[] { ' ' }, 2 );
                    float seconds;
                    waitUntil = DateTime.Now.AddSeconds( float.TryParse( words[ 0 ], out seconds ) ? seconds : 1 );
                    awaitedText = words.Length > 1 ? words[ 1 ] : null;
                    return false;
                case "show":
                    Show( frame );
                    return false;
                case "quit":
                    Application.Quit();
                    return false;
                default:
                    Console.WriteLine( HELP );
                    return false;
            }
        }
    }
}
