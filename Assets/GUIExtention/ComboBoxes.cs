using System;
using System.Linq;
using UnityEngine;

namespace GUIExtention
{
    /// <summary>
    /// Base drop-down: shows the selected option as a button and opens a full-screen popup window
    /// listing all options. m_selectedOption is -1 when the value matches no option.
    /// </summary>
    public abstract class ComboBox<T>
    {
        // The index of the selected option.
        private int m_selectedOption = -1;

        // A pointer the window manager currently rendering this window.
        private WindowManager m_windowManager;

        // The list of options this combo box can select.
        private T[] m_options;

        // The rendered label for the combo box options.
        private GUIContent[] m_optionsLabel;

        // The list window that displays all available options for this box.
        private PopupListWindow m_listWindow;

        // A pointer to the parent window of this combo box (optional, could be null).
        private GUIWindow m_parentWindow;

        // A pointer to the listener that represents that state of the list window expanded from the option
        private Rect m_buttonOriginalPosition;
        // A converter of the option to GUIContent conversion
        private ValueToGUIContent m_conversionDelegate;
        // controls
        private bool m_changed = false;

        /// <summary>
        /// Raised when an option is picked from the list.
        /// </summary>
        public event Action<T> OnSelectionChanged;

        /// <summary>
        /// The selected option this combo box represents.
        /// </summary>
        public T SelectedOption
        {
            get
            {
                // With no match, a subclass default is returned instead of indexing the array.
                return m_selectedOption < 0 ? getDefaultValue() : m_options[m_selectedOption];
            }
            set
            {
                int newSelect = OptionSelecter(value, m_options);

                // m_changed is set only on a real change; Draw then reports it through
                // GUI.changed.
                if (newSelect != m_selectedOption)
                {
                    m_selectedOption = newSelect;
                    m_changed = true;
                }
            }
        }

        public GUIContent SelectedLabel
        {
            get
            {
                return m_selectedOption < 0 ? null : m_optionsLabel[m_selectedOption];
            }
        }

        protected ComboBox(WindowManager windowManager, T selectedValue, T[] options, ValueToGUIContent conversionDelegate)
        {
            m_changed = false;
            // -2 differs from any index OptionSelecter can return (including -1), so the first
            // assignment always counts as a change. SelectedOption is read in SetOptions before
            // m_options exists; -2 sends that read to the default value.
            m_selectedOption = -2;
            m_windowManager = windowManager;
            m_conversionDelegate = conversionDelegate;
            SetOptions(options);
            SelectedOption = selectedValue;
        }

        protected abstract T getDefaultValue();

        protected abstract bool IsEqual(T v1, T v2);

        protected virtual int OptionSelecter(T value, T[] options)
        {
            int select = -1;
            for (int i = 0; i < m_options.Length; ++i)
            {
                if (IsEqual(value, m_options[i]))
                {
                    select = i;
                    break;
                }
            }

            return select;
        }

        public void SetOptions(T[] options)
        {
            // The previous value is reapplied after the options change, so the selection follows
            // the value to its new index or becomes -1 if it is gone.
            var autoPrev = SelectedOption;

            if (options == null)
            {
                // A null list is treated as empty so the label and selection code can index it
                // without checks.
                options = new T[0];
            }
            m_options = options;
            m_optionsLabel = new GUIContent[m_options.Length];
            for (int i = 0; i < m_optionsLabel.Length; ++i)
            {
                m_optionsLabel[i] = m_conversionDelegate.Invoke(options[i]);
            }

            SelectedOption = autoPrev;
        }

        /// <summary>
        /// Returns with the maximum width and height bounding rectangle of the given string contents.
        /// </summary>
        /// <param name="style"></param>
        /// <param name="contents"></param>
        /// <returns></returns>
        private static Vector2 getStyleDimentionsForMultipleContents(GUIStyle style, GUIContent[] contents)
        {
            if (contents.Length == 0)
            {
                // An empty list is measured as one empty entry so the result is a real size rather
                // than negative infinity.
                contents = new GUIContent[] { GUIContent.none };
            }
            Vector2 maxDimentions = new Vector2(float.NegativeInfinity, float.NegativeInfinity);
            for (int i = 0; i < contents.Length; ++i)
            {
                Vector2 size = style.CalcSize(contents[i]);
                if (size.x > maxDimentions.x)
                {
                    maxDimentions.x = size.x;
                }
                if (size.y > maxDimentions.y)
                {
                    maxDimentions.y = size.y;
                }
            }

            return maxDimentions;
        }

