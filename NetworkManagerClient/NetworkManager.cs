/*
 * Connects a client process to the server over .NET Remoting TCP and installs the server's
 * singletons locally. ConnectWithION opens a channel on the client port, redirects creation of
 * every shared game and ION type to the server address, fetches the middleman by URL, and copies
 * its four instances into the types' static Instance properties. CloseIONConnection unregisters
 * the channel and clears the field, which lets ConnectWithION run again, while the type
 * registrations stay for the life of the process. ConnectWithION only succeeds once the server's
 * CreateIONConnection has published the middleman and types.
 */
using System;
using System.Collections.Generic;

using System.Runtime.Remoting.Channels.Tcp;

using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Collections;

namespace NetworkManagerClient
{
    public class NetworkManager
    {
        TcpChannel tcpChannel; //The Channel by wich the communications will be made
        public int UnityServerPort; //The port number of the Unity Server
        public string ServerIp; //The IP Address of the Server
        public int ClientPort; //The Client Port Number
        public int ServerIONPort; //The Port of the Ion Server

        AppDomain myapp; //The AppDomain by wich the remote services will run;

        /// <summary>
        /// Proxy to the server's middleman. ConnectWithION sets it, and CloseIONConnection leaves
        /// it unchanged.
        /// </summary>
        public NetworkManagerAux.MarteladaION MarteladaIONClass;

        public NetworkManager(string serverIp, int unityServerPort, int serverIONPort, int clientPort)
        {
            UnityServerPort = unityServerPort;
            ServerIp = serverIp;
            ClientPort = clientPort;
            ServerIONPort = serverIONPort;
        }
        /// <summary>
        /// After one successful ConnectWithION, this count includes the 31 types registered there,
        /// plus any registered elsewhere in the process.
        /// </summary>
        public int CheckRemotingConfiguration()
        {
            //LEts get the number of serivice types we gotta watch
            return RemotingConfiguration.GetRegisteredActivatedClientTypes().Length;
        }

