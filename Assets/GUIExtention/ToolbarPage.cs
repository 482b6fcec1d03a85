/*
 * Base for the content drawn under a Toolbar option, keeping the window it belongs to so pages can
 * reach that window's manager.
 */
using UnityEngine;

namespace GUIExtention
{
    public abstract class ToolbarPage
    {
        private GUIWindow m_parentWindow;
        public abstract void Draw();


        public ToolbarPage(GUIWindow parentWindow) { this.m_parentWindow = parentWindow; }

        public GUIWindow ParentWindow { get { return m_parentWindow; } }
        public WindowManager Manager { get { return m_parentWindow.Manager; } }
    }
}
