using UnityEngine;
using System.Collections.Generic;

namespace GUIExtention
{
    /// <summary>
    /// Tab strip whose option names and pages are kept in two parallel lists; index i of one always
    /// matches index i of the other.
    /// </summary>
    public class Toolbar
    {
        private List<string> m_options;
        private List<ToolbarPage> m_pages;
        private int m_selectedOption;

        private GUIStyle m_toolBarStyle;
        private GUIStyle m_scrollViewStyle;
        private Vector2 m_scrollPosition = Vector2.zero;

        /// <param name="toolBarStyle">Style of the toolbar</param>
        /// <param name="scrollViewStyle">Style of the background of the earea below toolbar</param>
        public Toolbar(GUIStyle toolBarStyle, GUIStyle scrollViewStyle)
        {
            this.m_options = new List<string>();
            this.m_pages = new List<ToolbarPage>();
            this.m_selectedOption = 0;
            this.m_toolBarStyle = toolBarStyle;
            this.m_scrollViewStyle = scrollViewStyle;
        }

        /********************************
         *    public methods/propties
         ********************************/
        public int SelectedOptionIndex
        {
            get { return m_selectedOption; }
            set
            {
                //filter to be sure the value is within a valid range
                value = value < 0 ? 0 : value >= m_options.Count ? m_options.Count - 1 : value;
                //if there is really a change then also reset the scroll position
                if (value != m_selectedOption)
                {
                    m_selectedOption = value;
                    //reset only when the value has been changed
                    m_scrollPosition = Vector2.zero;
                }
            }
        }

        public int NumberOfOptions
        {
            get { return this.m_options.Count; }
        }

        /// <param name="option">Name of the option shown</param>
        /// <param name="page">Page to be drawn when option is selected</param>
        public void AddPage(string option, ToolbarPage page)
        {
            // Duplicate names are allowed, but RemovePage only removes the first match.
            this.m_options.Add(option);
            this.m_pages.Add(page);
        }

        /// <param name="option">Name of the option to be removed from the toolbar</param>
        public void RemovePage(string option)
        {
            int index = this.m_options.IndexOf(option);
            // Removing a name that is not present throws instead of being ignored.
            if (index < 0)
                throw new System.Collections.Generic.KeyNotFoundException();

            //no exception so far, safe to remove option
            this.m_options.RemoveAt(index);
            // Both lists are removed at the same index to keep them aligned.
            this.m_pages.RemoveAt(index);
            
            //if the selected option in this page was the last one
            //then it has now become out of bounds
            //for this reason correct it
            if (this.m_selectedOption >= this.m_options.Count)
                this.m_selectedOption = this.m_options.Count - 1;
        }

        public void Draw()
        {
            GUILayout.BeginVertical();

            //use this variable to quit early without disturbing GUI
            //only set true if there are no options to be drawn
            bool quitEarly = !(this.m_options.Count > 0);

            //check early if there are any options at all
            //if not, warn user
            if (quitEarly)
            {
                GUILayout.Label("No options on the toolbar");
            }
            else
            {
                //draw the toolbar
                this.SelectedOptionIndex = GUILayout.Toolbar(m_selectedOption, m_options.ToArray(), m_toolBarStyle);
            }

            //make sure that if there are no pages to be drawn, gui is disabled
            bool previouslyEnabled = GUI.enabled;
            // Combined with the caller's state so an enclosing disabled GUI stays disabled.
            GUI.enabled = previouslyEnabled && (!quitEarly);

            //draw the content inside the toolbar
            GUILayout.BeginVertical("box", GUILayout.ExpandHeight(true));
            this.m_scrollPosition = GUILayout.BeginScrollView(this.m_scrollPosition, this.m_scrollViewStyle);
            if (!quitEarly)
            {
                ToolbarPage page = this.m_pages[SelectedOptionIndex];
                // Null pages are allowed and leave the area blank.
                if (page != null)
                    page.Draw();
            }
            GUILayout.EndScrollView();
            GUILayout.EndVertical();

            //restore the GUI
            GUI.enabled = previouslyEnabled;

            GUILayout.EndVertical();
        }
    }
}
