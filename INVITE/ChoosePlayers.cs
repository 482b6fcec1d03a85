/*
 * Holds the state of one player-selection action: the candidates, how many must be picked, a
 * motive and a delay. It also holds the result, which ApplySelection fills either as an explicit
 * list or as an automatic-choice string. PlayerChooser polls these properties on each step.
 */
using ION.Agents;
using System;
using System.Collections.Generic;
using ION.Meta;

namespace INVITE
{
    public sealed class ChoosePlayers : ION.Agents.Action, IChoosePlayers
    {
        private List<string> chosenPlayers;
        private string automaticChoice;
        private List<string> activePlayers;
        private String motive;
        private uint nrNecessary;
        private uint delay;

        /// <summary>
        /// Keeps the caller's options list by reference. The result starts as an empty list and an
        /// empty automatic choice, which PlayerChooser reads as no decision yet.
        /// </summary>
        public ChoosePlayers(List<string> options, uint requirednr, string motive, uint delay)
        {
            this.activePlayers = options;
            this.motive = motive;
            this.delay = delay;
            this.chosenPlayers = new List<string>();
            this.nrNecessary = requirednr;
            this.automaticChoice = "";
        }

        /// <summary>
        /// Same as the constructor above but with a delay of zero, so PlayerChooser checks the
        /// result from its first step.
        /// </summary>
        public ChoosePlayers(List<string> options, uint requirednr, string motive)
        {
            this.activePlayers = options;
            this.motive = motive;
            this.delay = 0;
            this.nrNecessary = requirednr;
            this.chosenPlayers = new List<string>();
            this.automaticChoice = "";
        }

        public override object InitializeLifetimeService()
        {
            return null;
        }

        public void ApplySelection(List<string> chosenPlayers)
        {
            this.chosenPlayers = chosenPlayers;
        }

        public void ApplySelection(string automatic)
        {
            this.automaticChoice = automatic;
        }

        public List<string> ChosenPlayers { get => chosenPlayers; }
        public string AutomaticChoice { get => automaticChoice; }
        public List<string> ActivePlayers { get => activePlayers; }
        public string Motive { get => motive; }
        public uint NrNecessary { get => nrNecessary; }
        public uint Delay { get => delay; }
    }

}