        /// <summary>
        /// Draws the combo box
        /// </summary>
        /// <param name="buttonStyle">The GUIStyle to this combo box option button.</param>
        /// <param name="elementStyle">The GUIStyle that each option will be drawn with.</param>
        /// <param name="options">The layout options used to reserve the box's space.</param>
        public T Draw(GUIStyle buttonStyle, GUIStyle elementStyle, params GUILayoutOption[] options)
        {
            // Get the demintions of the buttons
            Vector2 contentDimention = getStyleDimentionsForMultipleContents(buttonStyle, m_optionsLabel);

            Rect rect = GUILayoutUtility.GetRect(contentDimention.x, contentDimention.y, options);

            return Draw(rect, buttonStyle, elementStyle);
        }

        public T Draw(Rect position, GUIStyle buttonStyle, GUIStyle elementStyle)
        {
            GUIContent label;
            // A box with no match shows "-".
            if (m_selectedOption < 0)
            {
                label = new GUIContent("-");
            }
            else
            {
                label = m_optionsLabel[m_selectedOption];
            }
            //draw the combo box
            //check we click on it
            if (GUI.Button(position, label, buttonStyle))
            {
                //if we havent been expanded before and we have options
                if ((m_listWindow == null) && m_options.Length > 0)
                {
                    //create a new popup window near the combo box vertically at the same x-axis and it is over all other windows
                    //get current window
                    m_parentWindow = m_windowManager.CurrentlyDrawingWindow;

                    // create the lists window
                    m_listWindow = new PopupListWindow(this, ComboBox<T>.GUIToScreenRect(position));
                    m_listWindow.OnClose += new GUIWindow.WindowEvent(this.OnListClosed);

                    // -- turn off all other windows.
                    changeWindowsState(false);

                    // add it to the window manager
                    m_windowManager.AddWindow(m_listWindow);
                    // focus it
                    m_windowManager.FocusWindow(m_listWindow);

                }
            }
            // During the Layout event the positions are not final, so the check is skipped; if the
            // box moved, the popup closes rather than float away.
            if (m_listWindow != null && Event.current.type != EventType.Layout)
            {
                if (m_listWindow.TestBoxPosition(ComboBox<T>.GUIToScreenRect(position)))
                {
                    m_listWindow.buttonStyle = buttonStyle;
                    m_listWindow.elementStyle = elementStyle;
                    m_listWindow.skin = GUI.skin;
                }
            }
            if (m_changed)
            {
                GUI.changed = true;
                // GUI.changed is kept true through every event until a Repaint, so the change is
                // seen by whichever event's caller checks it.
                if (Event.current.type == EventType.Repaint)
                {
                    m_changed = false;
                }
            }
            return SelectedOption;
        }

        /// <summary>
        /// Converts both corners to screen space because the popup is drawn in its own window, not
        /// in the box's parent window.
        /// </summary>
        private static Rect GUIToScreenRect(Rect guiRect)
        {
            Vector2 point1 = new Vector2(guiRect.x, guiRect.y);
            Vector2 point2 = new Vector2(guiRect.x + guiRect.width, guiRect.y + guiRect.height);
            point1 = GUIUtility.GUIToScreenPoint(point1);
            point2 = GUIUtility.GUIToScreenPoint(point2);
            return new Rect(point1.x, point1.y, point2.x - point1.x, point2.y - point1.y);
        }

        private void changeWindowsState(bool enabled)
        {
            foreach (GUIWindow window in this.m_windowManager.Windows)
            {
                window.Enabled = enabled;
            }
        }

        /// <summary>
        /// Restores the parent window once the option list is closed.
        /// </summary>
        /// <param name="window"></param>
        private void OnListClosed(GUIWindow window)
        {
            m_listWindow = null;
            m_windowManager.FocusWindow(m_parentWindow);
            m_parentWindow = null;
            changeWindowsState(true);
        }

