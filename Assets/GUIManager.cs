/*
 * Unity component that sits between the game's event sources and a single GUIDrawer. Initialize
 * installs the drawer and hands it this manager and the local player, Update and OnGUI pass
 * Unity's frame and GUI callbacks to the drawer, and the other public methods turn game events
 * into drawer calls. Some events are filtered first by team, kick status or a boolean flag. Only
 * Update and OnGUI tolerate a missing drawer, and every other forwarder dereferences it, so
 * Initialize has to come before any event is routed here.
 */
using INVITE;
using System;
using ION.Agents;
using UnityEngine;
using System.Collections.Generic;
using Emotion = INVITE.Emote.Emotion;


public class GUIManager : MonoBehaviour
{
    private bool waitingForOthers = false;
    private GUIDrawer m_guiDrawer;
    /// <summary>
    /// True when the installed drawer is a SimulatedPlayerGUIDrawer; ClearDrawerToStart uses it to
    /// skip resetting such drawers.
    /// </summary>
    public bool IsSimulated { get { return m_guiDrawer is SimulatedPlayerGUIDrawer; } }
    public IPlayer IONPlayer { get { return m_guiDrawer.IONPlayer; } }

	public GUIDrawer guiDrawer { get { return this.m_guiDrawer; } }

    // Update is called once per frame
    void Update()
    {

        if (m_guiDrawer == null)
        {
            Debug.LogWarning("No GUI Drawer Initialized");
            return;
        }
        m_guiDrawer.Update();
    }


    void OnGUI()
    {

        if (m_guiDrawer == null)
        {
            Debug.LogWarning("No GUI Drawer Initialized");
            return;
        }
        m_guiDrawer.Draw();
    }

    public void TeamLeavingIsland(string teamname)
    {
        m_guiDrawer.TeamLeavingIsland(teamname);
    }

    

	public void ClearDrawerToStart()
	{
		if (!IsSimulated)
		{
			m_guiDrawer.ClearToStart();
		}
	}

    public void OnVoting()
    {
        m_guiDrawer.OnVoting();
    }

    public void OnPlayerChoosing()
    {
        m_guiDrawer.OnPlayerChoosing();
    }

    public void OnBonusDistributing()
    {
        m_guiDrawer.OnBonusDistributing();
    }

    public void VoteSucceeded(string voted, string teamname)
    {

        // Forwards to the player who was voted on, even if that player was kicked, and otherwise
        // only to unkicked members of the named team.
        if (IONPlayer.Name.Equals(voted) || (!IONPlayer.WasKicked.Value && IONPlayer.Team.Name.Equals(teamname)))
        {
            m_guiDrawer.VoteSucceeded(voted);
        }

    }

    public void VoteFailed(string voted, string teamname)
    {
        // Only unkicked members of the named team are told of a failed vote.
        if (!IONPlayer.WasKicked.Value && IONPlayer.Team.Name.Equals(teamname) && !IONPlayer.WasKicked.Value)
        {
            m_guiDrawer.VoteFailed(voted);
        }
    }

    public void CleanUpEvents()
    {
    }



    public void Initialize(GUIDrawer drawer, IPlayer ionPlayer)
    {
        m_guiDrawer = drawer;
        drawer.Initialize(this, ionPlayer);
    }

	public void OnLocaleChanged(String locale)
	{
		m_guiDrawer.LocationChanged(locale);
	}


	public void OnGoldChanged(int gold)
	{
		m_guiDrawer.GoldChanged(gold);

	}

	public void OnWoodChanged(int wood)
	{
        m_guiDrawer.WoodChanged(wood);
	}

	public void OnTimeLeftChanged(int timeleft)
	{
		m_guiDrawer.HoursChanged(timeleft);
    }

	public void OnMinigameStart()
	{
        m_guiDrawer.MiniGameStarted();
	}

    public void OnMinigameStop()
    {
        m_guiDrawer.MiniGamePlayed();
    }

