/*
 * Builds a player agent on the island with its resources (time left today, wood, gold), state
 * flags, appearance properties and one effector per activity, and ties it to its team through a
 * Membership. Effectors such as GoldMiner and WoodCutter cast the agent back to IPlayer and change
 * these resources through requests. Two change handlers react to the player's own state: reaching
 * the team camp with no time left marks the day done, and a change of the emoting flag requests it
 * back to false. The score is gold plus a bonus, held at zero for a kicked player.
 */
using ION.Agents;
using ION.Meta;
using System;
using System.Linq;
using INVITE.Configuration;

namespace INVITE
{
	public class Player : Agent, IPlayer
	{
		private readonly Resource<IPlayer> timeLeftToday;
		private readonly Resource<IPlayer> woodCollected;
		private readonly Resource<IPlayer> goldCollected;
		private readonly Property<bool, IPlayer> isDayDone;
		private readonly IProperty<bool> m_readyToStartDay;
		private readonly Property<bool, IPlayer> wasKicked;
		private readonly Property<bool, IPlayer> isEmoting;
		private readonly Property<SkinColors, IPlayer> skinColor;
		private readonly Property<HairColors, IPlayer> hairColor;
		private readonly Property<UniformColors, IPlayer> uniformColor;
		private readonly Property<TagNameColors, IPlayer> tagnameColor;
		private readonly Property<HairStyles, IPlayer> hairStyle;
		private readonly Property<AvatarTypes, IPlayer> avatarType;
		private readonly Mover mover;
		private readonly GoldMiner goldMiner;
		private readonly WoodCutter woodCutter;
		private readonly MiniGamePlayer miniGamePlayer;
		private readonly Voter voter;
		private readonly BonusDistributer bonusDistributer;
		private readonly Emoter emoter;
		private readonly PlayerChooser playerChooser;

		public Player(String myid, String name, String mytype, ITeam team, uint playerTimePerDay)
			: base(name, Island.Instance)
		{
			playerID = myid;
			playerType = mytype;
			// StartNewDay later refills this from Game.PlayerTimePerDay, not from this argument.
			timeLeftToday = new Resource<IPlayer>("TimeLeftToday", this, playerTimePerDay);
			woodCollected = new Resource<IPlayer>("WoodCollected", this, 0);
			goldCollected = new Resource<IPlayer>("GoldCollected", this, 0);
			isDayDone = new Property<bool, IPlayer>("IsDayDone", this, false);
			m_readyToStartDay = new Property<bool, IPlayer>("IsReadyToStartDay", this, false);
			wasKicked = new Property<bool, IPlayer>("WasKicked", this, false);
			isEmoting = new Property<bool, IPlayer>("IsEmoting", this, false);
			hairColor = new Property<HairColors, IPlayer>("HairColor", this, HairColors.Black);
			skinColor = new Property<SkinColors, IPlayer>("SkinColor", this, SkinColors.White);
			uniformColor = new Property<UniformColors, IPlayer>("UniformColor", this, UniformColors.Red);
			tagnameColor = new Property<TagNameColors, IPlayer>("TagnameColor", this, TagNameColors.Green);
			hairStyle = new Property<HairStyles, IPlayer>("HairStyle", this, HairStyles.Bald);
			avatarType = new Property<AvatarTypes, IPlayer>("AvatarType", this, AvatarTypes.MaleAvatar1);
			Membership playerTeamRelation = new Membership(this, team);
			mover = new Mover("Mover", this);
			goldMiner = new GoldMiner("GoldMiner", this);
			woodCutter = new WoodCutter("WoodCutter", this);
			miniGamePlayer = new MiniGamePlayer("MiniGamePlayer", this);
			playerChooser = new PlayerChooser("PlayerChooser", this);
			voter = new Voter("Voter", this);
			bonusDistributer = new BonusDistributer("BonusDistributer", this);
			emoter = new Emoter("Emoter", this);

			// Both handlers read fields created above, so subscribing them has to stay after those
			// fields are set.
			Locale.ValueChanged += OnNewLocale;
			IsEmoting.ValueChanged += OnEmoting;

			CreateRequest.Join(timeLeftToday.CreateRequest, woodCollected.CreateRequest, goldCollected.CreateRequest,
					playerTeamRelation.CreateRequest, mover.CreateRequest, goldMiner.CreateRequest,
					woodCutter.CreateRequest, isDayDone.CreateRequest);
		}

