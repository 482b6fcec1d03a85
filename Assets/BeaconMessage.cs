/*
 * Holds a server's advertised Unity and ION ports, server name, match name and dedicated flag. The
 * constructor sets them once and read-only properties expose them. Two messages are equal when
 * their ports match.
 */
using System;

[Serializable]
public class BeaconMessage
{
    private int m_unityPort;
    private int m_ionPort;
    private string m_serverName;
    private string m_matchName;
    private bool m_isDedicated;


    public BeaconMessage(int unityServerPort, int IONServerPort, string serverName, bool isDedicated, string matchName)
    {
        m_unityPort = unityServerPort;
        m_ionPort = IONServerPort;
        m_serverName = serverName;
        m_matchName = matchName;
        m_isDedicated = isDedicated;
    }

    public int UnityServerPort
    {
        get { return m_unityPort; }
    }

    public int IONServerPort
    {
        get { return m_ionPort; }
    }

    public string ServerName
    {
        get { return m_serverName; }
    }

    public bool IsDedicated
    {
        get { return m_isDedicated; }
    }

    public string MatchName
    {
        get { return m_matchName; }
    }

	/// <summary>
	/// Server and match names and the dedicated flag are ignored, so beacons with equal ports but
	/// different names compare equal. A null or non-beacon argument gives false.
	/// </summary>
	public override bool Equals (object obj)
	{
		if (obj is BeaconMessage)
		{
			var receivedBeacon = obj as BeaconMessage;

			return (receivedBeacon.UnityServerPort == UnityServerPort &&
			        receivedBeacon.IONServerPort == IONServerPort);
		}

		return false;
	}
}
