/*
 * Builds preset game configurations through static factory methods. Each method starts from a new
 * GameConfiguration and sets days until eruption, player time per day, an egalitarian reward
 * split, raft wood amounts, leaving at eruption, the private and team resource names, and a
 * gold-per-wood ratio for each finishing place. The presets differ in the constructor's two
 * numbers, days, time per day, required wood, resource names, whether a priming message is set, an
 * optional raft cap and the ratio values. The public strings are display labels for five of the
 * presets, and nothing here links a label to its method.
 */
using UnityEngine;
using INVITE.Configuration;

public static class TemplateConfig
{
	/// <summary>
	/// Shared priming text, set only by the two prisoner's dilemma presets and load2x2Chicken.
	/// </summary>
	private const string DEFAULT_PRIMING = "You were crossing the Pacific in an helicopter with a friend when a storm led the plane to crash on a desert island.\nLuckily there is a raft already built on the island which you can use to escape to a nearby inhabited island.\nUntil the end of the day you can collaborate with your teamate and collect copper to sell after leaving the island.\nThe earnings obtained from the copper collected by the team will be distributed in an egalitarian manner.\nYou can also be greedy and collect secretly valuable see shells to sell later after leaving the island.\nBe aware that one unit of copper is more valuable than one unit of sea shells.\n";

	/// <summary>
	/// These are mutable static fields rather than constants, so any code can change the labels at
	/// run time.
	/// </summary>
	public static string prisonersDilemma2by2 = "2x2 Prisoner's Dilemma";
	public static string chicken2by2 = "2x2 Chicken";
	public static string stagHunt2x2 = "2x2 Stag Hunt";
	public static string neutralLinear = "Team game neutral linear";
	public static string neutralStepLevel = "Team game neutral step-level";

	public static GameConfiguration load2x2PrisonersDilemma()
	{
		// NrTeams, used by the loop below, comes from this object, so the number of ratios set
		// follows the constructor's arguments.
		GameConfiguration config = new GameConfiguration(1 , 2);

		config.NumberDaysUntilEruption = 1;
		config.PlayerTimePerDay = 4;
		config.DistributionFunction = RaftRewardDistributionFunction.Egalitarian;

		config.SetGlobalPrimingMessage(DEFAULT_PRIMING);

		// The raft starts with no wood and needs none, and the resources are named copper and sea
		// shells to match the priming text.
		config.InitWoodRaft = 0;
		config.WoodRequiredForRaftCompletion = 0;


		// Every preset in this class leaves the island at eruption.
		config.LeavingIslandTime = IslandLeaveTime.AtEruption;

		config.PrivateResourceName = "Sea Shells";
		config.TeamResourceName = "Copper";

		// Prepare a linear function for the ratio
		for(int i = 0; i < config.NrTeams; i++)
		{
			// Every finishing place gets the same 1.5, so the ratio does not depend on place.
			config.SetGoldPerWoodRatioForFinishingPlace(i , 1.5f);
		}

		return config;
	}

	public static GameConfiguration loadNx2PrisonersDilemma()
	{
		// Identical to load2x2PrisonersDilemma except for the constructor's second number, 4
		// instead of 2.
		GameConfiguration config = new GameConfiguration(1 , 4);

		config.NumberDaysUntilEruption = 1;
		config.PlayerTimePerDay = 4;

		config.DistributionFunction = RaftRewardDistributionFunction.Egalitarian;

		config.SetGlobalPrimingMessage(DEFAULT_PRIMING);

		config.InitWoodRaft = 0;
		config.WoodRequiredForRaftCompletion = 0;


		config.LeavingIslandTime = IslandLeaveTime.AtEruption;

		config.PrivateResourceName = "Sea Shells";
		config.TeamResourceName = "Copper";

		// Prepare a linear function for the ratio
		for(int i = 0; i < config.NrTeams; i++)
		{
			config.SetGoldPerWoodRatioForFinishingPlace(i , 1.5f);
		}

		return config;
	}

