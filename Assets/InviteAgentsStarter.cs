using UnityEngine;
using INVITE;

public class InviteAgentsStarter : MonoBehaviour {

	private IPlayer ionPlayer;
	
	/// <summary>
	/// Disable the script so it does nothing unless asked.
	/// </summary>
	public void Start ()
	{
		// Disabling only stops this component's Update calls. InitializePlayer and
		// InvokeFirstStimulus still work while it is disabled.
		this.enabled = false;
	}
	
	/// <summary>
	/// Receives the player that should be initialized
	/// </summary>
	/// <param name="ionPlayer">
	/// A <see cref="IPlayer"/>
	/// </param>
	public void InitializePlayer (IPlayer ionPlayer)
	{
		this.ionPlayer = ionPlayer;
	}
	
	/// <summary>
	/// Stimulates an agent to go to its initial position
	/// </summary>
	public void FirstStimulus ()
	{
		// InitializePlayer must be called first. Otherwise ionPlayer is null.
		ionPlayer.Mover.Start (new MoveTo (ionPlayer.Team.CampSite));
	}
	
	/// <summary>
	/// Invokes <see cref="FirstStimulus" />
	/// after a random delay of up to 5 seconds.
	/// </summary>
	public void InvokeFirstStimulus ()
	{
		// Spreads out the agents' first moves. The string must match the method name
		// FirstStimulus.
		Invoke ("FirstStimulus", (float)InviteRandom.Instance.RandomBetween (0, 5));
	}
}
