using UnityEngine;
using System.Collections.Generic;

public class OnDestroyScript : MonoBehaviour
{
    void Start()
    {
        
    }

    void Update()
    {

    }

    //Method called when the object this script attached to gets destroyed
    void OnDestroy()
    {
        // Only the server tracks players; a destroyed player object is moved from the connected
        // list to the problem list by its object name.
        if (GlobalInformation.IsServer)
        { //Server
            GlobalInformation.playersWithProblems.Add(gameObject.name);
            GlobalInformation.connectedPlayers.Remove(gameObject.name);
        }
    }
}
