/*
 * A player agent that answers game events with random choices. Its constructor subscribes to the
 * start and stop events of its move, vote, bonus, player-choosing and minigame effectors, and to
 * changes in today's remaining hours. Vote, bonus and choosing rounds are answered as soon as they
 * start. Arriving somewhere, finishing a minigame or a change in remaining hours all lead to
 * DecideAction, and the last two only while the agent is not moving.
 */
using System;
using System.Collections.Generic;
using ION.Agents;

namespace INVITE.Agents
{
	public class RandomAgent : Player
	{
		/// <summary>
		/// Bounds for the random delay passed to each MiniGame that PlayRandomMiniGame starts.
		/// </summary>
		private uint minDelay = 0;
		private uint maxDelay = 10;

		/// <summary>
		/// True from a move's start to its stop, so that mid-travel events do not trigger a new
		/// decision.
		/// </summary>
		private bool isMoving;

		public RandomAgent(string myid, string name, string mytype, ITeam team, uint playerTimePerDay)
			: base(myid, name, mytype, team, playerTimePerDay)
		{
			isMoving = false;

			Mover.Started += OnMoveStarted;
			Mover.Stopped += OnMoveStopped;

			Voter.Started += OnVoteStarted;
			Voter.Stopped += OnVoteStopped;

			BonusDistributer.Started += OnBonusDistributionStarted;
			BonusDistributer.Stopped += OnBonusDistributionStopped;

			PlayerChooser.Started += OnChoosingPlayersStarted;
			PlayerChooser.Stopped += OnChoosingPlayersStopped;

			TimeLeftToday.ValueChanged += HoursValueChanged;
			MiniGamePlayer.Stopped += OnMiniGameStopped;
		}

		public void OnMoveStarted(IStartedEvent<IMultipleStepEffector<MoveTo>> evt)
		{
			isMoving = true;
			// The player just begins moving
			Mover.Pause();
		}

		public void OnMoveStopped(IStoppedEvent<IMultipleStepEffector<MoveTo>> evt)
		{
			isMoving = false;
			// The player arrived to the locale and decides what to do
			DecideAction();				
		}

		protected void OnMiniGameStopped(IStoppedEvent<IMultipleStepEffector<MiniGame>> evt)
		{
			Console.WriteLine("Agente " + Name + " played a minigame");
			if (!isMoving)			
				DecideAction();
		}

		public void HoursValueChanged(IValueChangedEvent<uint> evt)
		{
			// If not moving, defines action
			if (!isMoving)
				DecideAction();
		}

		protected void OnVoteStarted(IStartedEvent<IMultipleStepEffector<Vote>> evt)
		{
			// Applies the vote option at an index drawn by RandomBetween(0, Options.Count).
			Voter.ExecutingAction.ApplyVote(Voter.ExecutingAction.Options[InviteRandom.Instance.RandomBetween(0,Voter.ExecutingAction.Options.Count)]);
		}

		protected void OnVoteStopped(IStoppedEvent<IMultipleStepEffector<Vote>> evt)
		{
		}

		protected void OnBonusDistributionStarted(IStartedEvent<IMultipleStepEffector<DistributeBonus>> evt)
		{
			Dictionary<string, float> distribution = new Dictionary<string, float>();
			List<string> players = BonusDistributer.ExecutingAction.ActivePlayers;
			float bonusLeft = BonusDistributer.ExecutingAction.Bonus;

			// Each player but the last gets a random whole amount up to the truncated remaining
			// bonus, and the last gets whatever is left, so the shares sum to Bonus. For example,
			// with 10 and three players: 4, then 2 of the remaining 6, then the last 4.
			for (int i = 0; i < players.Count; i++)
			{
				string player = players[i];
				float give = bonusLeft;
				if (i < players.Count - 1)
					give = InviteRandom.Instance.RandomBetween(0, (int)bonusLeft);
				distribution.Add(player, give);
				bonusLeft -= give;
			}

			BonusDistributer.ExecutingAction.ApplyDistribution(distribution);
		}

		protected void OnBonusDistributionStopped(IStoppedEvent<IMultipleStepEffector<DistributeBonus>> evt)
		{
		}

		protected void OnChoosingPlayersStarted(IStartedEvent<IMultipleStepEffector<ChoosePlayers>> evt)
		{
			PlayerChooser.ExecutingAction.ApplySelection("ByRandom");
		}

		protected void OnChoosingPlayersStopped(IStoppedEvent<IMultipleStepEffector<ChoosePlayers>> evt)
		{
		}


		private void DecideAction()
		{
			// With hours left, the agent plays at a resource site or else travels to a random one.
			// With none left, it heads to camp unless already there.
			if (TimeLeftToday.Value > 0)
			{
				if (Locale.Value is IResourceSite)//The player's locale is a resource site, so the agent can play a minigame
				{
					PlayRandomMiniGame();
				}
				else
				{
					// Player´s locale is not a resource site, so it must travel before playing a minigame
					Mover.Start(new MoveTo(InviteRandom.Instance.RandomResourceSite));
				}
			}
			else
			{
				// Player must go back to camsite, if it is not there yet
				if (Locale.Value != Team.CampSite)
					Mover.Start(new MoveTo(Team.CampSite));
			}
		}


		public void PlayRandomMiniGame()
		{
			// Splits today's remaining hours into game and travel time. For example, 8 hours with
			// 5 drawn for the game leaves 3 for travel.
			uint hoursToday = TimeLeftToday.Value; 
			uint gameHours = InviteRandom.Instance.RandomBetween(0, hoursToday);
			uint travelHours = hoursToday-gameHours;
			uint delay = InviteRandom.Instance.RandomBetween(minDelay, maxDelay);
			MiniGamePlayer.Start(new MiniGame(gameHours, travelHours, delay));
		}
	}
}
