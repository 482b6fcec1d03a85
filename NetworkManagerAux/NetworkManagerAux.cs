/*
 * Defines two remotable types shared by client and server: an empty marker whose remote creation
 * proves the link works, and a middleman whose static fields the server fills with its singleton
 * instances and whose getters hand them to clients. Both override InitializeLifetimeService to
 * return null, which in .NET Remoting gives an infinite lease, so neither object is collected
 * while idle.
 */
using System;

namespace NetworkManagerAux
{
    public class TestConnection : MarshalByRefObject
    {
        //This method has nothing  to do but be a remote method for checking communications whit the client,
        //This method will only be called at the Client End
        public void PrintSomethingToTest()
        {

        }
        //BUG with lease stuff, so we can override and return a null to the init lifetime service
        //Proble is that there is some conflic on this and the default each 5 mins concept
        //The concept fo init LT to return null
        public override Object InitializeLifetimeService()
        {
            return null;
        }
    }
    public class MarteladaION : MarshalByRefObject
    {
        //We have the instance of all our singletons allocated at the server side
        //So this middleman class's job is to deliver a method for getting the
        //Remote instance of ONE of them

        public static ION.Meta.Simulation SimulationInstance;
        public static ION.Agents.World WorldInstance;

        public static INVITE.Game GameInstance;
        public static INVITE.Island IslandInstance;

        public ION.Meta.Simulation GetSimulationInstance()
        {
            return SimulationInstance;
        }
        //BUG with lease stuff, so we can override and return a null to the init lifetime service
        //Proble is that there is some conflic on this and the default each 5 mins concept
        //The concept fo init LT to return null
        public override Object InitializeLifetimeService()
        {
            return null;
        }
        public  ION.Agents.World GetWorldInstance()
        {
            return WorldInstance;
        }
        public  INVITE.Game GetGameInstance()
        {
            return GameInstance;
        }
        public  INVITE.Island GetIslandInstance()
        {
            return IslandInstance;
        }

    }

}
