/*
 * Loads help texts once, when Instance is created, from an XML file in the data directory. Each
 * child element of the root maps its name to the value of its first child node. The indexer
 * returns the text for a tag, or a fallback message naming the tag.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;
using System;
using System.IO;

public sealed class HelpTextLoader
{
    private const string HELP_TEXTS_FILE = "helpTexts.xml";
    //singleton
    public static readonly HelpTextLoader Instance = new HelpTextLoader();

    private SortedDictionary<string, string> m_helpTexts;
    
    private HelpTextLoader()
    {
        string filepath = DirectoryManagement.getDataDirectory(string.Empty) + Path.DirectorySeparatorChar + HELP_TEXTS_FILE;
        if (!File.Exists(filepath))
        {
            Debug.LogWarning("Help texts file not found");
            return;
        }

        // The dictionary is created only after the file check, so a missing file leaves it null,
        // and every lookup then ends in the indexer's catch.
        m_helpTexts = new SortedDictionary<string, string>();
        using (FileStream fs = File.OpenRead(filepath))
        {
            XmlDocument file = new XmlDocument();
            file.XmlResolver = null;
            file.Load(fs);

            try
            {
                foreach (XmlNode node in file.FirstChild.ChildNodes)
                {
                    // Entries read before a failure are kept. A later element with the same name
                    // overwrites an earlier one.
                    m_helpTexts[node.Name] = node.FirstChild.Value;
                }
            }
            catch (Exception fe)
            {
                Debug.LogError("An error ocurred while ready the help file. " + fe.Message);
                Debug.LogWarning("Help file loading aborted");
            }
        }

    }

    public string this[string tag]
    {
        get
        {
            
                try
                {
                    // A missing tag, or a null dictionary, throws here, and execution falls
                    // through to the fallback text below.
                    return m_helpTexts[tag];
                }
                catch(Exception)
                {
                    
                }
            
            return "help text not found for tag <" + tag + ">";
        }
    }
}