        /// <summary>
        /// Converts the given value to a GUIContent.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public delegate GUIContent ValueToGUIContent(T value);

        /// <summary>
        /// A private window that draws the available options the current combo box is selecting from.
        /// </summary>
        private class PopupListWindow : GUIWindow
        {
            // A record of the original combo box position
            private Rect m_comboBoxOriginalPosition;

            // A reference to the style used to render the select button.
            public GUIStyle buttonStyle;
            // A reference to the style used to render all options in the list.
            public GUIStyle elementStyle;
            // A reference to the style of the whole skin.
            public GUISkin skin;

            // The parent combo box this window is listening to.
            private ComboBox<T> m_parentBox;

            // records the scroll position of this window.
            private float m_scroll = 0;

            public PopupListWindow(ComboBox<T> parentBox, Rect comboBoxOriginalPosition)
                : base(UnityEngine.GUIStyle.none, getScreenRect())
            {
                m_comboBoxOriginalPosition = comboBoxOriginalPosition;
                m_parentBox = parentBox;
                // The popup places its controls by hand, since option rectangles are computed from
                // the box's screen position.
                useLayout = false;
            }

            private static Rect getScreenRect()
            {
                return new Rect(0, 0, Screen.width, Screen.height);
            }

            /// <summary>
            /// Closes the combo box window if the position has changed.
            /// </summary>
            /// <param name="position"></param>
            /// <returns></returns>
            public bool TestBoxPosition(Rect position)
            {
                if (m_comboBoxOriginalPosition != position)
                {
                    CloseWindow();
                    return false;
                }
                return true;
            }

            protected override void OnUpdate()
            {
                // Re-read every update so the full-screen popup follows screen size changes.
                this.WindowRect = getScreenRect();
            }

            private int DrawOptions(Rect startPosition, float heightSteps)
            {
                int selection = -1; // result
                for (int i = 0; i < m_parentBox.m_optionsLabel.Length; ++i)
                {
                    if (GUI.Button(startPosition, m_parentBox.m_optionsLabel[i], elementStyle))
                    {
                        // pass out the selected option
                        selection = i;
                    }

                    if (!String.IsNullOrEmpty(m_parentBox.m_optionsLabel[i].tooltip))
                    {
                        var helpStyle = GUIStyles.HelpButtonStyle;
                        Rect helpBtnRect = new Rect(startPosition);
                        // calculate new rect
                        helpBtnRect.y += elementStyle.padding.top;
                        helpBtnRect.height -= elementStyle.padding.vertical;
                        // The help button sits to the right of the option, square, and inset by
                        // the element style's vertical padding.
                        helpBtnRect.x += startPosition.width;
                        helpBtnRect.width = helpBtnRect.height;
                        // set the button 
                        if (GUI.Button(helpBtnRect, GUIContent.none, helpStyle))
                        {
                            // close window
                            CloseWindow();
                            // code for when the help button is clicked
                            Manager.AddWindow(new MessageWindow(m_parentBox.m_optionsLabel[i].tooltip));
                        }
                    }

                    // heightSteps is negative when expanding upwards, so the options then stack
                    // above the box.
                    startPosition.y += heightSteps;
                }
                return selection;
            }