        public Boolean ConnectWithION()
        {
            // A non-null channel means an earlier call is still connected, and CloseIONConnection
            // is what clears it.
            if (tcpChannel != null)
                return false; //return because tcp channel for ion is already open
            
            string myApp = "Invite";
           
            string ServerPath = "tcp://" + ServerIp + ":" + ServerIONPort;
            //Construct the protocol to be used by the communications
            BinaryClientFormatterSinkProvider binClientStack = new BinaryClientFormatterSinkProvider();
            BinaryServerFormatterSinkProvider binServerStack = new BinaryServerFormatterSinkProvider();
            // The server-side sink on the client channel lets this process accept calls coming
            // back from the server. Full lets those messages carry object references, which the
            // default Low level rejects.
            binServerStack.TypeFilterLevel = System.Runtime.Serialization.Formatters.TypeFilterLevel.Full;
            //Construct the TCP channel to be used to comunicate with the server 
            IDictionary TCPProps = new Hashtable();
            // Setting a port makes the channel listen on ClientPort as well as send, so calls from
            // the server can reach objects in this process.
            TCPProps["port"] = ClientPort;
            NetworkManagerAux.TestConnection myCliTest = null;
            try {

                tcpChannel = new TcpChannel(TCPProps, binClientStack, binServerStack);
                ChannelServices.RegisterChannel(tcpChannel, false);

                //For each service type that the server registered we register it here as a client activated type
                RemotingConfiguration.RegisterActivatedClientType(typeof(NetworkManagerAux.TestConnection), ServerPath);
                RemotingConfiguration.RegisterActivatedClientType(typeof(ION.Meta.Simulation), ServerPath);
                RemotingConfiguration.RegisterActivatedClientType(typeof(ION.Meta.Element), ServerPath);
                RemotingConfiguration.RegisterActivatedClientType(typeof(ION.Meta.Event), ServerPath);
                RemotingConfiguration.RegisterActivatedClientType(typeof(ION.Meta.Request), ServerPath);
                RemotingConfiguration.RegisterActivatedClientType(typeof(ION.Meta.InvalidRequest), ServerPath);
                RemotingConfiguration.RegisterActivatedClientType(typeof(ION.Meta.Time), ServerPath);

                RemotingConfiguration.RegisterActivatedClientType(typeof(ION.Agents.Group), ServerPath);
                RemotingConfiguration.RegisterActivatedClientType(typeof(ION.Agents.Locale), ServerPath);
                RemotingConfiguration.RegisterActivatedClientType(typeof(ION.Agents.Action), ServerPath);
                RemotingConfiguration.RegisterActivatedClientType(typeof(ION.Agents.World), ServerPath);

                RemotingConfiguration.RegisterActivatedClientType(typeof(INVITE.GatherGold), ServerPath);
                RemotingConfiguration.RegisterActivatedClientType(typeof(INVITE.GatherWood), ServerPath);
                RemotingConfiguration.RegisterActivatedClientType(typeof(INVITE.MoveTo), ServerPath);
                RemotingConfiguration.RegisterActivatedClientType(typeof(INVITE.MiniGame), ServerPath);
                RemotingConfiguration.RegisterActivatedClientType(typeof(INVITE.Vote), ServerPath);
                RemotingConfiguration.RegisterActivatedClientType(typeof(INVITE.DistributeBonus), ServerPath);
                RemotingConfiguration.RegisterActivatedClientType(typeof(INVITE.ChoosePlayers), ServerPath);
                RemotingConfiguration.RegisterActivatedClientType(typeof(INVITE.Emote), ServerPath);

                RemotingConfiguration.RegisterActivatedClientType(typeof(INVITE.GoldMiner), ServerPath);
                RemotingConfiguration.RegisterActivatedClientType(typeof(INVITE.WoodCutter), ServerPath);
                RemotingConfiguration.RegisterActivatedClientType(typeof(INVITE.Mover), ServerPath);
                RemotingConfiguration.RegisterActivatedClientType(typeof(INVITE.MiniGamePlayer), ServerPath);
                RemotingConfiguration.RegisterActivatedClientType(typeof(INVITE.Voter), ServerPath);
                RemotingConfiguration.RegisterActivatedClientType(typeof(INVITE.BonusDistributer), ServerPath);
                RemotingConfiguration.RegisterActivatedClientType(typeof(INVITE.PlayerChooser), ServerPath);
                RemotingConfiguration.RegisterActivatedClientType(typeof(INVITE.Emoter), ServerPath);

                RemotingConfiguration.RegisterActivatedClientType(typeof(INVITE.Game), ServerPath);
                RemotingConfiguration.RegisterActivatedClientType(typeof(INVITE.Island), ServerPath);
                RemotingConfiguration.RegisterActivatedClientType(typeof(INVITE.Player), ServerPath);
                RemotingConfiguration.RegisterActivatedClientType(typeof(INVITE.Team), ServerPath);




                //Get the middleman object at the server(using the URL path provided for it)
                MarteladaIONClass = (NetworkManagerAux.MarteladaION)
                    Activator.GetObject(typeof(NetworkManagerAux.MarteladaION),
                        ServerPath + "/MarteladaION");

                //Test it
                myCliTest = new NetworkManagerAux.TestConnection();
                // Activator.GetObject only builds a proxy without contacting the server, and the
                // new TestConnection just above is the first remote activation. This getter is the
                // first call on the middleman. An unreachable server surfaces as an exception, and
                // a server whose game singleton was never assigned returns null.
                if (MarteladaIONClass.GetGameInstance() == null)
                {
                    System.Console.WriteLine("Error loading ION framework proxy(ies)"); //A problem in life
                    CloseIONConnection();
                    return false;
                }
                else //If it does'nt return null than we can set the Singletons Instances
                {//The proxy object of the singletons classes
                    // Installs the server's instances as this process's singletons, so later uses
                    // of these Instance properties go through the connection.
                    INVITE.Game.Instance = MarteladaIONClass.GetGameInstance();
                    INVITE.Island.Instance = MarteladaIONClass.GetIslandInstance();
                    ION.Meta.Simulation.Instance = MarteladaIONClass.GetSimulationInstance();
                    ION.Agents.World.Instance = MarteladaIONClass.GetWorldInstance();
                }
            }catch(RemotingException e)
            {
                // Matches the message raised when these types were already redirected by an
                // earlier call in this process, for example after CloseIONConnection. The channel
                // registered above stays open, and only the middleman and the singletons are
                // fetched again.
                if (e.Message.Contains("redirect activation of type"))
                {
                    System.Console.WriteLine("A remoting exception was caught : " + e + "\n assuming it's about already registered services.");
                    myCliTest = new NetworkManagerAux.TestConnection();
                    MarteladaIONClass = (NetworkManagerAux.MarteladaION)
                        Activator.GetObject(typeof(NetworkManagerAux.MarteladaION),
                        "tcp://" + ServerIp + ":" + ServerIONPort+"/MarteladaION");
                    //The proxy object of the singletons classes
                    INVITE.Game.Instance = MarteladaIONClass.GetGameInstance();
                    INVITE.Island.Instance = MarteladaIONClass.GetIslandInstance();
                    ION.Meta.Simulation.Instance = MarteladaIONClass.GetSimulationInstance();
                    ION.Agents.World.Instance = MarteladaIONClass.GetWorldInstance();
                    return true;
                }
                else
                {
                    System.Console.WriteLine("An Exception was thrown : " + e );
                    System.Console.WriteLine("Address:" + ServerPath + ", app:" + myApp);
                    // Unregisters the channel and nulls the field so a later ConnectWithION can
                    // start over.
                    CloseIONConnection();
                    return false;
                }
            }
            catch(Exception e)
            {
                System.Console.WriteLine("An Exception was thrown : " + e);
                CloseIONConnection();
                return false;
            }
            
            //if it was possible to get the test remote service no problem occurred
            if(myCliTest != null)
                    return true;

            return false;
        }



        /// <summary>
        /// Also called from ConnectWithION's failure paths. Only the channel is released: type
        /// registrations, MarteladaIONClass and the installed singletons keep their values.
        /// </summary>
        public void CloseIONConnection()
        {
            System.Console.WriteLine("Closing ION Connection Client Side");
            //Destroy the channel if present
            if (tcpChannel != null)
            {
                ChannelServices.UnregisterChannel(tcpChannel);
                //Let .Net do the job
                tcpChannel = null;
            }
        }
    }
}
