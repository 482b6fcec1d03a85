/*
 * Keeps a log of mini-game plays as a flat list of strings, eight per play, and draws it as an
 * eight-column grid under a header row. Initialize hooks OnGamePlayed to the Started event of each
 * agent's mini-game player, and each event appends one row. loadFirstMenu, used as a window
 * function, copies the list under the same lock before drawing it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using INVITE;

using ION.Agents;

public class MiniGameValuesGUI
{

    private Vector2 plRoundsScrollPosition = new Vector2(0, 0);
    private int plRoundsIndex;

    public static MiniGameValuesGUI Instance;
    public List<String> RoundsString = new List<String>();
    
	private string[] topLabels = {"DaysLeft","Team", "Player Name", "Team Wood", "Player Gold", "Player Wood", "Gold Played", "Wood Played" };
    private int numberColumns = 8;

    public MiniGameValuesGUI()
	{
   	}
	
	static MiniGameValuesGUI() {
        Instance = new MiniGameValuesGUI();
	}

    public void Initialize()
    {
        Namespace<IAgent> agents = World.Instance.Agents;
        // Every agent is cast to IPlayer, and calling this twice subscribes twice, so each play
        // would be logged twice.
        foreach (INVITE.IPlayer player in agents)
        {
            player.MiniGamePlayer.Started += OnGamePlayed;
        }
    }
	
	public void OnGamePlayed(IStartedEvent<IMultipleStepEffector<MiniGame>> evt)	
    {

	    IPlayer player = (IPlayer)(evt).Effector.Agent;

	    lock (RoundsString)
        {
	        // The eight values follow the order of topLabels, so each run of eight cells lines up
	        // with the header.
	        RoundsString.Add(INVITE.Island.Instance.DaysLeftToEruption.Value.ToString());
            RoundsString.Add(player.Team.Name);
            RoundsString.Add(player.Name);
            RoundsString.Add(player.Team.BuildRaftTask.WoodGathered.ToString());
	        RoundsString.Add(player.GoldCollected.Value.ToString());
	        RoundsString.Add(player.WoodCollected.Value.ToString());
	        RoundsString.Add(player.MiniGamePlayer.ExecutingAction.Gold.ToString());
	        RoundsString.Add(player.MiniGamePlayer.ExecutingAction.Wood.ToString());
	    }

	}

    public void loadFirstMenu(int windowID)
    {
        GUILayout.BeginVertical();
        GUILayout.FlexibleSpace();
        GUILayout.BeginVertical(GUILayout.ExpandHeight(true));
        // Reuses plRoundsIndex and discards the result, so it highlights a header cell only when
        // the selected cell index is below eight.
        GUILayout.SelectionGrid(plRoundsIndex, topLabels, numberColumns, "box");
        plRoundsScrollPosition = GUILayout.BeginScrollView(plRoundsScrollPosition, GUILayout.ExpandWidth(true));

        GUILayout.BeginVertical("box", GUILayout.ExpandHeight(true));
            string[] rounds;
            lock (RoundsString)
                rounds = RoundsString.ToArray();
            // The index counts cells across the flat list, so cell 10 is the third column of the
            // second row.
            plRoundsIndex = GUILayout.SelectionGrid(plRoundsIndex, rounds, numberColumns, "box");
        GUILayout.EndVertical();
        
        GUILayout.EndScrollView();
        GUILayout.EndVertical();
        GUILayout.FlexibleSpace();
        GUILayout.EndVertical();
    }

    public void MyDraw()
    {
    }

}
