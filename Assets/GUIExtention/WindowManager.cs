/*
 * Keeps an ordered list of windows, drawing each one per GUI pass and calling each window's update
 * hook from Update. AddWindow links a window to this manager, and a window's Layer change marks
 * the manager dirty. While dirty, the list is re-sorted on the next Repaint event so lower layers
 * draw first. PushWindows and PopWindows swap whole window sets through a stack.
 */
using UnityEngine;
using System.Collections.Generic;


namespace GUIExtention
{
    public class WindowManager
    {
        private MonoBehaviour m_parentMonoBehaviour;
        /// <summary>
        /// Window lists set aside by PushWindows, restored last-in first-out by PopWindows.
        /// </summary>
        private Stack<List<GUIWindow>> m_saveStack;
        private List<GUIWindow> m_list;

        //internal stuff
        internal bool i_isDirty;
        /// <summary>
        /// Set by a window only while its OnDraw runs, and null otherwise.
        /// </summary>
        internal GUIWindow i_currentlyDrawingWindow;

        public WindowManager(MonoBehaviour parentMonoBehaviour)
        {
            m_parentMonoBehaviour = parentMonoBehaviour;
            m_saveStack = new Stack<List<GUIWindow>>();
            m_list = new List<GUIWindow>();
            i_isDirty = false;
        }

        /*********************
         *    public stuff
         *********************/
        public bool HasWindowsOpened { get { return m_list.Count > 0; } }
        public MonoBehaviour ParentBehaviour { get { return m_parentMonoBehaviour; } }
        /// <summary>
        /// Returns a copy, so callers can change it without touching the managed list.
        /// </summary>
        public List<GUIWindow> Windows { get { return new List<GUIWindow>(m_list); } }
        public GUIWindow CurrentlyDrawingWindow { get { return i_currentlyDrawingWindow; } }

        public void Draw()
        {
            //create a copy to be safe
            List<GUIWindow> windows = new List<GUIWindow>(m_list);
            for (int i = 0, e = windows.Count; i < e; i++)
            {
                GUIWindow w = windows[i];
                // The last window in list order is brought to front, so after sorting the highest
                // layer ends up on top.
                w.Draw(object.ReferenceEquals(w, m_focusedWindow), i == e - 1);
            }
            
            //update the order of the windows whenever dirty
            if (i_isDirty && Event.current.type == EventType.Repaint)
            {
                m_list.Sort(layerComparer);
                i_isDirty = false;
            }
        }

        /// <summary>
        /// Sorts by ascending layer; equal layers fall back to creation ticks, so the
        /// earlier-created window comes first.
        /// </summary>
        private static int layerComparer(GUIWindow w1, GUIWindow w2)
        {
            int dif = w1.Layer - w2.Layer;
            if (dif == 0)
                return (int)(w1.CreationTimeStamp - w2.CreationTimeStamp);
            else
                return dif;
        }

        public void Update()
        {
            //create a copy to be safe
            List<GUIWindow> windows = new List<GUIWindow>(m_list);
            foreach (var w in windows)
            {
                w.internal_update();
            }
        }

        /// <summary>
        /// Throws if the window already has a manager; marking dirty makes the next repaint sort it
        /// into place.
        /// </summary>
        public void AddWindow(GUIWindow window)
        {
            if (window.i_manager != null)
                throw new System.Exception("The give window is already added to a window manager");

            m_list.Add(window);
            window.i_manager = this;

            //notifcaion that our state has changed
            window.internal_onManagerSet(this);
            i_isDirty = true;
        }

        /// <summary>
        /// Does nothing when empty, so no empty list is ever saved.
        /// </summary>
        public void PushWindows()
        {
            if (m_list.Count > 0)
            {
                m_saveStack.Push(m_list);
                m_list = new List<GUIWindow>();
                i_isDirty = true;
            }
        }

        /// <summary>
        /// Replaces the current list with the most recently pushed one; throws when none was
        /// pushed.
        /// </summary>
        public void PopWindows()
        {
            if (m_saveStack.Count > 0)
            {
                m_list = m_saveStack.Pop();
                i_isDirty = true;
            }
            else
                throw new System.Exception("The windows stack is empty");
        }

        private GUIWindow m_focusedWindow;
        /// <summary>
        /// Null is allowed and clears focus.
        /// </summary>
        public void FocusWindow(GUIWindow window)
        {
            if (window != null && !object.ReferenceEquals(window.i_manager, this))
                throw new System.Exception("The given window does not belong to this window manager");

            m_focusedWindow = window;
        }

        /// <summary>
        /// Only a window found in the current list is told, by a null manager, that it has been
        /// removed.
        /// </summary>
        internal void onWindowClosed(GUIWindow window)
        {
            if (m_list.Remove(window))
                window.internal_onManagerSet(null);
        }
    }
}
