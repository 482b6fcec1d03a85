// Stand-in for the Unity engine's UnityEngine library (see Object.cs): Unity's legacy networking,
// between processes over TCP on this machine's loopback address. The server relays what its
// clients send to each other, and keeps the buffered calls and instantiations for later joiners.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;

namespace UnityEngine
{
    public enum RPCMode { Server = 0, Others = 1, OthersBuffered = 5, All = 2, AllBuffered = 6 }

    public enum NetworkConnectionError { NoError = 0, CreateSocketOrThreadFailure = -3, ConnectionFailed = 15 }

    public enum NetworkDisconnection { LostConnection = 20, Disconnected = 19 }

    /// <summary>
    /// A peer: 0 is the server, its clients count from 1.
    /// </summary>
    public struct NetworkPlayer
    {
        internal int index;

        internal NetworkPlayer( int index )
        {
            this.index = index;
        }

        /// <summary>
        /// Every peer reports the loopback address and port 0 here, unlike Unity, which gives each
        /// peer's own address and port.
        /// </summary>
        public string ipAddress { get { return "127.0.0.1"; } }
        public string externalIP { get { return ipAddress; } }
        public int externalPort { get { return 0; } }
        public string guid { get { return index.ToString(); } }

        public static bool operator ==( NetworkPlayer a, NetworkPlayer b ) { return a.index == b.index; }
        public static bool operator !=( NetworkPlayer a, NetworkPlayer b ) { return a.index != b.index; }
        public override bool Equals( object other ) { return other is NetworkPlayer && ( (NetworkPlayer)other ).index == index; }
        public override int GetHashCode() { return index; }
        public override string ToString() { return index.ToString(); }
    }

    public struct NetworkViewID
    {
        internal int id;
    }

    public struct NetworkMessageInfo
    {
        public NetworkPlayer sender { get; internal set; }
        public NetworkView networkView { get; internal set; }
    }

    /// <summary>
    /// Calls the [RPC] methods of the scripts of its object, here and on the peers.
    /// </summary>
    public sealed class NetworkView : Behaviour
    {
        internal NetworkPlayer owner;

        /// <summary>
        /// The same on every peer: objects of a scene are numbered in the order the scene makes
        /// them, instantiated ones by their owner.
        /// </summary>
        public NetworkViewID viewID { get; internal set; }

        public NetworkView()
        {
            viewID = new NetworkViewID { id = ++Network.sceneViewID };
        }

        public bool isMine { get { return owner == Network.player; } }

        public void RPC( string name, RPCMode mode, params object[] args )
        {
            Network.Send( this, "M" + (int)mode, name, args );
        }

        public void RPC( string name, NetworkPlayer target, params object[] args )
        {
            Network.Send( this, "P" + target.index, name, args );
        }

        /// <summary>
        /// Calls the [RPC] methods of that name of every script of the object, enabled or not.
        /// </summary>
        internal void Invoke( string name, NetworkPlayer sender, object[] args )
        {
            foreach ( var behaviour in gameObject.components.OfType<MonoBehaviour>().ToList() )
            {
                var method = Engine.Find( behaviour.GetType(), name );
                if ( method == null || method.GetCustomAttributes( typeof( RPC ), true ).Length == 0 )
                    continue;
                var values = method.GetParameters().Length > args.Length
                    ? args.Concat( new object[] { new NetworkMessageInfo { sender = sender, networkView = this } } ).ToArray()
                    : args;
                try
                {
                    method.Invoke( behaviour, values );
                }
                catch ( TargetInvocationException exception )
                {
                    Debug.LogError( exception.InnerException );
                }
            }
        }
    }

    public static class Network
    {
        /// <summary>
        /// A connection to another process: the server's to a client, or a client's to its server.
        /// </summary>
        sealed class Peer
        {
            public int index;
            public TcpClient client;
            public StreamWriter writer;
        }

        static readonly List<Peer> peers = new List<Peer>();
        static readonly ConcurrentQueue<string[]> inbox = new ConcurrentQueue<string[]>();
        static readonly List<string[]> buffered = new List<string[]>();
        static TcpListener listener;
        static int nextPlayer;
        static int instantiated;
        internal static int sceneViewID;

        public static bool isServer { get; private set; }
        public static bool isClient { get; private set; }
        public static NetworkPlayer player { get; private set; }