            protected override void OnManagerSet(WindowManager manager)
            {
                base.OnManagerSet(manager);
                if (manager != null)
                {
                    manager.FocusWindow(this);
                }
            }
            protected override void OnDraw(int windowId)
            {
                // prefer to be above all others
                this.Layer = 500;
                // set the stlye
                GUISkin parentSkin = GUI.skin;
                GUI.skin = skin;

                // get the required width/height of the list
                // --- dimentions of the largest element in the list + with the scroll
                Vector2 listDimentions = getStyleDimentionsForMultipleContents(elementStyle, m_parentBox.m_optionsLabel);
                float heightSteps = listDimentions.y;
                // --- look for the largest width
                if (listDimentions.x < m_comboBoxOriginalPosition.width)
                {
                    listDimentions.x = m_comboBoxOriginalPosition.width;
                }
                float totalHeight = heightSteps * m_parentBox.m_optionsLabel.Length; // total heightframe (for scrolling)
                // --- expand in the opposite direction if it machs the screen
                Rect screenRect = getScreenRect();
                bool expandUpwards = false;
                bool screenLimited = false;
                // Space below and above the box in screen pixels; e.g. box at y 500 with height 30
                // on a 600-high screen leaves 70 below and 500 above.
                float heightAfter = screenRect.height - (m_comboBoxOriginalPosition.y + m_comboBoxOriginalPosition.height); // the amount of space after the combo box
                float heightBefore = m_comboBoxOriginalPosition.y; // the amount of space before the combo box
                if (heightAfter < totalHeight)
                {
                    // Neither side fits the whole list: the larger side is used and the list
                    // becomes scrollable.
                    if (heightBefore < totalHeight)
                    {
                        // we cant contain this
                        expandUpwards = heightAfter < heightBefore;
                        screenLimited = true;
                    }
                    else
                    {
                        expandUpwards = true;
                    }
                }

                // start drawing the box(s)
                Rect optionHolder = new Rect(0, 0, listDimentions.x, listDimentions.y);
                heightSteps = expandUpwards ? -heightSteps : heightSteps;
                int selection = -1;
                // --- draw all options
                if (!screenLimited)
                {
                    optionHolder.x = m_comboBoxOriginalPosition.x;
                    optionHolder.y = m_comboBoxOriginalPosition.y + heightSteps;

                    selection = DrawOptions(optionHolder, heightSteps);
                }
                // --- draw option in scroll view
                else
                {
                    // the max height the list element can be
                    float maxHeight = Math.Min((expandUpwards) ? heightBefore : heightAfter, totalHeight);
                    // calculate scroll bar size
                    var scrollstyle = GUI.skin.verticalScrollbar;
                    Vector2 scrollDimentions = scrollstyle.CalcSize(GUIContent.none);
                    Rect scrollRect = new Rect(m_comboBoxOriginalPosition.x,
                                               m_comboBoxOriginalPosition.y,
                                               scrollDimentions.x,
                                               maxHeight);
                    // Below, the scroll area starts one row under the box's top, matching where
                    // the unscrolled list would start.
                    scrollRect.y += (expandUpwards) ? -maxHeight : heightSteps;
                    float horzSpace = screenRect.width - (scrollRect.x + listDimentions.x + scrollRect.width);
                    // The scrollbar goes to the right of the list; if it would run past the screen
                    // edge it is placed left of the box instead.
                    if (horzSpace < 0)
                    {
                        scrollRect.x += -scrollRect.width;
                    }
                    else
                    {
                        scrollRect.x += listDimentions.x;
                    }

                    // draw the scrollbar
                    m_scroll = GUI.VerticalScrollbar(scrollRect, m_scroll, maxHeight, 0, totalHeight);

                    // draw the option container, where the scrollbar is: above the box or below it
                    Rect contentRect = new Rect(m_comboBoxOriginalPosition.x,
                                                scrollRect.y,
                                                listDimentions.x,
                                                maxHeight);

                    // Calculate the draw postion of the scroll/slider
                    optionHolder.y = -m_scroll;
                    // Begin Owercontainer
                    GUI.BeginGroup(contentRect);

                    // the options scroll downwards inside the container whichever way it opens
                    selection = DrawOptions(optionHolder, Math.Abs(heightSteps));

                    GUI.EndGroup();
                }

                // Detect a combo box element selection.
                if (selection >= 0)
                {
                    // set result
                    if (m_parentBox.m_selectedOption != selection)
                    {
                        // Selection is written directly to the index, bypassing the setter, and
                        // the event fires only when the index really changes.
                        m_parentBox.m_selectedOption = selection;
                        if (m_parentBox.OnSelectionChanged != null)
                        {
                            m_parentBox.OnSelectionChanged.Invoke(m_parentBox.SelectedOption);
                        }
                        m_parentBox.m_changed = true;
                    }

                    // close window
                    CloseWindow();
                }
                // On anything other than the scrollbar is pressed.
                else if (Event.current.type == EventType.MouseDown)
                {
                    // Any other click closes the popup and is consumed so it does not reach the
                    // windows underneath.
                    Event.current.Use();
                    // close box
                    CloseWindow();
                }

                // The skin is restored so the popup's skin does not leak into later drawing.
                GUI.skin = parentSkin;
            }

        } // ---- EOF popupList class
    }