		public override object InitializeLifetimeService()
		{
			return null;
		}

		public IResource TimeLeftToday
		{ get { return timeLeftToday; } }

		public IResource WoodCollected
		{ get { return woodCollected; } }

		public IResource GoldCollected
		{ get { return goldCollected; } }

		public IProperty<bool> IsDayDone
		{ get { return isDayDone; } }

		public IProperty<bool> IsReadyToStartDay
		{ get { return m_readyToStartDay; } }

		public IProperty<bool> WasKicked
		{ get { return wasKicked; } }

		public IProperty<bool> IsEmoting
		{ get { return isEmoting; } }

		public IProperty<SkinColors> SkinColor
		{ get { return skinColor; } }

		public IProperty<HairColors> HairColor
		{ get { return hairColor; } }

		public IProperty<UniformColors> UniformColor
		{ get { return uniformColor; } }

		public IProperty<TagNameColors> TagnameColor
		{ get { return tagnameColor; } }

		public IProperty<HairStyles> HairStyle
		{ get { return hairStyle; } }

		public IProperty<AvatarTypes> AvatarType
		{ get { return avatarType; } }

		/// <summary>
		/// Single throws if the player's groups hold no team or more than one, so the Membership
		/// built in the constructor has to be the only team group.
		/// </summary>
		public ITeam Team
		{ get { return Groups.OfType<ITeam>().Single(); } }

		public Mover Mover
		{ get { return mover; } }

		public GoldMiner GoldMiner
		{ get { return goldMiner; } }

		public WoodCutter WoodCutter
		{ get { return woodCutter; } }

		public MiniGamePlayer MiniGamePlayer
		{ get { return miniGamePlayer; } }

		public Voter Voter
		{ get { return voter; } }

		public BonusDistributer BonusDistributer
		{ get { return bonusDistributer; } }

		public Emoter Emoter
		{ get { return emoter; } }

		public PlayerChooser PlayerChooser
		{ get { return playerChooser; } }

		private void OnNewLocale(IValueChangedEvent evt)
		{
			Locale newLocale = (Locale)evt.Property.Value;
			// timeLeftToday is unsigned, so this test means exactly zero; e.g. a player who has
			// spent all time and walks into the camp gets IsDayDone true, which Mover then uses to
			// restrict moves to the camp.
			if(timeLeftToday.Value <= 0 && newLocale == Team.CampSite)
			{
				IsDayDone.SetValue(true);
			}
		}

		public void OnEmoting(IValueChangedEvent evt)
		{
			// Requests IsEmoting back to false on each change of it; the returned request is not
			// kept.
			IsEmoting.SetValue(false);
		}

		public void Kicked()
		{
			// With WasKicked set, later SetScore calls keep both score and gold at zero.
			Score = 0;
			GoldCollected.Value = 0;
			WasKicked.Value = true;
		}
		public uint Score { get; set; }
		public void SetScore(float bonus)
		{
			if(!WasKicked.Value)
			{
				// Gold plus bonus, truncated by the uint cast; e.g. 40 gold and a bonus of 2.7
				// give 42.
				Score = (uint)(goldCollected.Value+bonus);
			}
			else
			{
				// A kicked player's score and gold stay zero however large the bonus.
				Score = 0;
				GoldCollected.Value = 0;
			}
		}

		public String playerID { get; set; }
		public String playerType { get; set; }
	}
}
