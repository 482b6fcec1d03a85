// Stand-in for the Unity engine's UnityEngine library (see Object.cs): Unity's legacy networking.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public enum RPCMode { Server = 0, Others = 1, OthersBuffered = 5, All = 2, AllBuffered = 6 }

    public enum NetworkConnectionError { NoError = 0, CreateSocketOrThreadFailure = -3, ConnectionFailed = 15 }

    public enum NetworkDisconnection { LostConnection = 20, Disconnected = 19 }

    /// <summary>
    /// A peer: 0 is the server.
    /// </summary>
    public struct NetworkPlayer
    {
        internal int index;

        internal NetworkPlayer( int index )
        {
            this.index = index;
        }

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
    /// Sends remote procedure calls to the scripts of its object on the peers.
    /// </summary>
    public sealed class NetworkView : Behaviour
    {
        internal NetworkPlayer owner;

        public NetworkViewID viewID { get; internal set; }

        public bool isMine { get { return owner == Network.player; } }

        public void RPC( string name, RPCMode mode, params object[] args )
        {
            if ( mode != RPCMode.Others && mode != RPCMode.OthersBuffered && ( mode != RPCMode.Server || Network.isServer ) )
                Invoke( name, Network.player, args );
        }

        public void RPC( string name, NetworkPlayer target, params object[] args )
        {
            if ( target == Network.player )
                Invoke( name, Network.player, args );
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
                var parameters = method.GetParameters();
                var values = parameters.Length > args.Length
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
        static int lastViewID;

        public static bool isServer { get; private set; }
        public static bool isClient { get; private set; }
        public static NetworkPlayer player { get; private set; }

        public static NetworkPlayer[] connections
        {
            get { return new NetworkPlayer[ 0 ]; }
        }

        public static bool HavePublicAddress()
        {
            return false;
        }

        static System.Net.Sockets.TcpListener listener;

        /// <summary>
        /// Listens for clients on the port of this machine's loopback address.
        /// </summary>
        public static NetworkConnectionError InitializeServer( int connections, int listenPort, bool useNat )
        {
            try
            {
                listener = new System.Net.Sockets.TcpListener( System.Net.IPAddress.Loopback, listenPort );
                listener.Start();
            }
            catch ( System.Net.Sockets.SocketException )
            {
                listener = null;
                return NetworkConnectionError.CreateSocketOrThreadFailure;
            }
            isServer = true;
            player = new NetworkPlayer( 0 );
            return NetworkConnectionError.NoError;
        }

        public static NetworkConnectionError Connect( string IP, int remotePort )
        {
            return NetworkConnectionError.ConnectionFailed;
        }

        public static void Disconnect()
        {
            if ( listener != null )
                listener.Stop();
            listener = null;
            isServer = false;
            isClient = false;
        }

        public static void CloseConnection( NetworkPlayer target, bool sendDisconnectionNotification )
        {
        }

        public static void RemoveRPCs( NetworkPlayer playerToRemove )
        {
        }

        public static void DestroyPlayerObjects( NetworkPlayer playerToDestroy )
        {
        }

        /// <summary>
        /// Builds the prefab's object and tells its scripts at once.
        /// </summary>
        public static Object Instantiate( Object prefab, Vector3 position, Quaternion rotation, int group )
        {
            var gameObject = (GameObject)Object.Instantiate( prefab, position, rotation );
            var view = gameObject.GetComponent<NetworkView>();
            if ( view != null )
            {
                view.owner = player;
                view.viewID = new NetworkViewID { id = ++lastViewID };
            }
            var info = new NetworkMessageInfo { sender = player, networkView = view };
            foreach ( var behaviour in gameObject.components.OfType<MonoBehaviour>().ToList() )
                Engine.Send( behaviour, "OnNetworkInstantiate", info );
            return gameObject;
        }
    }
}
