using UnityEngine;
#if UNITY_EDITOR
using UnityEditor;
#endif
using System.Collections.Generic;


public class ReadSceneNames : MonoBehaviour
{
    /// <summary>
    /// This array is used to compute the index for the sceneNames userdata varible.
    /// <para> Because we can not use strings in the blackboard lookups, the string needs to
    /// be converted to int. Because the string are always in the same order,
    /// we can do a one to one relation from int to strings and the other way around.
    /// </para>
    /// </summary>
	public string[] scenes;

#if UNITY_EDITOR
    /// <summary>
    /// Uses UnityEditor, so this runs only inside the editor. Disabled scenes are left out, and the
    /// array order follows the build settings.
    /// </summary>
    private static string[] ReadNames()
    {
        List<string> names = new List<string>();
        foreach (EditorBuildSettingsScene scene in EditorBuildSettings.scenes)
        {
            if (scene.enabled)
            {
                string name = scene.path.Substring(scene.path.LastIndexOf('/') + 1);
                // Removes the last 6 characters of the file name, which is the length of ".unity".
                // For example, "Levels/Main.unity" becomes "Main".
                name = name.Substring(0, name.Length - 6);
                names.Add(name);
            }
        }
        return names.ToArray();
    }

    [MenuItem("CONTEXT/ReadSceneNames/Update Scene Names")]
    private static void UpdateNames(MenuCommand command)
    {
        ReadSceneNames rsn = (ReadSceneNames)command.context;
        rsn.scenes = ReadNames();
    }

    /// <summary>
    /// Fills the list when the component is added or reset in the inspector.
    /// </summary>
    void Reset()
    {
        scenes = ReadNames();
    }
#endif
}