	public static GameConfiguration load2x2Chicken()
	{
		GameConfiguration config = new GameConfiguration(1 , 2);

		config.NumberDaysUntilEruption = 1;
		// PlayerTimePerDay is 10 here, against 4 in the prisoner's dilemma presets, and ten wood
		// is needed for completion.
		config.PlayerTimePerDay = 10;

		config.DistributionFunction = RaftRewardDistributionFunction.Egalitarian;

		config.SetGlobalPrimingMessage(DEFAULT_PRIMING);

		config.InitWoodRaft = 0;
		config.WoodRequiredForRaftCompletion = 10;


		config.LeavingIslandTime = IslandLeaveTime.AtEruption;

		config.PrivateResourceName = "Gold";
		config.TeamResourceName = "Wood";

		// Prepare a linear function for the ratio
		for(int i = 0; i < config.NrTeams; i++)
		{
			config.SetGoldPerWoodRatioForFinishingPlace(i , 1.0f);
		}

		return config;
	}

	public static GameConfiguration loadNx2Chicken()
	{
		// No priming message is set in this preset or in any preset below it.
		GameConfiguration config = new GameConfiguration(1 , 4);

		config.NumberDaysUntilEruption = 1;
		config.PlayerTimePerDay = 10;
		config.DistributionFunction = RaftRewardDistributionFunction.Egalitarian;
		config.InitWoodRaft = 0;
		// Required wood scales with player count minus one: with NrPlayers of 4 this is (4-1)*10 =
		// 30.
		config.WoodRequiredForRaftCompletion = (config.NrPlayers-1) * 10;


		config.LeavingIslandTime = IslandLeaveTime.AtEruption;

		config.PrivateResourceName = "Gold";
		config.TeamResourceName = "Wood";

		// Prepare a linear function for the ratio
		for(int i = 0; i < config.NrTeams; i++)
		{
			config.SetGoldPerWoodRatioForFinishingPlace(i , 1.0f);
		}

		return config;
	}

	public static GameConfiguration load2x2StagHunt()
	{
		GameConfiguration config = new GameConfiguration(1 , 2);

		config.NumberDaysUntilEruption = 1;
		config.PlayerTimePerDay = 10;
		config.DistributionFunction = RaftRewardDistributionFunction.Egalitarian;
		config.InitWoodRaft = 0;
		// A fixed 12 wood is required, and each place's ratio is 3.0, double the 1.5 used by the
		// copper presets.
		config.WoodRequiredForRaftCompletion = 12;


		config.LeavingIslandTime = IslandLeaveTime.AtEruption;

		config.PrivateResourceName = "Gold";
		config.TeamResourceName = "Wood";

		// Prepare a linear function for the ratio
		for(int i = 0; i < config.NrTeams; i++)
		{
			config.SetGoldPerWoodRatioForFinishingPlace(i , 3.0f);
		}

		return config;
	}

	public static GameConfiguration loadTeamGameNeutralLinear()
	{
		GameConfiguration config = new GameConfiguration(2 , 4);

		// Five days before eruption instead of one, and required wood is 10 per player, for
		// example 40 when NrPlayers is 4.
		config.NumberDaysUntilEruption = 5;
		config.PlayerTimePerDay = 10;
		config.DistributionFunction = RaftRewardDistributionFunction.Egalitarian;
		config.InitWoodRaft = 0;
		config.WoodRequiredForRaftCompletion = 10 * config.NrPlayers;


		config.LeavingIslandTime = IslandLeaveTime.AtEruption;

		config.PrivateResourceName = "Gold";
		config.TeamResourceName = "Wood";

		// Prepare a linear function for the ratio
		for(int i = 0; i < config.NrTeams; i++)
		{
			config.SetGoldPerWoodRatioForFinishingPlace(i , 1.5f);
		}

		return config;
	}

