/*
 * Shows the stored error message on this object's GUIText, then after five seconds quits the
 * application if it is the lost-connection message, or otherwise loads scene 0.
 */
using UnityEngine;

public class DisplayErrorScript : MonoBehaviour
{
    private GUIText text;

    // Use this for initialization
    void Start()
    {
        text = GetComponent<GUIText>();
        text.text = GlobalInformation.ErrorMessage+" \nReturning to Initial Screen.";
        Invoke("shutDown", 5f);
    }

    void shutDown()
    {
        if (GlobalInformation.ErrorMessage.Equals("You lost the connection with the server!"))
        {
            Application.Quit();
        }
        else
        {
            Application.LoadLevel(0);//Initial window
        }
    }
}
