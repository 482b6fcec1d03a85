/*
 * Saves a game configuration as an XML file, using a text field for the name and a combo box of
 * existing file names that begin with what was typed. OnManagerSet reads the file names and builds
 * the combo box, so the window needs a manager before it is drawn. Save adds .xml if it is missing
 * and asks before overwriting an existing file. It then serializes and shows a confirmation
 * message, and closing that message also closes this menu and pops the manager's windows.
 */
using System.Linq;
using System.Collections.Generic;
using System.IO;

using GUIExtention;
using UnityEngine;
using INVITE.Configuration;

public class SaveMenu : CenteredWindow
{
    private string m_filename;
    private GameConfiguration m_game;
    /// <summary>
    /// File names only, without directories, read once when the manager is set. The combo box shows
    /// a filtered subset of these.
    /// </summary>
    private string[] m_allFiles;
    private StringComboBox m_availableFiles;
    /// <summary>
    /// The popup that is currently open, either the overwrite question or the saved message, so
    /// that the handlers can close or clear it.
    /// </summary>
    private GUIWindow m_popupWindow;

    public SaveMenu(string filename, GameConfiguration game)
        : base(0.9f, 0.5f)
    {
        this.m_filename = filename;
        this.m_game = game;
    }

    protected override void OnManagerSet(WindowManager manager)
    {
        base.OnManagerSet(manager);
        if (manager == null)
        {
            return;
        }

        manager.FocusWindow(this);

        m_allFiles = DirectoryManagement.GetConfigurationFilesPath().Select(p => Path.GetFileName(p)).ToArray();
        // Picking an entry replaces the typed name through OnSelectionChange.
        m_availableFiles = new StringComboBox(manager, m_filename, m_allFiles, true);
        m_availableFiles.OnSelectionChanged += OnSelectionChange;
        updateOptions();
    }

    private void OnSelectionChange(string newValue)
    {
        m_filename = newValue;
    }

    private void updateOptions()
    {
        m_availableFiles.SelectedOption = m_filename;
        List<string> newOptions = new List<string>();
        foreach (string file in m_allFiles)
        {
            // Keeps only files whose names start with the typed text. Typing "team" keeps
            // "team1.xml" but not "myteam.xml", and an empty name keeps every file.
            if (file.Length >= m_filename.Length && file.IndexOf(m_filename) == 0)
            {
                newOptions.Add(file);
            }
        }
        m_availableFiles.SetOptions(newOptions.ToArray());
    }

    protected override void CenteredDraw(int windowId)
    {
        this.Layer = 100;
        GUILayout.BeginVertical();
        GUILayout.Label("Save Configuration", GUIStyles.labelMenuStyle);
        GUILayout.Space(10 * GUIStyles.getTitleScale());

        GUILayout.BeginVertical("Box");
        GUILayout.BeginHorizontal();
        GUILayout.Label("Filename: ", GUIStyles.simpleLabelStyle, GUILayout.ExpandWidth(false));
        GUILayout.Space(5);
        // GUI.changed is cleared and then restored with OR, so only the text field's own edit
        // triggers the refilter, while changes from earlier controls still reach the caller.
        var changedBefore = GUI.changed;
        GUI.changed = false;
        this.m_filename = GUILayout.TextField(m_filename, GUIStyles.rowLabelStyle, GUILayout.ExpandWidth(true));
        if (GUI.changed)
        {
            this.updateOptions();
        }
        GUI.changed |= changedBefore;

        GUILayout.Space(5);
        m_availableFiles.Draw(GUIStyles.ComboBoxButtonStyle, GUIStyles.ComboBoxListElementStyle, GUILayout.ExpandWidth(false));
        GUILayout.EndHorizontal();
        GUILayout.EndVertical();

        string error = null;
        // An empty name or one like ".xml" has no stem, so Save stays disabled until a name is
        // typed.
        if (Path.GetFileNameWithoutExtension(this.m_filename) == string.Empty)
            error = "You must specify a name for the file.";

        if (error != null)
        {
            GUILayout.Label(error, GUIStyles.labelMenuStyle4);
        }

        GUILayout.FlexibleSpace();

        GUILayout.BeginHorizontal();
        // Back button
        if (GUILayout.Button("Cancel", GUIStyles.middleButtonMenuStyle))
        {
            close();
        }

        GUILayout.FlexibleSpace();

        // Continue button
        var oldState = GUI.enabled;
        // Only the Save button is disabled this way. The earlier state is restored after it, so
        // later controls are unaffected.
        GUI.enabled = oldState && error == null;
        if (GUILayout.Button("Save", GUIStyles.middleButtonMenuStyle, GUILayout.ExpandWidth(false)))
        {
            // The check is case-sensitive, so "a.XML" becomes "a.XML.xml".
            if (Path.GetExtension(this.m_filename) != ".xml")
            {
                this.m_filename += ".xml";
            }

            string completePath = DirectoryManagement.GameConfigurationsPath + "/" + m_filename;
            if (File.Exists(completePath))
            {
                // Saving waits for the Yes callback, and the popup is kept so that the callback
                // can close it.
                ConfigurationMenu.FileAlreadyExistsPopup fileExistsPopup = new ConfigurationMenu.FileAlreadyExistsPopup(m_filename);
                fileExistsPopup.OnYesPressed += OnOverwriteConfirm;
                Manager.AddWindow(fileExistsPopup);
                m_popupWindow = fileExistsPopup;
            }
            else
            {
                saveFile(completePath);
            }
        }

        GUI.enabled = oldState;
        GUILayout.EndHorizontal();
        GUILayout.EndVertical();
    }

    private void saveFile(string completePath)
    {
        DirectoryManagement.CreateDirectory(completePath);

        // CreateDirectory gets the relative path, while Serialize gets it joined to the
        // application data folder.
        m_game.Serialize(Path.Combine(Application.dataPath, completePath));
        m_popupWindow = new MessageWindow("Your file has been successfully saved.");
        Manager.AddWindow(m_popupWindow);
        // Closing this message then closes the whole save menu.
        m_popupWindow.OnClose += OnSaveFileEndClose;
    }

    private void OnOverwriteConfirm(GUIWindow window)
    {
        // Closes the question before the saved message takes its place in the popup field.
        m_popupWindow.CloseWindow();
        m_popupWindow = null;

        saveFile(DirectoryManagement.GameConfigurationsPath + "/" + m_filename);
    }

    private void OnSaveFileEndClose(GUIWindow window)
    {
        m_popupWindow = null;

        close();
    }

    private void close()
    {
        this.CloseWindow();
        // Reached from both Cancel and the end of a successful save.
        Manager.PopWindows();
    }
}