	public static GameConfiguration loadTeamGameNeutralStepLevel()
	{
		GameConfiguration config = new GameConfiguration(2 , 4);

		config.NumberDaysUntilEruption = 5;
		config.PlayerTimePerDay = 10;
		config.DistributionFunction = RaftRewardDistributionFunction.Egalitarian;
		config.InitWoodRaft = 0;
		config.WoodRequiredForRaftCompletion = 10 * config.NrPlayers;
		// Caps the raft at exactly the completion amount; this cap is the only difference from
		// loadTeamGameNeutralLinear.
		config.MaxWoodRaft = config.WoodRequiredForRaftCompletion;


		config.LeavingIslandTime = IslandLeaveTime.AtEruption;

		config.PrivateResourceName = "Gold";
		config.TeamResourceName = "Wood";

		// Prepare a linear function for the ratio
		for(int i = 0; i < config.NrTeams; i++)
		{
			config.SetGoldPerWoodRatioForFinishingPlace(i , 1.5f);
		}

		return config;
	}

	public static GameConfiguration loadTeamGameCompetitiveLinear()
	{
		GameConfiguration config = new GameConfiguration(2 , 4);

		config.NumberDaysUntilEruption = 5;
		config.PlayerTimePerDay = 10;
		config.DistributionFunction = RaftRewardDistributionFunction.Egalitarian;
		config.InitWoodRaft = 0;
		config.WoodRequiredForRaftCompletion = 10 * config.NrPlayers;


		config.LeavingIslandTime = IslandLeaveTime.AtEruption;

		config.PrivateResourceName = "Gold";
		config.TeamResourceName = "Wood";


		// The ratio grows with the place index i: place 0 gets 1.5, place 1 gets 2.0 and place 2
		// would get 2.5.
		float slope = 0.5f;
		float intercept = 1.5f;

		// Prepare a linear function for the ratio
		for(int i = 0; i < config.NrTeams; i++)
		{
			config.SetGoldPerWoodRatioForFinishingPlace(i , intercept + slope * i);
		}

		return config;
	}

	public static GameConfiguration loadTeamGameCompetitiveStepLevel()
	{
		GameConfiguration config = new GameConfiguration(2 , 4);

		config.NumberDaysUntilEruption = 5;
		config.PlayerTimePerDay = 10;
		config.DistributionFunction = RaftRewardDistributionFunction.Egalitarian;
		config.InitWoodRaft = 0;
		config.WoodRequiredForRaftCompletion = 10 * config.NrPlayers;
		// Same raft cap as the neutral step-level preset; otherwise identical to
		// loadTeamGameCompetitiveLinear.
		config.MaxWoodRaft = config.WoodRequiredForRaftCompletion;


		config.LeavingIslandTime = IslandLeaveTime.AtEruption;

		config.PrivateResourceName = "Gold";
		config.TeamResourceName = "Wood";


		float slope = 0.5f;
		float intercept = 1.5f;

		// Prepare a linear function for the ratio
		for(int i = 0; i < config.NrTeams; i++)
		{
			config.SetGoldPerWoodRatioForFinishingPlace(i , intercept + slope * i);
		}

		return config;
	}

	public static GameConfiguration loadNx2StagHunt()
	{
		GameConfiguration config = new GameConfiguration(1 , 4);

		config.NumberDaysUntilEruption = 1;
		config.PlayerTimePerDay = 10;

		config.DistributionFunction = RaftRewardDistributionFunction.Egalitarian;
		config.InitWoodRaft = 0;
		// Unlike the fixed 12 in load2x2StagHunt, required wood here is 10 per player, with the
		// same 3.0 ratio for every place.
		config.WoodRequiredForRaftCompletion = 10 * config.NrPlayers;


		config.LeavingIslandTime = IslandLeaveTime.AtEruption;

		config.PrivateResourceName = "Gold";
		config.TeamResourceName = "Wood";

		// Prepare a linear function for the ratio
		for(int i = 0; i < config.NrTeams; i++)
		{
			config.SetGoldPerWoodRatioForFinishingPlace(i , 3.0f);
		}

		return config;
	}
}
