using System;
using System.IO;
using System.Linq;

using INVITE;
using INVITE.Configuration;
using INVITE.Log;
using ION.Meta;

namespace INVITE.UnitTests
{
    /// <summary>
    /// Builds and steps matches as the game's scripts do, each match in an AppDomain of its own
    /// (Game.Initialize runs once per domain).
    /// </summary>
    public static class MatchHelper
    {
        /// <summary>
        /// Runs the specified test in a new AppDomain. The domain stays loaded: under Mono, a new
        /// domain that builds the game after another one was unloaded aborts the runtime. (Floats
        /// are compared as whole numbers there: NUnit's float comparison fails at random in them.)
        /// </summary>
        public static void InNewDomain( CrossAppDomainDelegate test )
        {
            AppDomain.CreateDomain( "match", null, AppDomain.CurrentDomain.SetupInformation ).DoCallBack( test );
        }

        /// <summary>
        /// A configuration of human players, as the configuration menu makes it.
        /// </summary>
        public static GameConfiguration MakeConfiguration( int teams, int players )
        {
            var config = new GameConfiguration( teams, players );
            config.NumberDaysUntilEruption = 3;
            config.PlayerTimePerDay = 4;
            config.WoodRequiredForRaftCompletion = 4;
            config.MaxWoodRaft = 6;
            config.WoodPerTimeUnit = 1;
            config.GoldPerTimeUnit = 2;
            for ( var i = 0; i < teams; i++ )
                config.SetGoldPerWoodRatioForFinishingPlace( i, 10 - i );
            return config;
        }

        /// <summary>
        /// The Agents folder of the install folder, beside the tests' folder.
        /// </summary>
        public static string AgentsFolder
        {
            get { return Path.GetFullPath( Path.Combine( AppDomain.CurrentDomain.BaseDirectory, "..", "Agents" ) ) + Path.DirectorySeparatorChar; }
        }

        /// <summary>
        /// Initializes the game in this domain, with one resource site for all teams and the match
        /// log started, as the level does on the server.
        /// </summary>
        public static Game Start( GameConfiguration config )
        {
            Directory.SetCurrentDirectory( Directory.CreateDirectory( Path.Combine( Path.GetTempPath(), Path.GetRandomFileName() ) ).FullName );
            Game.Instance.Initialize( config, AgentsFolder );
            Game.Instance.CreateResourceSite( Game.Instance.Teams, "ResourceSite1" );
            LogManager.Instance.StartLogManager();
            Update();
            return Game.Instance;
        }

        /// <summary>
        /// Gets the player with the specified name.
        /// </summary>
        public static IPlayer Player( string name )
        {
            return Game.Instance.Players.Single( player => player.Name == name );
        }

        /// <summary>
        /// Gets the resource site.
        /// </summary>
        public static IResourceSite FirstResourceSite
        {
            get { return Island.Instance.Descendants.OfType<IResourceSite>().First(); }
        }

        /// <summary>
        /// Runs simulation steps; a player whose move has started arrives at once, as the avatar
        /// does when it reaches the site (its locale is set and its mover stopped).
        /// </summary>
        public static void Update( int steps = 1 )
        {
            for ( var i = 0; i < steps; i++ )
            {
                Simulation.Instance.Update();
                foreach ( var player in Game.Instance.Players.Where( player => player.Mover.ExecutingAction != null ) )
                {
                    player.Locale.SetValue( player.Mover.ExecutingAction.TargetSite );
                    player.Mover.Stop();
                }
            }
        }

        /// <summary>
        /// Walks the player to the specified site.
        /// </summary>
        public static void MoveTo( IPlayer player, ISite site )
        {
            player.Mover.Start( new MoveTo( site ) );
            Update( 3 );
        }

        /// <summary>
        /// Plays a mini-game at the site where the player stands, until the mini-game player stops.
        /// </summary>
        public static void Play( IPlayer player, uint wood, uint gold )
        {
            player.MiniGamePlayer.Start( new MiniGame( wood, gold, 0 ) );
            Update( 5 );
        }

        /// <summary>
        /// Spends the day of every player who has time left (wood and gold must fill it) and
        /// brings them back to camp, then readies them for the next day.
        /// </summary>
        public static void PlayDay( uint wood, uint gold )
        {
            foreach ( var player in Game.Instance.Players.ToList() )
            {
                MoveTo( player, FirstResourceSite );
                if ( player.TimeLeftToday.Value > 0 )
                    Play( player, wood, gold );
                MoveTo( player, player.Team.CampSite );
            }
            Update( 2 );
            foreach ( var player in Game.Instance.Players.ToList() )
                player.IsReadyToStartDay.Value = true;
            Update( 2 );
        }
    }
}
