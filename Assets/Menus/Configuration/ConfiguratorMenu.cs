using System;
using System.Linq;
using UnityEngine;
using GUIExtention;

namespace Menus.Configuration
{
    /// <summary>
    /// Configurator first/root Menu class
    /// </summary>
    public class ConfiguratorMenu : CenteredWindow
    {
        /// <summary>
        /// Reset to zero whenever the mouse moves; grows by frame time while it is still.
        /// </summary>
        float counterToShowTooltip;	//how many seconds the mouse has stayed in the same place
        private const float timeToShowTooltip = 2.0f;	//min time in seconds the mouse must rest before the tooltip is shown
        private Vector3 prevmousePosition = new Vector3(); //position of cursour in the previous update
        private AvatarDisplayer m_avatarController;

        public ConfiguratorMenu(AvatarDisplayer avatarController) : base(0.96f, 0.96f)
        {
            m_avatarController = avatarController;
        }
        /// <summary>
        /// Tracks how long the cursor has rested so that CenteredDraw shows tooltips only after a
        /// pause.
        /// </summary>
        protected override void OnUpdate()
        {
            base.OnUpdate();

            //update showing tooltip functionality
            if (this.prevmousePosition != Input.mousePosition)
            {       //mouse has moved	        
                this.prevmousePosition = Input.mousePosition;
                this.counterToShowTooltip = 0;
            }
            else
            {
                this.counterToShowTooltip += Time.deltaTime; // count this to show tooltip
            }
        }

        protected override void CenteredDraw(int windowId)
        {
            GUILayout.Label("Configure Game", GUIStyles.labelMenuStyle);
            GUILayout.Space((int)(10 * GUIStyles.getTitleScale()));

            if (GUILayout.Button(new GUIContent("New Configuration", GUIStyles.configureNewGameImage), GUIStyles.buttonMenuStyle))
            {
                // Pushing the current windows before adding the submenu lets that submenu return
                // here with PopWindows.
                Manager.PushWindows();
                Manager.AddWindow(new GameConfigurationMenu(m_avatarController));
            }

            if (GUILayout.Button(new GUIContent("Edit Configuration", GUIStyles.openGameConfigurationImage), GUIStyles.buttonMenuStyle))
            {
                Manager.PushWindows();
                Manager.AddWindow(new LoadGameConfiguration(m_avatarController));
            }

            if (GUILayout.Button(new GUIContent("Create from Template", GUIStyles.openGameTemplateImage), GUIStyles.buttonMenuStyle))
            {
                Manager.PushWindows();
                Manager.AddWindow(new LoadFromTemplateMenu(m_avatarController));

            }

            if (GUILayout.Button(new GUIContent("Back", GUIStyles.exitImage), GUIStyles.buttonMenuStyle, GUILayout.ExpandWidth(false)))
            {
                // Leaves the configurator by reloading the first scene in the build.
                Application.LoadLevel(0);
            }

            //show tooltip text after the mouse has stayed in the same place for at least 2 secs.
            if (this.counterToShowTooltip >= timeToShowTooltip && !String.IsNullOrEmpty(GUI.tooltip))
            {

                // Rough text width of about 11 pixels per character, in integer arithmetic.
                // Example: 27 characters give 2700/9 = 300.
                float tooltipWidth = GUI.tooltip.Length * 100 / 9;

                // About one 20-pixel line per 200 pixels of text plus 20 of padding. Example:
                // width 300 gives 300/200*20 + 20 = 50.
                float tooltipHeight = tooltipWidth / 200f * 20f + 20f;

                // Short tips get a fixed height of 50; longer ones are capped at 200 wide and wrap
                // onto the computed number of lines.
                if (tooltipWidth < 200f)
                {
                    tooltipHeight = 50f;
                }
                else
                {
                    tooltipWidth = 200f;
                }

                // The prefix is added after the size is computed, so it is not counted in the
                // width or height.
                GUI.tooltip = ".:TIP:.\n" + GUI.tooltip;
                // Input.mousePosition has its origin at the bottom left while GUI uses the top
                // left, hence the flip of y.
                GUI.Label(new Rect(Input.mousePosition.x,
                                   Screen.height - Input.mousePosition.y,
                                   tooltipWidth, tooltipHeight), GUI.tooltip, GUIStyles.configuratorTooltipStyle);

            }
        }

    }
}
