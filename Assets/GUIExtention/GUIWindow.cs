using UnityEngine;

namespace GUIExtention
{
    /// <summary>
    /// Base for a window owned by a WindowManager; subclasses draw their content in OnDraw and are
    /// stacked by Layer, then by creation time.
    /// </summary>
    public abstract class GUIWindow
    {
        //internal stuff
        internal WindowManager i_manager;

        //private section
        private GUIStyle m_windowStyle;
        private Rect m_windowRect;
        private int m_layer;

        //protected section
        protected abstract void OnDraw(int windowId);
        protected bool useLayout = true;  //when set to true, use GUILayout for the window. otherwise use normal GUI

        //public section
        public delegate void WindowEvent(GUIWindow window);
        public event WindowEvent OnClose;
        /// <summary>
        /// Tie-breaker when two windows share a layer, so the older window sorts first and is drawn
        /// underneath.
        /// </summary>
        public readonly long CreationTimeStamp = System.DateTime.Now.Ticks;

        //constructor
        public GUIWindow(GUIStyle windowStyle, Rect windowPosition)
        {
            // Windows start enabled; Enabled only toggles GUI.enabled while drawing, it does not
            // hide the window.
            Enabled = true;
            this.m_windowStyle = windowStyle;
            this.m_windowRect = windowPosition;
        }

        /****************************
         *    to be overriden       *
         ****************************/
        protected virtual void OnManagerSet(WindowManager manager) { }
        protected virtual void OnUpdate() { }

        /*******************************
         *    public methods/propties
         *******************************/
        public bool Enabled { get; set; }
        public WindowManager Manager
        {
            get { return i_manager; }
        }

        public int Layer
        {
            get { return m_layer; }
            set
            {
                //if the number is the same there is not point 
                //in setting and sorting the next time updated
                if (m_layer == value)
                    return;
                m_layer = value;
                // A window not yet added to a manager only stores the layer; it is sorted once
                // AddWindow marks the manager dirty.
                if (i_manager != null)
                    i_manager.i_isDirty = true;
            }
        }

        public Vector2 WindowPosition
        {
            get { return new Vector2(m_windowRect.x, m_windowRect.y); }
            set { m_windowRect.x = value.x; m_windowRect.y = value.y; }
        }

        public int WindowWidth
        {
            get { return (int)m_windowRect.width; }
            // Negative sizes are clamped to 0; the getters truncate the float size to an int, so
            // 10.7 reads back as 10.
            set { m_windowRect.width = value < 0 ? 0 : (float)value; }
        }

        public int WindowHeight
        {
            get { return (int)m_windowRect.height; }
            set { m_windowRect.height = value < 0 ? 0 : (float)value; }
        }

        public Rect WindowRect
        {
            get { return m_windowRect; }
            set { m_windowRect = value; }
        }

        /// <summary>
        /// Requires that the window was added to a manager, since the manager is used without a
        /// null check. Listeners run before the window is removed.
        /// </summary>
        public void CloseWindow()
        {
            if (OnClose != null)
                OnClose(this);
            i_manager.onWindowClosed(this);
        }

        /*****************************
         *    internal methods
         *****************************/
        internal void Draw(bool shouldFocus, bool bringToFront)
        {
            //start by getting the controlId the GUI.Window/GUILayout.Window would use
            int id = GUIUtility.GetControlID(FocusType.Passive, m_windowRect);

            //draw the window, which keeps the place and size it is dragged or laid out to
            if (useLayout)
                m_windowRect = GUILayout.Window(id, m_windowRect, internal_onDraw, GUIContent.none, m_windowStyle);
            else
                m_windowRect = GUI.Window(id, m_windowRect, internal_onDraw, GUIContent.none, m_windowStyle);

            //do the focusing
            if (shouldFocus)
                GUI.FocusWindow(id);
            if (bringToFront)
                GUI.BringWindowToFront(id);
        }

        /// <summary>
        /// Called with null when the window is closed, so overrides must accept a null manager.
        /// </summary>
        internal void internal_onManagerSet(WindowManager manager)
        {
            this.OnManagerSet(manager);
        }

        internal void internal_update() { this.OnUpdate(); }

        /*************************************
         *    private methods
         *************************************/
        private void internal_onDraw(int windowId)
        {
            //set the enabled state of GUI
            //we want this to be always set and be restored before returning
            bool previouslyEnabled = GUI.enabled;
            // Saved and restored around OnDraw so a disabled window does not leave the rest of the
            // GUI disabled.
            GUI.enabled = Enabled;

            //make sure the window manager knows that this window is being drawn
            //reset the same on exit
            this.i_manager.i_currentlyDrawingWindow = this;
            // Exceptions from OnDraw are logged rather than rethrown, so one failing window does
            // not stop the others from drawing.
            try
            {
                OnDraw(windowId);
            }
            catch (System.Exception e)
            {
                Debug.LogWarning("Exeption in GUIWindow. It was caught to prevent system failure. Please check log.");
                Debug.LogError(e);
            }
            // Cleared after every draw so CurrentlyDrawingWindow is non-null only while a window's
            // content is being drawn.
            this.i_manager.i_currentlyDrawingWindow = null;

            GUI.enabled = previouslyEnabled;
        }
    }
}