        public static NetworkPlayer[] connections
        {
            get
            {
                lock ( peers )
                    return peers.Select( peer => new NetworkPlayer( peer.index ) ).ToArray();
            }
        }

        public static bool HavePublicAddress()
        {
            // This is always false here; Unity checks whether this machine has a public address.
            return false;
        }

        /// <summary>
        /// Listens for clients on the port of this machine's loopback address.
        /// </summary>
        public static NetworkConnectionError InitializeServer( int connections, int listenPort, bool useNat )
        {
            // The connection limit and useNat are ignored, so any number of clients may join,
            // whereas Unity refuses clients past the limit.
            try
            {
                listener = new TcpListener( IPAddress.Loopback, listenPort );
                listener.Start();
            }
            catch ( SocketException )
            {
                listener = null;
                return NetworkConnectionError.CreateSocketOrThreadFailure;
            }
            isServer = true;
            player = new NetworkPlayer( 0 );
            nextPlayer = 1;
            var server = listener;
            new Thread( () => Accept( server ) ) { IsBackground = true }.Start();
            return NetworkConnectionError.NoError;
        }

        static void Accept( TcpListener server )
        {
            try
            {
                while ( true )
                {
                    var client = server.AcceptTcpClient();
                    lock ( peers )
                    {
                        var peer = new Peer { index = nextPlayer++, client = client, writer = new StreamWriter( client.GetStream(), new UTF8Encoding( false ) ) };
                        peers.Add( peer );
                        Write( peer, new[] { "HELLO", peer.index.ToString() } );
                        foreach ( var message in buffered )
                            Write( peer, message );
                        inbox.Enqueue( new[] { "JOINED", peer.index.ToString() } );
                        var reader = new StreamReader( client.GetStream(), Encoding.UTF8 );
                        new Thread( () => Read( peer, reader ) ) { IsBackground = true }.Start();
                    }
                }
            }
            catch ( Exception )
            {
                // the listener has been stopped
            }
        }

        /// <summary>
        /// Connects to a server on this machine; other addresses are refused.
        /// </summary>
        public static NetworkConnectionError Connect( string IP, int remotePort )
        {
            IPAddress address;
            if ( !IPAddress.TryParse( IP == "localhost" ? "127.0.0.1" : IP, out address ) || !IPAddress.IsLoopback( address ) )
                return NetworkConnectionError.ConnectionFailed;
            try
            {
                // This blocks until the server's greeting line arrives, whereas Unity's Connect
                // returns at once; a failure here shows only in the return value, with no
                // OnFailedToConnect message.
                var client = new TcpClient();
                client.Connect( address, remotePort );
                var reader = new StreamReader( client.GetStream(), Encoding.UTF8 );
                var hello = reader.ReadLine().Split( '\t' );
                var peer = new Peer { index = 0, client = client, writer = new StreamWriter( client.GetStream(), new UTF8Encoding( false ) ) };
                lock ( peers )
                    peers.Add( peer );
                player = new NetworkPlayer( int.Parse( hello[ 1 ] ) );
                isClient = true;
                new Thread( () => Read( peer, reader ) ) { IsBackground = true }.Start();
                inbox.Enqueue( new[] { "CONNECTED" } );
                return NetworkConnectionError.NoError;
            }
            catch ( Exception )
            {
                return NetworkConnectionError.ConnectionFailed;
            }
        }

        static void Read( Peer peer, StreamReader reader )
        {
            try
            {
                string line;
                while ( ( line = reader.ReadLine() ) != null )
                    inbox.Enqueue( line.Split( '\t' ) );
            }
            catch ( Exception )
            {
            }
            inbox.Enqueue( new[] { "LEFT", peer.index.ToString() } );
        }

        static void Write( Peer peer, string[] message )
        {
            try
            {
                lock ( peer )
                {
                    peer.writer.WriteLine( string.Join( "\t", message ) );
                    peer.writer.Flush();
                }
            }
            catch ( Exception )
            {
                // the reader sees the connection go
            }
        }

        /// <summary>
        /// Sends to the connected peers that the filter lets through.
        /// </summary>
        static void SendTo( Func<int, bool> filter, string[] message )
        {
            Peer[] targets;
            lock ( peers )
                targets = peers.Where( peer => filter( peer.index ) ).ToArray();
            foreach ( var peer in targets )
                Write( peer, message );
        }

        /// <summary>
        /// Sends to every connected peer but one: a client's only peer is its server.
        /// </summary>
        static void SendToOthers( int except, string[] message )
        {
            SendTo( index => index != except, message );
        }

