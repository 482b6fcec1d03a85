/*
 * Defines the contract for a user interface drawer that GUIManager drives. The manager calls
 * Initialize once, passes its per-frame Update and OnGUI calls on to Update and Draw, and relays
 * each game event to the matching abstract handler. Subclasses read the manager, the local player
 * and the game's maximum playable days through the accessors, and can hook their own setup into
 * Initialized.
 */
using System.Collections.Generic;
using INVITE;
using ION.Agents;

using Emotion = INVITE.Emote.Emotion;
/// <summary>
/// This class contains the mecanisms responsible for updating and drawing the User Interface.
/// </summary>
public abstract class GUIDrawer
{
    public abstract bool IsMouseOverGUI { get; }

    public abstract void ClearMouseOver();

    private GUIManager m_manager;
    private IPlayer m_player;
    private uint m_totalDays;

    public GUIManager Manager { get { return m_manager; } }
    public IPlayer IONPlayer { get { return m_player; } }
    protected uint totalDays { get { return m_totalDays; } }

    /// <summary>
    /// Must run before any handler relies on Manager, IONPlayer or totalDays. The day limit is
    /// copied once here, so later changes to MaximumPlayableDays are not seen. Initialized runs
    /// last, so overrides can already use all three values.
    /// </summary>
    public void Initialize(GUIManager manager, IPlayer ionPlayer)
    {
        m_manager = manager;
        m_player = ionPlayer;
        m_totalDays = INVITE.Game.Instance.MaximumPlayableDays;
        Initialized();
    }

    private void OnDestroy()
    {
        Destroied();
    }

    public abstract void Draw();

    public abstract void RaftCompletedChanged(bool changed, ITeam team);
    public abstract void MiniGameStarted();
    public abstract void MiniGamePlayed();
    public abstract void OnMoveStarted();
    public abstract void OnMoveStopped();
    public abstract void BonusDistributed();
    public abstract void OtherVoted();
    public abstract void OnVoting();
    public abstract void OnBonusDistributing();
    public abstract void OnPlayerChoosing();
    public abstract void PlayersKicked(List<string> kicked);
    public abstract void OtherBonusDistributed(string distributor);
    public abstract void OtherPlayersKicked(string kicker);
    public abstract void TeamLeavingIsland(string teamname);
    public abstract void VoteFailed(string voted);
    public abstract void VoteSucceeded(string voted);
    public abstract void GoldChanged(int newgold);
    public abstract void WoodChanged(int newwood);
    public abstract void LocationChanged(string newlocation);
    public abstract void HoursChanged(int newhours);
    public abstract void TimeOfDayChanged(TimeOfDay newTimeOfDay);
    /// <summary>
    /// Takes the new value first and the old one second, the reverse of the parameter order in
    /// GUIManager.OnDayAdvanced.
    /// </summary>
    public abstract void GameDayChanged(int newday, int oldday);
    public abstract void MyDayEnded();
    public abstract void PlayerEndedDay(string player);
    public abstract void PlayerAdvancedDay(IPlayer player);
    public abstract void ClearToStart();
    public abstract void OtherPlayerEmoted(string name, Emotion emotion);
    public abstract void SelfEmoted(Emotion emotion);

    protected virtual void Destroied () { 
    }

    protected virtual void Initialized(){
    }

    public virtual void Update()
    {
    }
}
