/*
 * Draws the view for a session with no player of its own. The camera follows one transform from
 * m_cameraTargets: PageUp and PageDown cycle through them and O toggles automatic orbiting. Draw
 * shows the current day and match number in the top right corner. Nearly every game callback is
 * ignored; a day change where the new day is greater than the old one is treated as a rematch.
 */
using ION.Agents;
using INVITE;
using System.Collections.Generic;
using UnityEngine;

public partial class SpectatorGUIDrawer : GUIDrawer {
    private MouseMover m_mousemover;
    private Transform[] m_cameraTargets;
    /// <summary>
    /// This is the index in m_cameraTargets of the transform the camera follows now.
    /// </summary>
    private int m_following;

    /// <summary>
    /// This is the match number shown on screen, starting at 1.
    /// </summary>
    private int nMatch = 1;

    public SpectatorGUIDrawer() { }

    public override bool IsMouseOverGUI {
        get { return false; }
    }

    public override void ClearMouseOver() { }

    public override void ClearToStart() { }

    public override void OtherPlayerEmoted(string name, Emote.Emotion emotion) { }

    public override void SelfEmoted(Emote.Emotion emotion) { }

    /// <summary>
    /// The index wraps around the list, so 7 with 5 targets follows target 2. The list must not be
    /// empty, because its length is the divisor.
    /// </summary>
    private void Follow(int index) {
        m_following = index % m_cameraTargets.Length;
        m_mousemover.ChangeTarget(m_cameraTargets[m_following]);
    }

    /// <summary>
    /// If the transform is not in the list, the camera target does not change.
    /// </summary>
    private void Follow(Transform t) {
        for (int i = 0 ; i < m_cameraTargets.Length ; i++) {
            if (m_cameraTargets[i] == t) {
                m_following = i;
                m_mousemover.ChangeTarget(m_cameraTargets[i]);
                return;
            }
        }
    }

    private void FollowNext(int move) {
        // In C#, % keeps the sign, so stepping back from 0 with 5 targets gives -1, and the next
        // line turns it into 4.
        m_following = (m_following + move) % m_cameraTargets.Length;
        if (m_following < 0) m_following += m_cameraTargets.Length;
        m_mousemover.ChangeTarget(m_cameraTargets[m_following]);
    }

    public override void Update() {
        if (Input.GetKeyDown(KeyCode.PageUp)) {
            FollowNext(1);
        }
        if (Input.GetKeyDown(KeyCode.PageDown)) {
            FollowNext(-1);
        }
        if (Input.GetKeyDown(KeyCode.O)) {
            m_mousemover.automaticOrbiting = !m_mousemover.automaticOrbiting;
        }
    }

    public override void Draw() {
        // The area covers the whole screen, and FlexibleSpace pushes the boxes to the right edge.
        GUILayout.BeginArea(new Rect(0f, 0f, Screen.width, Screen.height));
            GUILayout.BeginHorizontal();
            GUILayout.FlexibleSpace();
                GUILayout.BeginVertical();
                    GUILayout.Box("Day: " + Island.Instance.DaysPassed.Value);
                    GUILayout.Box("Match " + nMatch);
                GUILayout.EndVertical();
            GUILayout.EndHorizontal();
        GUILayout.EndArea();
    }

    public override void MiniGameStarted()
    {
        
    }

    public override void MiniGamePlayed()
    {
        
    }

    public override void GoldChanged(int newgold)
    {
        
    }

    public override void WoodChanged(int newwood)
    {
        
    }

    public override void LocationChanged(string newlocation)
    {
        
    }

    public override void HoursChanged(int newhours)
    {
        
    }

    public override void GameDayChanged(int newday, int oldday)
    {
        // During a match the day number falls from one day to the next, as PlayerGUIDrawer handles
        // it, so a rise means a new match has started.
        if(oldday < newday)
        {
            Rematch();
        }
    }

    public override void MyDayEnded()
    {
        
    }

    public override void TimeOfDayChanged(TimeOfDay newTimeOfDay)
    {
        
    }

    public override void PlayerEndedDay(string player)
    {
        
    }

    public override void PlayerAdvancedDay(IPlayer player)
    {
    }

    public override void OnMoveStarted()
    {
        
    }

    public override void OnMoveStopped()
    {
        
    }

    public override void BonusDistributed()
    {
        
    }

    public override void OtherVoted()
    {

    }

    public override void PlayersKicked(List<string> kicked)
    {
        
    }

    public override void OtherBonusDistributed(string distributor)
    {
        
    }

    public override void OtherPlayersKicked(string kicker)
    {
        
    }

    public override void TeamLeavingIsland(string teamname)
    {
        
    }

    public override void VoteFailed(string voted)
    {
    }

    public override void VoteSucceeded(string voted)
    {
    }

    public override void OnVoting()
    {
        
    }

    public override void OnBonusDistributing()
    {
        
    }

    public override void OnPlayerChoosing()
    {
        
    }
}