        public static void Disconnect()
        {
            // Unlike Unity, disconnecting sends no OnDisconnectedFromServer or
            // OnPlayerDisconnected here, because the reader threads' LEFT messages find the peer
            // list already cleared and are dropped.
            if ( listener != null )
                listener.Stop();
            listener = null;
            lock ( peers )
            {
                foreach ( var peer in peers )
                    peer.client.Close();
                peers.Clear();
            }
            buffered.Clear();
            isServer = false;
            isClient = false;
        }

        public static void CloseConnection( NetworkPlayer target, bool sendDisconnectionNotification )
        {
            // sendDisconnectionNotification is ignored, so the client learns of the close only
            // when its connection drops, and it then gets LostConnection.
            lock ( peers )
                foreach ( var peer in peers.Where( peer => peer.index == target.index ) )
                    peer.client.Close();
        }

        /// <summary>
        /// Forgets the buffered calls that the player sent.
        /// </summary>
        public static void RemoveRPCs( NetworkPlayer playerToRemove )
        {
            buffered.RemoveAll( message => message[ 0 ] == "RPC" && message[ 1 ] == playerToRemove.index.ToString() );
        }

        /// <summary>
        /// Destroys here the objects that the player instantiated.
        /// </summary>
        public static void DestroyPlayerObjects( NetworkPlayer playerToDestroy )
        {
            foreach ( var view in Engine.Objects.SelectMany( gameObject => gameObject.components.OfType<NetworkView>() ).Where( view => view.owner == playerToDestroy && view.viewID.id > 100000 ).ToList() )
                Object.Destroy( view.gameObject );
            buffered.RemoveAll( message => message[ 0 ] == "INST" && message[ 1 ] == playerToDestroy.index.ToString() );
        }

        /// <summary>
        /// Builds the prefab's object, tells its scripts at once, and has the peers build it too.
        /// </summary>
        public static Object Instantiate( Object prefab, Vector3 position, Quaternion rotation, int group )
        {
            // Rotation and group are not sent, so every peer, this one included, builds the object
            // with Quaternion.identity, unlike Unity.
            var id = ( player.index + 1 ) * 100000 + ++instantiated;
            var message = new[] { "INST", player.index.ToString(), prefab.name, id.ToString(), Number( position.x ), Number( position.y ), Number( position.z ) };
            var gameObject = Build( message );
            if ( isServer )
                buffered.Add( message );
            SendToOthers( player.index, message );
            return gameObject;
        }

        static string Number( float value )
        {
            return value.ToString( "R", CultureInfo.InvariantCulture );
        }

        static GameObject Build( string[] message )
        {
            var position = new Vector3( float.Parse( message[ 4 ], CultureInfo.InvariantCulture ), float.Parse( message[ 5 ], CultureInfo.InvariantCulture ),
                float.Parse( message[ 6 ], CultureInfo.InvariantCulture ) );
            var counter = sceneViewID;
            var gameObject = (GameObject)Object.Instantiate( Resources.Load( message[ 2 ] ), position, Quaternion.identity );
            sceneViewID = counter;
            var sender = new NetworkPlayer( int.Parse( message[ 1 ] ) );
            var view = gameObject.GetComponent<NetworkView>();
            if ( view != null )
            {
                view.owner = sender;
                view.viewID = new NetworkViewID { id = int.Parse( message[ 3 ] ) };
            }
            var info = new NetworkMessageInfo { sender = sender, networkView = view };
            foreach ( var behaviour in gameObject.components.OfType<MonoBehaviour>().ToList() )
                Engine.Send( behaviour, "OnNetworkInstantiate", info );
            return gameObject;
        }

        /// <summary>
        /// Sends a call: here, and to the peers it is for.
        /// </summary>
        internal static void Send( NetworkView view, string target, string name, object[] args )
        {
            var message = new[] { "RPC", player.index.ToString(), view.viewID.id.ToString(), target, name }.Concat( args.Select( Encode ) ).ToArray();
            if ( isServer )
            {
                Relay( message, view, args );
                return;
            }
            if ( ForHere( target ) )
                view.Invoke( name, player, args );
            if ( target != "P" + player.index )
                SendToOthers( player.index, message );
        }

