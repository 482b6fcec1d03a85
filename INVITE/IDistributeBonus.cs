/*
 * A read-only view of a bonus-distribution action: its players, total bonus, per-player shares and
 * their sum, motive, delay and automatic choice.
 */
using System;
using System.Collections.Generic;

namespace INVITE
{
    public interface IDistributeBonus
    {
        Dictionary<string, float> BonusByPlayers { get; }

        List<string> ActivePlayers { get; }

        String AutomaticChoice { get; }

        String Motive { get; }

        float Bonus { get; }

        uint Delay { get; }

        float DistributedBonus { get; }
    }
}
