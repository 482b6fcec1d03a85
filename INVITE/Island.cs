/*
 * Models the island as a locale with a shared static instance, holding days left to eruption, days
 * passed and the time of day. DayEnded marks the end of the day and clears the ready flag of each
 * player whose team has not left. StartNewDay advances both day counters and, unless the eruption
 * is one day away or less, refills player time and reopens the day. Both return InvalidRequest
 * once no days are left.
 */
using System.Collections.Generic;
using System.Linq;
using ION.Agents;
using ION.Meta;

namespace INVITE
{
	public sealed class Island : Locale, IIsland
	{
		private static Island instance;
		private readonly Resource<IIsland> daysLeftToEruption;
		private readonly IProperty<TimeOfDay> m_timeOfDay;
		private readonly Resource<IIsland> daysPassed;

		static Island()
		{
			// The static constructor creates the shared instance, which each Player constructor
			// passes as its starting locale.
			instance = new Island();   
		}

		public override object InitializeLifetimeService()
		{
			// Returning null gives this remoting object an unlimited lifetime instead of a lease
			// that expires.
			return null;
		}
        public Island() : base("Island", World.Instance.PhysicalSpace)
		{
            Request request = CreateRequest;
			daysLeftToEruption = new Resource<IIsland>("DaysLeftToEruption", this, 0);
            daysPassed = new Resource<IIsland>("DaysPassed", this, 0);
			request.Join(daysLeftToEruption.CreateRequest);
			m_timeOfDay = new Property<TimeOfDay, IIsland>("TimeOfDay", this, TimeOfDay.BeginDay);
		}

		public static Island Instance
		{
			get { return instance; }
			set { instance = value; }
		}

		public IResource DaysLeftToEruption
		{ get { return daysLeftToEruption; } }

		public IProperty<TimeOfDay> TimeOfTheDay
			{ get { return m_timeOfDay; } }

		public IResource DaysPassed
			{ get { return daysPassed; } }

		public IEnumerable<ITeam> TeamsAllowed
		{ get { return World.Instance.SocialSpace.Descendants.OfType<ITeam>().ToArray(); } }

		public Request DayEnded()
		{
			uint daysLeft = DaysLeftToEruption.Value;
			// The value is unsigned, so this test only catches exactly zero.
			if(daysLeft <= 0)
			{
				return Request.InvalidRequest;
			}

			Request request = TimeOfTheDay.SetValue(TimeOfDay.DayEnd);

			Game game = Game.Instance;
			// foreach team still on the island reset variable
			foreach (ITeam team in game.Teams)
			{
				if (team.LeftIsland.Value == 0 && daysLeft > 0)
				{
					// foreach player then reinit
					foreach (IPlayer player in team.Members.OfType<IPlayer>())
					{
						request.Join(player.IsReadyToStartDay.SetValue(false));
					}
				}
			}

			return request;
		}

		public Request StartNewDay()
		{
			uint daysLeft = DaysLeftToEruption.Value;
			if (daysLeft <= 0)
			{
				return Request.InvalidRequest;
			}

			Request request = DaysPassed.Increment(1);
			request.Join(DaysLeftToEruption.Decrement(1));

			// Reads the counter again after requesting the decrement; a value of 1 or less skips
			// refilling player time and leaves TimeOfDay unchanged.
			if(DaysLeftToEruption.Value > 1)
			{
				Game game = Game.Instance;
				// foreach team still on the island reset variable
				foreach (ITeam team in game.Teams)
				{
					if (team.LeftIsland.Value == 0)
					{
						// foreach player then reinit
						foreach (IPlayer player in team.Members.OfType<IPlayer>())
						{
							request.Join(player.TimeLeftToday.SetValue(game.PlayerTimePerDay));
							request.Join(player.IsDayDone.SetValue(false));
						}
					}
				}
				request.Join(TimeOfTheDay.SetValue(TimeOfDay.BeginDay));
			}

			return request;
		}

        public uint CurrentDay 
        {
            // Example: with 10 maximum days and 10 left this gives day 1; with 7 left, day 4.
            get { return Game.Instance.MaximumPlayableDays - Instance.DaysLeftToEruption.Value + 1; }
        }
	}
}
