/*
 * Holds the state of one bonus-distribution action: the active players, the total bonus, a motive
 * and a delay. The result is either a per-player share map or an automatic-choice string.
 * ApplyDistribution also keeps the running total of the shares, which BonusDistributer compares
 * with Bonus to decide that the action is complete.
 */
using ION.Agents;
using ION.Meta;
using System;
using System.Collections.Generic;

namespace INVITE
{
    public sealed class DistributeBonus : ION.Agents.Action, IDistributeBonus
    {
        private Dictionary<string, float> bonusByPlayers;
        private List<string> activePlayers;
        private string automaticChoice;
        private float bonus;
        /// <summary>
        /// The sum of the values in bonusByPlayers, recomputed in full by each map-based
        /// ApplyDistribution call.
        /// </summary>
        private float distributedBonus;
        private String motive;
        private uint delay;

        public DistributeBonus(String motive, List<string> options, float bonus, uint delay)
        {
            this.activePlayers = options;
            this.bonus = bonus;
            this.delay = delay;
            this.bonusByPlayers = new Dictionary<string, float>();
            this.automaticChoice = "";
            this.distributedBonus = 0;
            this.motive = motive;
        }

        public DistributeBonus(String motive, List<string> options, float bonus)
        {
            this.activePlayers = options;
            this.bonus = bonus;
            this.delay = 0;
            this.bonusByPlayers = new Dictionary<string, float>();
            this.automaticChoice = "";
            this.distributedBonus = 0;
            this.motive = motive;
        }

        public override object InitializeLifetimeService()
        {
            return null;
        }

        /// <summary>
        /// Replaces the map rather than merging into it, then re-sums from zero; for example, {A:6,
        /// B:4} gives 10. A null map throws NullReferenceException in the loop, after the field has
        /// already been replaced.
        /// </summary>
        public void ApplyDistribution(Dictionary<string, float> bonusByPlayers)
        {
            this.bonusByPlayers = bonusByPlayers;
            this.distributedBonus = 0;
            foreach (float playerBonus in bonusByPlayers.Values)
            {
                this.distributedBonus += playerBonus;
            }
        }

        /// <summary>
        /// Leaves the share map and its total unchanged; a non-empty string alone is enough for
        /// BonusDistributer to finish.
        /// </summary>
        public void ApplyDistribution(String automatic)
        {
            this.automaticChoice = automatic;
        }

        public Dictionary<string, float> BonusByPlayers { get => bonusByPlayers; }
        public List<string> ActivePlayers { get => activePlayers; }
        public string AutomaticChoice { get => automaticChoice; }
        public float Bonus { get => bonus; }
        public float DistributedBonus => distributedBonus;

        public String Motive => motive;

        public uint Delay => delay;
    }
}
