/*
 * Renames a networked player object on every peer and builds its floating name tag and avatar look
 * from the ION agent data. ChangeMyName sends a buffered RPC so that peers joining later replay
 * it. The RPC renames the object, picks the tag text and colour, and instantiates the tag prefab
 * under the object. It then names the first child after the object, disables this component and
 * applies hair, skin and uniform colours.
 */
using UnityEngine;
using System;
using System.Linq;



public class NetworkObjectRenamer : MonoBehaviour {




	public void ChangeMyName(string newName)
	{
		// to anyone and also to the buffer to check when new users connect
		networkView.RPC("ChangeMyNameRPC",RPCMode.AllBuffered,newName);
	}


    [RPC]
    public void ChangeMyNameRPC(string newName)
    {
        // On a dedicated server where any configured player uses a controller other than XBOX360,
        // only the name changes; no tag or avatar setup happens.
        if (Network.isServer && GlobalInformation.IsServerDedicated)
        {
            if (INVITE.Game.Instance.GameConfiguration.Players.Any(p => p.controlerType != INVITE.Configuration.ControlerType.XBOX360))
            {
                this.gameObject.name = newName;   
                return;
            }
        }

        string name_to_display = "Me";
        this.gameObject.name = newName;

        // A name that is not a known agent still renames the object, but no tag is built.
        if (!ION.Agents.World.Instance.Agents.Contains(newName))
            return;

        INVITE.IPlayer localPlayer = null;
        if (!GlobalGameNetworkServices.Instance.IsLocalPlayerSpectator)
            localPlayer = ION.Agents.World.Instance.Agents[GlobalGameNetworkServices.Instance.LocalPlayerName] as INVITE.IPlayer;

        var databasePlayer = ION.Agents.World.Instance.Agents[newName] as INVITE.IPlayer;

        var colorcode = INVITE.Configuration.GameConfiguration.GetTagNamesColorCode(databasePlayer.TagnameColor.Value);
        Color color = new Color(colorcode[0], colorcode[1], colorcode[2], 1f);

        // With tag names on, teammates show "Teammate_" plus the name and everyone else shows
        // "Team" plus the team name. The local player keeps "Me". With tag names off, everyone
        // except the local player shows the plain name. A spectator has no local player, so every
        // tag gets the team prefix or the plain name.
        if (INVITE.Game.Instance.GameConfiguration.Tagnames)
        {
            if (localPlayer != null && localPlayer.Team.Members.Contains(databasePlayer))
            {
                if (!localPlayer.Name.Equals(databasePlayer.Name))
                {
                    name_to_display = "Teammate_" + newName;
                }
            }
            else if (INVITE.Game.Instance.GameConfiguration.Tagnames)
            {
                name_to_display = "Team" + databasePlayer.Team.Name + "_" + newName;
            }
        }
        else
        {
            if(localPlayer == null || !localPlayer.Name.Equals(databasePlayer.Name))
                name_to_display = newName;
        }

        UnityPlayer player = GetComponent<UnityPlayer>();


        player.NameInstantiated = (GameObject)Instantiate(player.NameToInstantiate) as GameObject;
        player.NameInstantiated.transform.parent = this.transform;


        PlayerNameController nameController = player.NameInstantiated.GetComponentInChildren<PlayerNameController>();

        nameController.target = this.gameObject;
        nameController.TagColor = color;
        nameController.TagName = name_to_display;



		this.gameObject.transform.GetChild(0).gameObject.name = this.gameObject.name + "Avatar";

        enabled = false;
		// ChangeMyColors looks up the agent by the object name set above, so it must run after the
		// rename.
		ChangeMyColors ();

    }

	public void ChangeMyColors()
    {
        var player = ION.Agents.World.Instance.Agents[this.gameObject.name] as INVITE.IPlayer;

        var avatarCustomizer = this.GetComponentInChildren<CustomizableAvatar>();

        if (avatarCustomizer == null)
        {
            Debug.LogError("Unable to change avatar's appearance. CustomizableAvatar component not found for the given character prefab.");
            return;
        }

        avatarCustomizer.hairStyle = player.HairStyle.Value;
        avatarCustomizer.hairColor = player.HairColor.Value;
        avatarCustomizer.skinColor = player.SkinColor.Value;
        avatarCustomizer.uniformColor = player.UniformColor.Value;
    }

}
