/*
 * Describes servers a client can join. BeaconServer wraps a received broadcast message and counts
 * as old after a caller-given number of seconds, while SavedServer holds a manually entered
 * address and ports and never ages. ServerDefinition holds the address, checks identity by address
 * plus both ports, and orders servers by those same fields. Each subclass fills the abstract
 * DrawGUI with a GUILayout block showing its title, address and ports.
 */
using UnityEngine;
using System;
using System.Net;

namespace INVITE.Network.ServerData
{
    /// <summary>
    /// Server definition for computer (username) that want to join the LAN match.
    /// </summary>
    public class BeaconServer : ServerDefinition
    {

        public global::BeaconMessage definition;

        /// <summary>
        /// Server definition for computer (username) that want to join the LAN match.<br/>
        /// Keeps a timestamp to be used later for the server timeout.
        /// </summary>
        public BeaconServer(IPAddress address, global::BeaconMessage definition)
            : base(address)
        {
            this.definition = definition;
            // The timestamp starts at creation and moves forward only through UpdateTimestamp.
            // IsOld measures its age against that value.
            m_timestamp = DateTime.UtcNow;
        }

        /// <summary>
        /// Both ports come from the stored message, so replacing definition also changes the
        /// identity that IsSameProcess and CompareTo use.
        /// </summary>
        public override int InvitePort { get { return definition.UnityServerPort; } }
        public override int IonPort { get { return definition.IONServerPort; } }
        public override bool IsOld(double threashold)
        {
            // With a threshold of 5, a server stamped 5.0 seconds ago or earlier counts as old.
            // Using UTC keeps local clock shifts out of the age.
            return (DateTime.UtcNow - m_timestamp).TotalSeconds >= threashold;
        }

        private DateTime m_timestamp;
        public void UpdateTimestamp() { m_timestamp = DateTime.UtcNow; }

        public override void DrawGUI()
        {
            GUIStyle tempStyle = global::GUIStyles.label33MenuStyle;
            GUILayout.BeginVertical(GUILayout.ExpandWidth(true));

            GUILayout.Label("Match Name: " + definition.MatchName,
                global::GUIStyles.label2MenuStyle, GUILayout.ExpandWidth(true));
            GUILayout.FlexibleSpace();

            GUILayout.BeginHorizontal("box", GUILayout.ExpandWidth(true));
            GUILayout.Label(definition.ServerName + " (" + this.address.ToString() + ")", tempStyle);
            GUILayout.EndHorizontal();

            // This outer horizontal group places the two port boxes side by side under the boxed
            // name and address row.
            GUILayout.BeginHorizontal(GUILayout.ExpandWidth(true));

            GUILayout.BeginHorizontal("box", GUILayout.ExpandWidth(true));
            GUILayout.Label("Unity Port: " + definition.UnityServerPort, tempStyle);
            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal("box", GUILayout.ExpandWidth(true));
            GUILayout.Label("ION Port: " + definition.IONServerPort, tempStyle);
            GUILayout.EndHorizontal();
            
            GUILayout.EndHorizontal();

            

            GUILayout.EndVertical();
        }
    }

    public class SavedServer : ServerDefinition
    {
        int m_unityPort;
        int m_ionPort;

        public SavedServer(IPAddress address, int unityPort, int ionPort) : base(address)
        {
            m_unityPort = unityPort;
            m_ionPort = ionPort;
        }

        public override int InvitePort { get { return m_unityPort; } }
        public override int IonPort { get { return m_ionPort; } }
        public override bool IsOld(double threashold)
        {
            // Manually entered servers report not old for any threshold, so age checks never drop
            // them.
            return false;
        }

        public override void DrawGUI()
        {
            GUIStyle tempStyle = global::GUIStyles.label33MenuStyle;
            GUILayout.BeginVertical(GUILayout.ExpandWidth(true));

            GUILayout.Label("Manual Server",
                global::GUIStyles.label2MenuStyle, GUILayout.ExpandWidth(true));
            GUILayout.FlexibleSpace();

            GUILayout.BeginHorizontal("box", GUILayout.ExpandWidth(true));
            GUILayout.Label("Address: " + this.address.ToString(), tempStyle);
            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal(GUILayout.ExpandWidth(true));

            GUILayout.BeginHorizontal("box", GUILayout.ExpandWidth(true));
            GUILayout.Label("Unity Port: " + m_unityPort, tempStyle);
            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal("box", GUILayout.ExpandWidth(true));
            GUILayout.Label("ION Port: " + m_ionPort, tempStyle);
            GUILayout.EndHorizontal();

            GUILayout.EndHorizontal();

            GUILayout.EndVertical();
        }
    }

    public abstract class ServerDefinition
    {
        public abstract int InvitePort { get; }
        public abstract int IonPort { get; }
        
        /// <summary>
        /// Draw the server data in a GUI Label.
        /// </summary>
        public abstract void DrawGUI();

        public abstract bool IsOld(double threashold);

        private IPAddress m_serverAddress;

        public ServerDefinition(IPAddress address)
        {
            m_serverAddress = address;
        }

        public IPAddress address
        {
            get { return m_serverAddress; }
        }

        public bool IsSameProcess(ServerDefinition other)
        {
            return IsSameProcess(other.address, other.InvitePort, other.IonPort);
        }

        public bool IsSameProcess(IPAddress address, int invitePort, int ionPort)
        {
            // Two definitions match only when the address values are equal and both the Unity and
            // ION ports match.
            return m_serverAddress.Equals(address) && InvitePort == invitePort && IonPort == ionPort;
        }

        /// <summary>
        /// Returns less than zero if this object is less that the other.
        /// Returns zero if this object has the same ip and ports than other.
        /// Returns more than zero if this object is bigger than the other
        /// </summary>
        public int CompareTo(ServerDefinition other)
        {
            byte[] a1 = this.address.GetAddressBytes();
            byte[] a2 = other.address.GetAddressBytes();

            for (int i = 0; i < a1.Length && i < a2.Length; i++)
            {
                int dif = a1[i] - a2[i];
                if (dif != 0) return dif;
            }

            // Ports decide only when the compared address bytes all match. With the same address,
            // Unity ports 25000 and 25001 give −1.
            int portDif = InvitePort - other.InvitePort;
            if (portDif != 0) return portDif;
            return IonPort - other.IonPort;
        }
    }
}
