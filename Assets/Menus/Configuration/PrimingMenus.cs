/*
 * Editing windows for the introductory priming text, either for one team or shared by all teams.
 * The base class draws a titled, scrolling text area with Cancel and OK. OK hands the edited text
 * to the subclass's OnTextSave and closes, while Cancel closes without saving. The subclasses
 * differ only in where the starting text comes from and where the saved text goes: one team's
 * PrimingMessage, or the game's global priming message.
 */
namespace Menus.Configuration
{
    using UnityEngine;
    using INVITE.Configuration;

    public abstract class BasePrimingMenu : CenteredWindow
    {
        /// <summary>
        /// Working copy edited in place by the text area and written back only through OnTextSave.
        /// Subclasses set its starting value in their constructors.
        /// </summary>
        protected string _text;
        private string m_menuName;
        private Vector2 m_scrollView;

        public BasePrimingMenu(string menuName)
            : base(0.8f, 0.75f)
        {
            _text = string.Empty;
            this.m_menuName = menuName;
            m_scrollView = Vector2.zero;
        }

        protected override void CenteredDraw(int windowId)
        {
            // Refocusing and raising on every draw keeps this editor in front while it is open.
            GUI.FocusWindow(windowId);
            GUI.BringWindowToFront(windowId);

            int textSize = (int)(GUIStyles.widthMenuWindow / 2 - GUIStyles.widthMenuWindow * 0.055);
            int buttonsSize = textSize / 2;
            GUIStyle linkStyle = new GUIStyle();
            int margin = 10;

            GUILayout.Label(m_menuName, GUIStyles.middleLabel22MenuStyle, GUILayout.ExpandWidth(true));
            GUILayout.Space(margin);

            // The scroll position lives in a field so it survives between OnGUI calls, which
            // rebuild the layout each time.
            m_scrollView = GUILayout.BeginScrollView(m_scrollView, GUILayout.ExpandHeight(true));
            // The empty-text content only attaches a tooltip to the area.
            GUILayout.BeginVertical(new GUIContent(string.Empty, "The text that will be showed during the priming."), new GUIStyle());
            _text = GUILayout.TextArea(_text, GUIStyles.label33MenuStyle);
            GUILayout.EndVertical();
            GUILayout.EndScrollView();

            GUILayout.BeginHorizontal();
            GUILayout.FlexibleSpace();
            // Cancel Button
            if (GUILayout.Button("Cancel", GUIStyles.middleButtonMenuStyle, GUILayout.ExpandWidth(false)))
            {
                CloseWindow();
            }

            // Save Button
            if (GUILayout.Button("OK", GUIStyles.middleButtonMenuStyle, GUILayout.ExpandWidth(false)))
            {
                OnTextSave(_text);
                CloseWindow();
            }

            GUILayout.FlexibleSpace();
            GUILayout.EndHorizontal();
        }

        protected abstract void OnTextSave(string text);
    }

    public class GlobalPrimingMenu : BasePrimingMenu
    {
        private GameConfiguration m_game;

        public GlobalPrimingMenu(GameConfiguration game)
            : base("Introductory Text: All Teams")
        {
            this.m_game = game;
            this._text = string.Empty;

            // Determining the common string, if existing
            for (int i = 0; i < m_game.NrTeams; i++)
            {
                TeamConfiguration team = m_game.GetTeam(i);
                if (!string.IsNullOrEmpty(team.PrimingMessage))
                {
                    this._text = team.PrimingMessage;
                    break;
                }
            }
        }

        protected override void OnTextSave(string text)
        {
            // Writes through the game configuration rather than to any team held by this window.
            m_game.SetGlobalPrimingMessage(text);
        }
    }

    public class TeamPrimingMenu : BasePrimingMenu
    {
        private TeamConfiguration m_team;

        public TeamPrimingMenu(TeamConfiguration team)
            : base("Introductory Text: " + team.Name)
        {
            this.m_team = team;
            // Starts from the team's own current message.
            this._text = this.m_team.PrimingMessage;
        }

        protected override void OnTextSave(string text)
        {
            m_team.PrimingMessage = text;
        }
    }
}
