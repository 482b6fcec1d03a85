using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.IO;
using System.Xml.Serialization;
using INVITE.Configuration;
using UnityEngine;

/// <summary>
/// Represents an entry in the available controller list.
/// </summary>
public struct AgentEntry
{
    public readonly string DLLName;
    public readonly ControlerType controlerType;
    public readonly string DLLPath;
    public readonly string ControlerTypeName;

    /// <summary>
    /// Creates a new entry for the available controler list.
    /// </summary>
    /// <param name="dllName"></param>
    /// <param name="type"></param>
    /// <param name="dllPath"></param>
    /// <param name="ctn"></param>
    public AgentEntry(string dllName, ControlerType type, string dllPath, string ctn)
    {
        this.DLLName = dllName;
        this.controlerType = type;
        this.DLLPath = dllPath;
        this.ControlerTypeName = ctn;
    }

    /// <summary>
    /// Equality ignores DLLName, which is only a display label; two entries are the same controller
    /// when type, path and type name match.
    /// </summary>
    public override bool Equals(object obj)
    {
        if (obj is AgentEntry)
        {
            return (AgentEntry)obj == this;
        }
        else
        {
            return false;
        }
    }

    public override int GetHashCode()
    {
        // DLLPath and ControlerTypeName are null for the constant entries, and hash as empty strings.
        return this.controlerType.GetHashCode() ^ (this.DLLPath ?? string.Empty).GetHashCode() ^ (this.ControlerTypeName ?? string.Empty).GetHashCode();
    }

    public static bool operator ==(AgentEntry e1, AgentEntry e2)
    {
        return e1.controlerType == e2.controlerType && e1.DLLPath == e2.DLLPath && e1.ControlerTypeName == e2.ControlerTypeName;
    }

    public static bool operator !=(AgentEntry e1, AgentEntry e2)
    {
        return !(e1 == e2);
    }
}

//NOTE: This class has been implemented in a lazy manner, many values are produced from this
//      class without caching or grouping.
public static class DirectoryManagement
{
    // subdirectory under the project folder where the game looks for configuration *.xml files
    private const string GAMES_CONFIGURATION_DIRECTORY_PATH = "GameConfigurations/";

    // subdirectory under the project folder where the game looks for config2Server *.xml files
    private const string SERVER_CONFIGURATION_DIRECTORY_PATH = "ConnectionFiles/";

    // subdirectory under the project folder where the game looks for AI player definision files *.dll
    private const string AGENTS_DIRECTORY_PATH = "Agents/";

    private static readonly Type basePlayerType = typeof(INVITE.Player);

    /// <summary>
    /// These built-in controllers are always listed first and have no DLL.
    /// </summary>
    private static readonly AgentEntry[] constantEntries = { new AgentEntry("Human Player", ControlerType.HumanControler, null, null),
                                                             new AgentEntry("Simulated Player", ControlerType.SimulatedControler, null, null)};

    /// <summary>
    /// Returns with a full directory path made from the application
    /// special directory and the given directory string.
    /// </summary>
    /// <param name="directory"></param>
    /// <returns></returns>
    public static String getDataDirectory(String directory)
    {
        String dataPath = UnityEngine.Application.dataPath;
        // Going one level up from the data folder puts the lookup folders beside it rather than
        // inside it.
        dataPath = Path.Combine(dataPath, "..");
        return Path.GetFullPath(Path.Combine(dataPath, directory));
    }

    /// <summary>
    /// The full path of the game configuration files.
    /// </summary>
    public static String GameConfigurationsPath
    {
        get
        {
            return getDataDirectory(GAMES_CONFIGURATION_DIRECTORY_PATH);
        }
    }

    /// <summary>
    /// The full path of the server configuration file.
    /// </summary>
    public static String ServerConfigurationsPath
    {
        get
        {
            return getDataDirectory(SERVER_CONFIGURATION_DIRECTORY_PATH);
        }
    }

    /// <summary>
    /// A list of all the DLLs for the Agents player controller.
    /// </summary>
    public static String AgentsDirectoryPath
    {
        get
        {
            return getDataDirectory(AGENTS_DIRECTORY_PATH);
        }
    }

    /// <summary>
    /// Returns a list of files that contain Game Configurations.
    /// </summary>
    /// <returns></returns>
    public static String[] GetConfigurationFilesPath()
    {
        if (!Directory.Exists(GameConfigurationsPath))
        {
            CreateDirectory(GameConfigurationsPath);
        }

        return Directory.GetFiles(GameConfigurationsPath, "*.xml");
    }
    /// <summary>
    /// Creates subdirectories as needed in order to reach the given path.
    /// </summary>
    /// <param name="path"></param>
    public static void CreateDirectory(String path)
    {
        // get rid of the file name
        path = Path.GetDirectoryName(path);

        // start at the root(drive letter)
        string currentPath = Path.GetPathRoot(path);

        string[] folders = path.Substring(currentPath.Length).Split(new char[] { Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar }
                                    , StringSplitOptions.RemoveEmptyEntries);

        foreach (string folder in folders)
        {
            // build the path,
            currentPath = currentPath + folder;

            // check it, and create it if it doesn't exist
            if (!Directory.Exists(currentPath))
            {
                Directory.CreateDirectory(currentPath);
            }

            // append seperator to get it ready for the next loop
            currentPath += Path.DirectorySeparatorChar;
        }
    }

    /// <summary>
    /// Fetches all valid agent player controllers.
    /// </summary>
    /// <returns></returns>
    public static AgentEntry[] GetAgentsDLL()
    {
        List<AgentEntry> entries = new List<AgentEntry>(constantEntries);
        // Produce a directory path for the current agent path
        String directoryPath = AgentsDirectoryPath;
        try
        {
            // Get all DLLs in the given directory
            String[] files = Directory.GetFiles(directoryPath, "*.dll", SearchOption.AllDirectories);

            // For each DLL, open it
            foreach (String path in files)
            {
                try
                {
                    // LoadFile keeps the assembly loaded for the rest of the process, so
                    // rescanning loads it again rather than refreshing it.
                    Assembly assembly = Assembly.LoadFile(path);
                    // get the relative path to the Agent directory
                    String relativePath = path.Substring(directoryPath.Length);
                    // remove the file extention .dll
                    relativePath = relativePath.Substring(0, relativePath.Length - 4);

                    // Find every class in the DLL that can be used as a player control
                    // This includes all class inherited from a player.
                    var playerTypes = from t in assembly.GetTypes()
                                      where basePlayerType.IsAssignableFrom(t)
                                            && !t.Equals(basePlayerType)
                                      select t;

                    // Add an entry for each player
                    foreach (Type playerType in playerTypes)
                    {
                        String dllPath = relativePath;                        
                        String controlerTypeName = playerType.FullName;
                        String dllName = playerType.Name;
                        // When a short class name is already taken, the full type name is used
                        // instead so the displayed labels stay distinct.
                        if(entries.Any((AgentEntry e) => { return e.DLLName == dllName; }))
                        {
                            dllName = controlerTypeName;
                        }
                        AgentEntry entry = new AgentEntry(dllName, ControlerType.AgentControler, dllPath, controlerTypeName);
                        entries.Add(entry);
                    }
                }
                catch (Exception e)
                {
                    UnityEngine.Debug.LogWarning("Unable to read assembly \"" + path + "\". Cause: " + e.Message);
                }
            }
        }
        catch (Exception e)
        {
            Debug.LogError(e.Message);
        }

        return entries.ToArray();
    }
}