    public void OnMinigameFailed(IActionFailedEvent<INVITE.MiniGame> evt)
    {
        MiniGame game = evt.Action;
        // A failed mini-game is executed again at once with the same action.
        IONPlayer.MiniGamePlayer.Execute(game);
    }

    public void OnMinigameSucceeded(IActionFailedEvent<INVITE.MiniGame> evt)
    {
        MiniGame game = evt.Action;
        // Executes again only while the time left today is still at least a whole day's allowance,
        // compared as longs; once any of the day's time is spent, nothing happens.
        if ((long)IONPlayer.TimeLeftToday.Value >= INVITE.Game.Instance.GameConfiguration.PlayerTimePerDay)
        {
            IONPlayer.MiniGamePlayer.Execute(game);
        }
    }

    
    
	public void OnDayDone(bool daydone)
	{
        // Ignored when the flag is false or when the team's LeftIsland value is nonzero.
        if (daydone && IONPlayer.Team.LeftIsland.Value == 0)
            m_guiDrawer.MyDayEnded();
	}

    public void OnDayAdvanced(int oldday, int newday)
    {
        GUIDisplay.Instance.setDaysLeftToEruption(newday);


        m_guiDrawer.GameDayChanged(newday, oldday);
        // Looks the volcano up by its Vulcano tag on every call; if no such object exists, this
        // throws.
        VulcanoController volcanoScript = GameObject.FindGameObjectWithTag("Vulcano").GetComponent<VulcanoController>();
        // newday is passed to setDaysLeftToEruption as days left, so a drop such as 5 to 4
        // advances the volcano by the days passed, while an equal or higher value resets its
        // eruption.
        if (oldday > newday)
        {
            volcanoScript.DayPassed(GUIDisplay.Instance.getDaysPassed());
        }
        else
            volcanoScript.ResetErupting();
    }

    public void OnTimeOfDayChanged(TimeOfDay newTime)
    {
        
        m_guiDrawer.TimeOfDayChanged(newTime);
    }

    public void OnRaftCompleted(bool raftcompleted, string teamname)
    {
        // Linear search by name; only the first matching team is reported, and an unknown name
        // produces no call.
        foreach (ITeam team in INVITE.Game.Instance.Teams)
        {
            if (team.Name.Equals(teamname))
            {
                m_guiDrawer.RaftCompletedChanged(raftcompleted, team);
                break;
            }
        }
    }

    public void OnMoveStarted()
    {
        m_guiDrawer.OnMoveStarted();
    }

    public void OnMoveStopped()
    {
        m_guiDrawer.OnMoveStopped();
    }

    public void OnForeignVoted()
    {
        m_guiDrawer.OtherVoted();
    }

    public void OnMyBonusDistributed()
    {
        m_guiDrawer.BonusDistributed();
    }

    public void OnMyPlayersChosen(List<string> playerskicked)
    {
        m_guiDrawer.PlayersKicked(playerskicked);
    }

    public void OnOtherBonusDistributed(string distributor)
    {
        m_guiDrawer.OtherBonusDistributed(distributor);
    }

    public void OnOtherPlayersChosen(string kicker)
    {
        m_guiDrawer.OtherPlayersKicked(kicker);
    }

    public void OnForeignDayDone(bool daydone, string playername)
    {
        if (daydone)
            m_guiDrawer.PlayerEndedDay(playername);
    }

    public void OnPlayerAdvancedDay(IPlayer player)
    {
        m_guiDrawer.PlayerAdvancedDay(player);
    }

    public void OtherPlayerEmoted(bool emoting, string name, Emotion emotion){
        // Events whose flag is false are dropped before reaching the drawer.
        if(!emoting)
            return;
        m_guiDrawer.OtherPlayerEmoted(name, emotion);
    }
    
    public void SelfEmoted(bool emoting, Emotion emotion){
        if(!emoting)
            return;
        m_guiDrawer.SelfEmoted(emotion);
    }
}
