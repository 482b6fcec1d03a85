/*
 * Singleton panel listing each team's wood in the bottom-right corner. The static constructor runs
 * at first use and needs the local player already registered as an IPlayer agent under its network
 * name. It records the team names with zero wood each; NewDay then refreshes the counts, and
 * MyDraw paints them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using INVITE;

using ION.Agents;

public class ScoreTeamsOptionalGUI
{
    private static ScoreTeamsOptionalGUI instance;
    private ScoreTeamsOptionalGUI()
	{
        IPlayer player = ION.Agents.World.Instance.Agents[GlobalGameNetworkServices.Instance.LocalPlayerName] as IPlayer;
        myTeam = player.Team.Name;

        IEnumerator<ITeam> teamsEnumerator = INVITE.Game.Instance.Teams.GetEnumerator();
        woodList = new List<uint>();
        teamsNameList = new List<String>();

        while (teamsEnumerator.MoveNext())
        {
            teamsNameList.Add(teamsEnumerator.Current.Name);
            woodList.Add(0);
        }

   	}
	
	static ScoreTeamsOptionalGUI() {
		instance = new ScoreTeamsOptionalGUI();
	}
	
	public static ScoreTeamsOptionalGUI Instance {
		get { return instance; }
	}

	private string myTeam;
	private List<uint> woodList;
    private List<string> teamsNameList;

    public void NewDay() {
        // Writes by position, assuming Teams still enumerates the same teams in the same order as
        // when the lists were built; an extra team makes the index run past the end of the list.
        IEnumerator<ITeam> teamsEnumerator = INVITE.Game.Instance.Teams.GetEnumerator();
        int teamIndex = 0;
        while (teamsEnumerator.MoveNext())
        {
            woodList[teamIndex] = teamsEnumerator.Current.BuildRaftTask.WoodGathered;
            teamIndex++;
        }
    }

    public void MyDraw()
    {
        GUI.Box(new Rect(Screen.width - 200, Screen.height - 120, 190, 110), "");
        GUI.Label(new Rect(Screen.width - 195, Screen.height - 115, 200, 50), "Wood By Team");

        int y = Screen.height - 100;
        GUI.Label(new Rect(Screen.width - 195, y, 200, 50), "My Team Name - " + myTeam);
        for (int i = 0; i < teamsNameList.Count; i++) {
            // Rows sit 15 pixels apart, starting below the line with the local team's name.
            GUI.Label(new Rect(Screen.width - 185, y + (i+1)*15, 200, 50), teamsNameList[i] + " -> " + woodList[i]);
        }
    }
}
