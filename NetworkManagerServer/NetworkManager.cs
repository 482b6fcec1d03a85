using System;
using System.Collections.Generic;

using System.Runtime.Remoting.Channels.Tcp;

using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Collections;

namespace NetworkManagerServer
{
    public class NetworkManager
    {
        TcpChannel tcpChannel; //The Channel by wich the communications will be made
        public int UnityServerPort; //The port number of the Unity Server
        /// <summary>
        /// Port the channel listens on, and the port part of the URL clients connect to.
        /// </summary>
        public int IONServerPort;
        AppDomain myapp; //The AppDomain by wich the remote services will run;

        public NetworkManager(int unityServerPort, int ionServerPort)
        {
            UnityServerPort = unityServerPort;
            IONServerPort = ionServerPort;
        }
        /// <summary>
        /// Counts types registered for client activation. After CreateIONConnection this includes
        /// the 31 listed there; the well-known middleman is not counted.
        /// </summary>
        public int CheckRemotingConfiguration()
        {
            //LEts get the number of serivice types we gotta watch
            return RemotingConfiguration.GetRegisteredActivatedServiceTypes().Length;
        }

        public Boolean CreateIONConnection()
        {
            //We want to construct the tcp connection
            if (tcpChannel != null)
                return false; //return because tcp channel for ion is already open

            //first we want to construct our channel and the appropriate streams for it
            BinaryClientFormatterSinkProvider binClientStack = new BinaryClientFormatterSinkProvider();
            BinaryServerFormatterSinkProvider binServerStack = new BinaryServerFormatterSinkProvider();
            // Full lets incoming calls carry object references and other types that the default
            // Low level rejects.
            binServerStack.TypeFilterLevel = System.Runtime.Serialization.Formatters.TypeFilterLevel.Full;

            //properties for the channel
            IDictionary TCPProps = new Hashtable();
            TCPProps["port"] = IONServerPort;

            // A null client sink provider makes the channel use its default for outgoing messages.
            // The constructor and RegisterChannel sit outside the try, so their failures, such as
            // a port already in use, throw to the caller. If RegisterChannel throws, tcpChannel is
            // already set, so call CloseIONConnection before retrying.
            tcpChannel = new TcpChannel(TCPProps, null, binServerStack); //Sets the port!!!!

            //Register the channel!
            ChannelServices.RegisterChannel(tcpChannel, false);
            try
            {
                //Then we want to listen to all the possible request the client may send us.
                //We register every remote object that(we want) will run on the server here!
                RemotingConfiguration.RegisterActivatedServiceType(typeof(NetworkManagerAux.TestConnection));
                RemotingConfiguration.RegisterActivatedServiceType(typeof(ION.Meta.Simulation));
                RemotingConfiguration.RegisterActivatedServiceType(typeof(ION.Meta.Element));
                RemotingConfiguration.RegisterActivatedServiceType(typeof(ION.Meta.Event));
                RemotingConfiguration.RegisterActivatedServiceType(typeof(ION.Meta.Request));
                RemotingConfiguration.RegisterActivatedServiceType(typeof(ION.Meta.InvalidRequest));
                RemotingConfiguration.RegisterActivatedServiceType(typeof(ION.Meta.Time));

                RemotingConfiguration.RegisterActivatedServiceType(typeof(ION.Agents.Group));
                RemotingConfiguration.RegisterActivatedServiceType(typeof(ION.Agents.Locale));
                RemotingConfiguration.RegisterActivatedServiceType(typeof(ION.Agents.Action));
                RemotingConfiguration.RegisterActivatedServiceType(typeof(ION.Agents.World));

                RemotingConfiguration.RegisterActivatedServiceType(typeof(INVITE.GatherGold));
                RemotingConfiguration.RegisterActivatedServiceType(typeof(INVITE.GatherWood));
                RemotingConfiguration.RegisterActivatedServiceType(typeof(INVITE.MoveTo));
                RemotingConfiguration.RegisterActivatedServiceType(typeof(INVITE.MiniGame));
                RemotingConfiguration.RegisterActivatedServiceType(typeof(INVITE.Vote));
                RemotingConfiguration.RegisterActivatedServiceType(typeof(INVITE.ChoosePlayers));
                RemotingConfiguration.RegisterActivatedServiceType(typeof(INVITE.DistributeBonus));
                RemotingConfiguration.RegisterActivatedServiceType(typeof(INVITE.Emote));

                RemotingConfiguration.RegisterActivatedServiceType(typeof(INVITE.GoldMiner));
                RemotingConfiguration.RegisterActivatedServiceType(typeof(INVITE.WoodCutter));
                RemotingConfiguration.RegisterActivatedServiceType(typeof(INVITE.Mover));
                RemotingConfiguration.RegisterActivatedServiceType(typeof(INVITE.MiniGamePlayer));
                RemotingConfiguration.RegisterActivatedServiceType(typeof(INVITE.Voter));
                RemotingConfiguration.RegisterActivatedServiceType(typeof(INVITE.PlayerChooser));
                RemotingConfiguration.RegisterActivatedServiceType(typeof(INVITE.BonusDistributer));
                RemotingConfiguration.RegisterActivatedServiceType(typeof(INVITE.Emoter));

                RemotingConfiguration.RegisterActivatedServiceType(typeof(INVITE.Game));
                RemotingConfiguration.RegisterActivatedServiceType(typeof(INVITE.Island));
                RemotingConfiguration.RegisterActivatedServiceType(typeof(INVITE.Player));
                RemotingConfiguration.RegisterActivatedServiceType(typeof(INVITE.Team));

                // Filled before the middleman is published, so a client's first getter call sees
                // the singletons. A singleton still null here reaches the client as null, and the
                // client treats a null Game as a failed connect.
                NetworkManagerAux.MarteladaION.SimulationInstance = ION.Meta.Simulation.Instance;
                NetworkManagerAux.MarteladaION.WorldInstance = ION.Agents.World.Instance;
                NetworkManagerAux.MarteladaION.GameInstance = INVITE.Game.Instance;
                NetworkManagerAux.MarteladaION.IslandInstance = INVITE.Island.Instance;
                //Register the Marteladas remote class that will be the middleman for the singletons instances
                //that we have here previously defined.
                RemotingConfiguration.RegisterWellKnownServiceType(
                    typeof(NetworkManagerAux.MarteladaION),
                    "MarteladaION",
                    WellKnownObjectMode.Singleton
                );
            }
            catch(ArgumentException e)
            {
                // Refreshes the middleman's fields with the current singletons and reports
                // success, leaving any existing registrations in place.
                System.Console.WriteLine("An argument exception was caught : " + e + "\n assuming it's about already registered services.");
                //These classes are the only ones can be shared amoung a client between a session
                NetworkManagerAux.MarteladaION.SimulationInstance = ION.Meta.Simulation.Instance;
                NetworkManagerAux.MarteladaION.WorldInstance = ION.Agents.World.Instance;
                NetworkManagerAux.MarteladaION.GameInstance = INVITE.Game.Instance;
                NetworkManagerAux.MarteladaION.IslandInstance = INVITE.Island.Instance;

                return true;
            }
            catch (RemotingException e)
            {
                // This path and the one below leave the channel registered and tcpChannel set, so
                // callers use CloseIONConnection before calling again.
                System.Console.WriteLine("A Remote Exception was thrown : " + e);
                //An error has ocurred here umh
                return false;
            }
            catch (Exception e)
            {
                System.Console.WriteLine("An Exception was thrown : " + e);
                return false;
            }
            
            //if its here everything was succeful
            return true;
        }
        /// <summary>
        /// Unregistering releases the listening port. The middleman's static fields keep the last
        /// singletons assigned.
        /// </summary>
        public void CloseIONConnection()
        {
            //Destroy the channel if present
            System.Console.WriteLine("Closing ION Connection Server Side");
            if (tcpChannel != null)
            {
                ChannelServices.UnregisterChannel(tcpChannel);
                //Let .Net do the job
                tcpChannel = null;
            }
        }
  
    }
}