    /// <summary>
    /// A combo box dedicated to storing strings.
    /// </summary>
    public class StringComboBox : ComboBox<string>
    {
        private bool m_partialEqual;

        /// <summary>
        /// Creates a new string combo box.
        /// </summary>
        /// <param name="windowManager"></param>
        /// <param name="initialValue">The value the combobox starts with.</param>
        /// <param name="options">The list of strings that this combobox can select from.</param>
        public StringComboBox(WindowManager windowManager, string initialValue, string[] options)
            : base(windowManager, initialValue, options, stringToGUIContent)
        {
            this.m_partialEqual = false;
        }

        /// <summary>
        /// Creates a new string combo box.
        /// </summary>
        /// <param name="windowManager"></param>
        /// <param name="initialValue">The value the combobox starts with.</param>
        /// <param name="options">The list of strings that this combobox can select from.</param>
        /// <param name="partialEqual">Use the string comparison where the closest string matched over the range is selectable.</param>
        public StringComboBox(WindowManager windowManager, string initialValue, string[] options, bool partialEqual)
            : base(windowManager, initialValue, options, stringToGUIContent)
        {
            this.m_partialEqual = partialEqual;
            // The base constructor selected with exact matching; select again with the flag set.
            SelectedOption = initialValue;
        }

        /// <summary>
        /// Creates a new string combo box.
        /// </summary>
        /// <param name="windowManager"></param>
        /// <param name="initialValue">The value the combobox starts with.</param>
        /// <param name="options">The list of strings that this combobox can select from.</param>
        /// <param name="partialEqual">Use the string comparison where the closest string matched over the range is selectable.</param>
        /// <param name="valueToGUIContent">Convets the string to GUI content.</param>
        public StringComboBox(WindowManager windowManager, string initialValue, string[] options, bool partialEqual, ValueToGUIContent valueToGUIContent)
            : base(windowManager, initialValue, options, valueToGUIContent)
        {
            this.m_partialEqual = partialEqual;
            SelectedOption = initialValue;
        }

        private static GUIContent stringToGUIContent(string value)
        {
            return new GUIContent(value);
        }

        protected override string getDefaultValue()
        {
            return null;
        }

        protected override bool IsEqual(string v1, string v2)
        {
            return v1 == v2;
        }

        protected override int OptionSelecter(string value, string[] options)
        {
            // Without partial matching, only an exact match selects an option.
            if (!this.m_partialEqual)
            {
                return base.OptionSelecter(value, options);
            }

            if (options == null || value == null)
            {
                return -1;
            }

            int selection = -1, score = -1, selectionScore;

            for (int i = 0; i < options.Length; ++i)
            {
                string option = options[i];
                // Score each letter
                selectionScore = -1;
                for (int c = 0; c < value.Length && c < option.Length; ++c)
                {
                    if (value[c] == option[c])
                    {
                        selectionScore += 1;
                    }
                    else
                    {
                        // Letter doesn't match set it.
                        break;
                    }
                }

                if (selectionScore > score)
                {
                    score = selectionScore;
                    selection = i;
                }
            }
            return selection;
        }
    }

    /// <summary>
    /// A enum selecter.
    /// </summary>
    /// <typeparam name="E"></typeparam>
    public class EnumComboBox<E> : ComboBox<E>
    {
        /// <summary>
        /// Creates a selector for the given enumeration type.
        /// </summary>
        /// <param name="windowManager"></param>
        /// <param name="initialValue"></param>
        public EnumComboBox(WindowManager windowManager, E initialValue)
            : base(windowManager, initialValue, (E[])Enum.GetValues(typeof(E)), enumToGUIContent)
        {

        }

        private static GUIContent enumToGUIContent(E value)
        {
            String name = Enum.GetName(typeof(E), value);
            return new GUIContent(name);
        }

        protected override E getDefaultValue()
        {
            return default(E);
        }

        protected override bool IsEqual(E v1, E v2)
        {
            return v1.Equals(v2);
        }
    }
}
