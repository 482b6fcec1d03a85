/*
 * Runs a server and a client in two separate AppDomains of one process to check that a move
 * started on the client's proxy of a player reaches the server's game. The port and the server's
 * manager pass between callbacks as domain data. The callbacks run in order: server setup, then
 * client connect and move, then a server step that applies and checks the move.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;

using INVITE;
using ION.Meta;

using NUnit.Framework;

using static INVITE.UnitTests.MatchHelper;

namespace NetworkManagerAux.UnitTests
{
    /// <summary>
    /// The server publishes a game over TCP on 127.0.0.1; a client in another AppDomain acts on it
    /// through its proxies.
    /// </summary>
    [TestFixture]
    public class RemotingTest
    {
        [Test]
        public void ClientMovesAPlayerOfTheServersGame()
        {
            // Binding to port 0 lets the operating system choose a free port; the listener is
            // stopped straight away so the server can bind that port.
            var listener = new TcpListener( IPAddress.Loopback, 0 );
            listener.Start();
            var port = ( (IPEndPoint)listener.LocalEndpoint ).Port;
            listener.Stop();

            // Both domains reuse the test domain's setup information so they load the same
            // assemblies.
            var server = AppDomain.CreateDomain( "server", null, AppDomain.CurrentDomain.SetupInformation );
            var client = AppDomain.CreateDomain( "client", null, AppDomain.CurrentDomain.SetupInformation );
            // The callbacks read the port from domain data instead of capturing a local, because
            // DoCallBack runs each delegate inside the other domain.
            server.SetData( "port", port );
            client.SetData( "port", port );

            server.DoCallBack( () =>
            {
                // This builds the two-team game whose team count the client checks below.
                Start( MakeConfiguration( 2, 1 ) );
                var manager = new NetworkManagerServer.NetworkManager( 0, (int)AppDomain.CurrentDomain.GetData( "port" ) );
                Assert.IsTrue( manager.CreateIONConnection() );
                // The manager is kept in domain data so the last callback can close the
                // connection.
                AppDomain.CurrentDomain.SetData( "manager", manager );
            } );
            client.DoCallBack( () =>
            {
                var manager = new NetworkManagerClient.NetworkManager( "127.0.0.1", 0, (int)AppDomain.CurrentDomain.GetData( "port" ), 0 );
                Assert.IsTrue( manager.ConnectWithION() );

                Assert.AreEqual( 2, Game.Instance.Teams.Count() );
                var player = Game.Instance.Players.Single( p => p.Name == "Team 2_Player_1" );
                Assert.AreEqual( "Team 2", player.Team.Name );
                // The move is started through the client's proxy, and the server applies it only
                // at its next Update.
                player.Mover.Start( new MoveTo( player.Team.CampSite ) );
                manager.CloseIONConnection();
            } );
            server.DoCallBack( () =>
            {
                // One step on the server applies the move request sent by the client.
                Simulation.Instance.Update();
                var player = Player( "Team 2_Player_1" );
                Assert.AreSame( player.Team.CampSite, player.Mover.ExecutingAction.TargetSite );
                ( (NetworkManagerServer.NetworkManager)AppDomain.CurrentDomain.GetData( "manager" ) ).CloseIONConnection();
            } );
        }
    }
}
