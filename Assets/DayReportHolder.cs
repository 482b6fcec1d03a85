/*
 * Keeps each player's gold and wood collected today, grouped by team, and adds them into running
 * totals when a day ends. Every read and write goes through a lookup that creates missing team and
 * player entries, so asking about an unseen player or team returns 0 and leaves an empty entry
 * behind. Team queries add up the day's values of every player stored under that team. ResetDay
 * moves the day's values into the totals and zeroes them, but entries are never removed.
 */
using INVITE;
using System.Collections.Generic;

/// <summary>
/// Singleton that holds info that AI displays needs to access about players' for it's specific
/// purposes. 
/// </summary>
public sealed class DayReportHolder
{
    /// <summary>
    /// The outer key is the team and the inner key is the player; entries are only ever added.
    /// </summary>
    private Dictionary<ITeam, Dictionary<IPlayer, PlayerData>> m_holder;

    private DayReportHolder()
    {
        m_holder = new Dictionary<ITeam, Dictionary<IPlayer, PlayerData>>();
    }

    public static readonly DayReportHolder Instance = new DayReportHolder();

    /// <summary>
    /// The team key is read from player.Team on every call, and a missing team or player entry is
    /// created, so callers always get an entry back.
    /// </summary>
    private PlayerData GetPlayerData(IPlayer player)
    {
        Dictionary<IPlayer, PlayerData> dict = null;
        if(!m_holder.TryGetValue(player.Team, out dict))
        {
            dict = new Dictionary<IPlayer, PlayerData>();
            m_holder[player.Team] = dict;
        }

        PlayerData data = null;
        if(!dict.TryGetValue(player, out data))
        {
            data = new PlayerData();
            dict[player] = data;
        }

        return data;
    }

    public void SetPlayerTodaysCollectedGold(IPlayer player, uint gold)
    {
        PlayerData data = GetPlayerData(player);
        data.TodaysCollectedGold = gold;
    }

    public void SetPlayerTodaysCollectedWood(IPlayer player, uint wood)
    {
        PlayerData data = GetPlayerData(player);
        data.TodaysCollectedWood = wood;
    }

    public uint GetPlayerTodaysCollectedGold(IPlayer player)
    {
        PlayerData data = GetPlayerData(player);
        return data.TodaysCollectedGold;
    }

    public uint GetPlayerTodaysCollectedWood(IPlayer player)
    {
        PlayerData data = GetPlayerData(player);
        return data.TodaysCollectedWood;
    }

    public uint GetTeamTodaysCollectedGold(ITeam team)
    {
        Dictionary<IPlayer, PlayerData> dict = null;

        // This is the same on-demand creation as GetPlayerData, so an unknown team sums to 0 and
        // gains an empty entry.
        if (!m_holder.TryGetValue(team, out dict))
        {
            dict = new Dictionary<IPlayer, PlayerData>();
            m_holder[team] = dict;
        }

        uint gold = 0;
        
        // Example: players with 30 and 12 gold today give a team total of 42.
        foreach(PlayerData data in dict.Values)
        {
            gold += data.TodaysCollectedGold;
        }

        return gold;
    }

    public uint GetTeamTodaysCollectedWood(ITeam team)
    {
        Dictionary<IPlayer, PlayerData> dict = null;

        if (!m_holder.TryGetValue(team, out dict))
        {
            dict = new Dictionary<IPlayer, PlayerData>();
            m_holder[team] = dict;
        }

        uint wood = 0;
        
        foreach (PlayerData data in dict.Values)
        {
            wood += data.TodaysCollectedWood;
        }

        return wood;
    }

    /// <summary>
    /// Example: 5 gold today on top of a total of 20 becomes a total of 25 and 0 today, for every
    /// stored player.
    /// </summary>
    public void ResetDay()
    {
        foreach(Dictionary<IPlayer, PlayerData> dict in m_holder.Values)
        {
            foreach(PlayerData data in dict.Values)
            {
                data.DayEnd();
            }
        }
    }


    private class PlayerData
    {
        public uint TodaysCollectedGold;
        public uint TodaysCollectedWood;

        public uint TotalCollectedGold;
        public uint TotalCollectedWood;

        public PlayerData()
        {

        }

        public void DayEnd()
        {
            TotalCollectedGold += TodaysCollectedGold;
            TotalCollectedWood += TodaysCollectedWood;

            TodaysCollectedGold = 0;
            TodaysCollectedWood = 0;
        }
    }
}