        /// <summary>
        /// Whether a call of that target runs on the peer that sends it.
        /// </summary>
        static bool ForHere( string target )
        {
            if ( target[ 0 ] == 'P' )
                return int.Parse( target.Substring( 1 ) ) == player.index;
            var mode = (RPCMode)int.Parse( target.Substring( 1 ) );
            return mode == RPCMode.All || mode == RPCMode.AllBuffered || ( mode == RPCMode.Server && isServer );
        }

        /// <summary>
        /// The server runs a call meant for it and passes it on to the clients it is meant for.
        /// </summary>
        static void Relay( string[] message, NetworkView view, object[] args )
        {
            var sender = int.Parse( message[ 1 ] );
            var target = message[ 3 ];
            var runHere = target[ 0 ] == 'P' ? target == "P0" : ( sender != 0 || ForHere( target ) );
            if ( runHere && view != null )
                view.Invoke( message[ 4 ], new NetworkPlayer( sender ), args );
            if ( target[ 0 ] == 'P' )
            {
                var to = int.Parse( target.Substring( 1 ) );
                if ( to != 0 )
                    SendTo( index => index == to, message );
                return;
            }
            var mode = (RPCMode)int.Parse( target.Substring( 1 ) );
            if ( mode == RPCMode.Server )
                return;
            if ( mode == RPCMode.AllBuffered || mode == RPCMode.OthersBuffered )
                buffered.Add( message );
            SendToOthers( sender, message );
        }

        static string Encode( object arg )
        {
            // Only NetworkPlayer, int, bool and string can travel; any other argument, such as a
            // float or Vector3 that Unity's RPCs accept, fails the string cast with an
            // InvalidCastException.
            if ( arg is NetworkPlayer )
                return "p" + ( (NetworkPlayer)arg ).index;
            if ( arg is int )
                return "i" + arg;
            if ( arg is bool )
                return (bool)arg ? "b1" : "b0";
            return "s" + Convert.ToBase64String( Encoding.UTF8.GetBytes( (string)arg ) );
        }

        static object Decode( string arg )
        {
            switch ( arg[ 0 ] )
            {
                case 'p': return new NetworkPlayer( int.Parse( arg.Substring( 1 ) ) );
                case 'i': return int.Parse( arg.Substring( 1 ) );
                case 'b': return arg == "b1";
                default: return Encoding.UTF8.GetString( Convert.FromBase64String( arg.Substring( 1 ) ) );
            }
        }

        static NetworkView View( int id )
        {
            return Engine.Objects.SelectMany( gameObject => gameObject.components.OfType<NetworkView>() ).FirstOrDefault( view => view.viewID.id == id && !view.destroyed );
        }

        /// <summary>
        /// Handles what the peers sent, until a scene is to load.
        /// </summary>
        internal static void Poll()
        {
            string[] message;
            while ( !Engine.Loading && inbox.TryDequeue( out message ) )
            {
                switch ( message[ 0 ] )
                {
                    case "CONNECTED":
                        Engine.SendToAll( "OnConnectedToServer", false );
                        break;
                    case "JOINED":
                        Engine.SendToAll( "OnPlayerConnected", false, new NetworkPlayer( int.Parse( message[ 1 ] ) ) );
                        break;
                    case "LEFT":
                        Left( int.Parse( message[ 1 ] ) );
                        break;
                    case "INST":
                        Build( message );
                        if ( isServer )
                        {
                            buffered.Add( message );
                            SendToOthers( int.Parse( message[ 1 ] ), message );
                        }
                        break;
                    case "RPC":
                        var view = View( int.Parse( message[ 2 ] ) );
                        var args = message.Skip( 5 ).Select( Decode ).ToArray();
                        if ( isServer )
                            Relay( message, view, args );
                        else if ( view != null )
                            view.Invoke( message[ 4 ], new NetworkPlayer( int.Parse( message[ 1 ] ) ), args );
                        if ( view == null )
                            Debug.LogWarning( "View ID " + message[ 2 ] + " not found for " + message[ 4 ] );
                        break;
                }
            }
        }

        static void Left( int index )
        {
            lock ( peers )
            {
                if ( !peers.Any( peer => peer.index == index ) )
                    return;
                peers.RemoveAll( peer => peer.index == index );
            }
            if ( isServer )
                Engine.SendToAll( "OnPlayerDisconnected", false, new NetworkPlayer( index ) );
            else if ( isClient )
            {
                isClient = false;
                Engine.SendToAll( "OnDisconnectedFromServer", false, NetworkDisconnection.LostConnection );
            }
        }
    }
}
