/*
 * Lets a user edit avatar appearance settings for one player, for every player of one team, or for
 * every player of every team, depending on which of the player and team arguments are null. The
 * constructor fixes that scope and the window title. OnManagerSet seeds six enum combo boxes and
 * their flags from one existing avatar. CenteredDraw renders them on each pass and pushes changes
 * to the shared AvatarDisplayer preview through UpdateAvatar, while OnUpdate sizes the preview
 * texture from the rectangle captured at the last repaint. OK writes the values into every avatar
 * in scope through SaveChanges before closing, and Cancel closes without writing.
 */
namespace Menus.Configuration
{
	using GUIExtention;
    using UnityEngine;
    using INVITE.Configuration;
    using System;

    /// <summary>
    /// Menu that allows to change one or several characters properties
    /// </summary>
    public class AvatarConfigurationMenu : CenteredWindow
    {
        /// <summary>
        /// Scroll offset of the settings column, kept between passes because
        /// GUILayout.BeginScrollView returns the updated value.
        /// </summary>
        private Vector2 m_scrollPosition;
        private GameConfiguration dllLoader = new GameConfiguration();
        private AvatarDisplayer m_avatarDisplayer;
        /// <summary>
        /// Preview area laid out during the last Repaint event; it stays zero-sized until the first
        /// repaint, and OnUpdate resizes the preview texture to match it.
        /// </summary>
        private Rect m_previewRect = new Rect();
        /// <summary>
        /// Scope of the edit: a non-null player takes precedence, then a non-null team, otherwise
        /// every team in m_gameConfig. The constructor title, the initial values in OnManagerSet
        /// and SaveChanges all test them in this same order.
        /// </summary>
        private GameConfiguration m_gameConfig;
        private TeamConfiguration m_team;
        private PlayerConfiguration m_player;
        private GUIContent m_windowLabel;

        /// <summary>
        /// Each setting pairs a combo box holding the edited value with a flag. The color and hair
        /// style flags mark the value for GenerateRandom and grey out the combo box, while the
        /// avatar type flag is the User Defined toggle.
        /// </summary>
        private EnumComboBox<TagNameColors> m_tagnameColorComboBox;
        private bool m_randomTagnameColor;

        private EnumComboBox<UniformColors> m_uniformColorsComboBox;
        private bool m_randomUniformColor;

        private EnumComboBox<AvatarTypes> m_avatarTypesComboBox;
        private bool m_avatarTypeDefinedByPlayer;

        private EnumComboBox<SkinColors> m_skinColorsComboBox;
        private bool m_randomSkinColor;

        private EnumComboBox<HairStyles> m_hairStylesComboBox;
        private bool m_randomHairStyle;

        private EnumComboBox<HairColors> m_hairColorComboBox;
        private bool m_randomHairColor;

        /// <summary>
        /// Default constructor
        /// </summary>
        public AvatarConfigurationMenu(GameConfiguration gameConfig, TeamConfiguration team, PlayerConfiguration player, AvatarDisplayer displayer) : base(0.96f, 0.96f)
        {
            m_avatarDisplayer = displayer;

            m_gameConfig = gameConfig;
            m_team = team;
            m_player = player;

            m_scrollPosition = Vector2.zero;
            // The preview is switched on here and switched off again in exit.
            m_avatarDisplayer.enablePreview(true);


            // Title example: a player named P in team T gives "Set Avatar: P of Team T", and with
            // both null it reads "Set Avatar: All Teams". m_team is also dereferenced in the
            // player case, so a player must come with its team.
            string level_name = "Set Avatar: ";

            if (m_player != null)
                level_name += m_player.Name + " of Team " + m_team.Name;
            else if (m_team != null)
                level_name += "Team " + m_team.Name;
            else
                level_name += "All Teams";

            m_windowLabel = new GUIContent(level_name);
        }

        /// <summary>
        /// The combo boxes take the window manager, so they are built here rather than in the
        /// constructor; a null manager stops after the base call and builds nothing.
        /// </summary>
        protected override void OnManagerSet(WindowManager manager)
        {
            base.OnManagerSet(manager);

            if (manager == null)
                return;

            AvatarConfiguraton avatarConfig;

            // Initial values come from one representative avatar: the player itself, else the
            // team's first player, else the first player of team 0. When a team or all teams are
            // in scope, other avatars may hold different values and are overwritten on OK.
            if(m_player!=null)
                avatarConfig = new AvatarConfiguraton(m_player.Avatar);
            else if(m_team != null)
                avatarConfig = new AvatarConfiguraton(m_team.Players[0].Avatar);
            else
                avatarConfig = new AvatarConfiguraton(m_gameConfig.GetTeam(0).Players[0].Avatar);

            m_tagnameColorComboBox = new EnumComboBox<TagNameColors>(manager, avatarConfig.TagnameColor);
            m_randomTagnameColor = avatarConfig.RandomTagnameColor;

            m_uniformColorsComboBox = new EnumComboBox<UniformColors>(manager, avatarConfig.UniformColor);
            m_randomUniformColor = avatarConfig.RandomUniformColor;

            m_avatarTypesComboBox = new EnumComboBox<AvatarTypes>(manager, avatarConfig.AvatarType);
            m_avatarTypeDefinedByPlayer = avatarConfig.AvatarTypeDefinedByPlayer;

            m_skinColorsComboBox = new EnumComboBox<SkinColors>(manager, avatarConfig.SkinColor);
            m_randomSkinColor = avatarConfig.RandomSkinColor;

            m_hairStylesComboBox = new EnumComboBox<HairStyles>(manager, avatarConfig.HairStyle);
            // Hair style choices depend on the avatar type, so the list is narrowed to the options
            // the displayer reports for the loaded type.
            m_hairStylesComboBox.SetOptions(m_avatarDisplayer.GetHairStylesOptions(avatarConfig.AvatarType));
            m_randomHairStyle = avatarConfig.RandomHairStyle;

            m_hairColorComboBox = new EnumComboBox<HairColors>(manager, avatarConfig.HairColor);
            m_randomHairColor = avatarConfig.RandomHairColor;

            // Brings the preview in line with the loaded values before the first draw.
            UpdateAvatar();
        }

        protected override void OnUpdate()
        {
            // Runs on every update, so the texture follows the preview rectangle when the layout
            // changes; before the first repaint both dimensions are zero.
            base.OnUpdate();

            // Setup preview texture resolution
            m_avatarDisplayer.SetPreviewTextureSize((int)m_previewRect.width, (int)m_previewRect.height);
        }

        /// <summary>
        /// Lays out a title, then a row with the settings column on the left and a preview column
        /// sized to 30% of the window on the right. The settings column holds the scrollable
        /// controls followed by OK and Cancel. IMGUI calls this once per event, so every value is
        /// read again on each pass.
        /// </summary>
        protected override void CenteredDraw(int windowId)
        {
            GUILayout.BeginVertical();

            //-------------------------------------------------------------
            // Window Label

            GUILayout.Label(m_windowLabel, GUIStyles.middleLabel22MenuStyle, GUILayout.ExpandWidth(true));

            GUILayout.Space(10.0f);

            //-------------------------------------------------------------
            // Set config controls

            GUILayout.BeginHorizontal();

            GUILayout.BeginVertical();

            m_scrollPosition = GUILayout.BeginScrollView(m_scrollPosition, GUILayout.ExpandHeight(true));

            // The outer GUI.changed is saved and then cleared, so the test after the controls
            // reacts only to edits made in this scroll view. The saved value is ORed back
            // afterwards, so callers still see changes made before this method ran.
            bool changed = GUI.changed;
            GUI.changed = false;

            float lableWidth = 150.0f;

            // An empty label with a tooltip makes the whole row show the tooltip on hover without
            // drawing any text.
            GUILayout.BeginHorizontal(new GUIContent(string.Empty, "Select color of tagname"), GUIStyle.none);

            GUILayout.Label("Tagname color:", GUIStyles.simpleLabelStyle, GUILayout.Width(lableWidth));

            GUILayout.FlexibleSpace();

            // While Random is on, the combo box is drawn disabled. GUI.enabled is reset straight
            // after so the toggle and later rows stay active, and every random-capable row below
            // repeats this pattern.
            GUI.enabled = !m_randomTagnameColor;
            m_tagnameColorComboBox.Draw(GUIStyles.ComboBoxButtonStyle, GUIStyles.ComboBoxListElementStyle);
            GUI.enabled = true;

            GUILayout.FlexibleSpace();

            GUILayout.Space(20.0f);

            m_randomTagnameColor = GUILayout.Toggle(m_randomTagnameColor, "Random", GUIStyles.ToggleStyle);

            {
                GUILayout.BeginVertical();
                GUILayout.FlexibleSpace();
                GUIExtentions.HelpButton("confg_avatar_tagname", Manager);
                GUILayout.FlexibleSpace();
                GUILayout.EndVertical();
            }

            GUILayout.EndHorizontal();

            GUILayout.FlexibleSpace();

            GUILayout.BeginHorizontal(new GUIContent(string.Empty, "Select color of Uniform."), GUIStyle.none);
            GUILayout.Label("Uniform colors:", GUIStyles.simpleLabelStyle, GUILayout.Width(lableWidth));

            GUILayout.FlexibleSpace();

            GUI.enabled = !m_randomUniformColor;
            m_uniformColorsComboBox.Draw(GUIStyles.ComboBoxButtonStyle, GUIStyles.ComboBoxListElementStyle);
            GUI.enabled = true;

            GUILayout.FlexibleSpace();

            GUILayout.Space(20.0f);

            m_randomUniformColor = GUILayout.Toggle(m_randomUniformColor, "Random", GUIStyles.ToggleStyle);

            {
                GUILayout.BeginVertical();
                GUILayout.FlexibleSpace();
                GUIExtentions.HelpButton("confg_avatar_uniform", Manager);
                GUILayout.FlexibleSpace();
                GUILayout.EndVertical();
            }

            GUILayout.EndHorizontal();

            GUILayout.FlexibleSpace();

            GUILayout.BeginVertical();

            GUILayout.BeginHorizontal(new GUIContent(string.Empty, "Select Type of Avatar."), GUIStyle.none);
            GUILayout.Label("Avatar type:", GUIStyles.simpleLabelStyle, GUILayout.Width(lableWidth));

            GUILayout.FlexibleSpace();

            // Avatar type has no Random toggle and GenerateRandom never changes it; its companion
            // flag is the User Defined toggle in the next row.
            m_avatarTypesComboBox.Draw(GUIStyles.ComboBoxButtonStyle, GUIStyles.ComboBoxListElementStyle);

            GUILayout.FlexibleSpace();

            {
                GUILayout.BeginVertical();
                GUILayout.FlexibleSpace();
                GUIExtentions.HelpButton("confg_avatar_type", Manager);
                GUILayout.FlexibleSpace();
                GUILayout.EndVertical();
            }

            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal(new GUIContent(string.Empty, "Select Type of Avatar."), GUIStyle.none);

            m_avatarTypeDefinedByPlayer = GUILayout.Toggle(m_avatarTypeDefinedByPlayer, "User Defined");

            GUILayout.Space(10.0f);

            {
                GUILayout.BeginVertical();
                GUILayout.FlexibleSpace();
                GUIExtentions.HelpButton("confg_avatar_user_defined", Manager);
                GUILayout.FlexibleSpace();
                GUILayout.EndVertical();
            }

            GUILayout.FlexibleSpace();

            GUILayout.EndHorizontal();

            GUILayout.EndVertical();

            GUILayout.FlexibleSpace();

            GUILayout.BeginHorizontal(new GUIContent(string.Empty, "Select color of Skin."), GUIStyle.none);
            GUILayout.Label("Skin color:", GUIStyles.simpleLabelStyle, GUILayout.Width(lableWidth));

            GUILayout.FlexibleSpace();

            GUI.enabled = !m_randomSkinColor;
            m_skinColorsComboBox.Draw(GUIStyles.ComboBoxButtonStyle, GUIStyles.ComboBoxListElementStyle);
            GUI.enabled = true;

            GUILayout.FlexibleSpace();

            GUILayout.Space(20.0f);

            m_randomSkinColor = GUILayout.Toggle(m_randomSkinColor, "Random", GUIStyles.ToggleStyle);

            {
                GUILayout.BeginVertical();
                GUILayout.FlexibleSpace();
                GUIExtentions.HelpButton("confg_avatar_skin", Manager);
                GUILayout.FlexibleSpace();
                GUILayout.EndVertical();
            }


            GUILayout.EndHorizontal();

            GUILayout.FlexibleSpace();

            GUILayout.BeginHorizontal(new GUIContent(string.Empty, "Select style of Hair."), GUIStyle.none);
            GUILayout.Label("Hair style:", GUIStyles.simpleLabelStyle, GUILayout.Width(lableWidth));

            GUILayout.FlexibleSpace();

            GUI.enabled = !m_randomHairStyle;
            // The option list is rebuilt on every pass from the avatar type currently selected, so
            // changing the type in the row above at once restricts the hair styles offered.
            m_hairStylesComboBox.SetOptions(m_avatarDisplayer.GetHairStylesOptions(m_avatarTypesComboBox.SelectedOption));
            m_hairStylesComboBox.Draw(GUIStyles.ComboBoxButtonStyle, GUIStyles.ComboBoxListElementStyle);
            GUI.enabled = true;

            GUILayout.FlexibleSpace();

            GUILayout.Space(20.0f);

            m_randomHairStyle = GUILayout.Toggle(m_randomHairStyle, "Random", GUIStyles.ToggleStyle);

            {
                GUILayout.BeginVertical();
                GUILayout.FlexibleSpace();
                GUIExtentions.HelpButton("confg_avatar_hair_style", Manager);
                GUILayout.FlexibleSpace();
                GUILayout.EndVertical();
            }


            GUILayout.EndHorizontal();

            GUILayout.FlexibleSpace();

            GUILayout.BeginHorizontal(new GUIContent(string.Empty, "Select color of Hair."), GUIStyle.none);
            GUILayout.Label("Hair color:", GUIStyles.simpleLabelStyle, GUILayout.Width(lableWidth));
            GUILayout.FlexibleSpace();

            GUI.enabled = !m_randomHairColor;
            m_hairColorComboBox.Draw(GUIStyles.ComboBoxButtonStyle, GUIStyles.ComboBoxListElementStyle);
            GUI.enabled = true;

            GUILayout.FlexibleSpace();

            GUILayout.Space(20.0f);

            m_randomHairColor = GUILayout.Toggle(m_randomHairColor, "Random", GUIStyles.ToggleStyle);

            {
                GUILayout.BeginVertical();
                GUILayout.FlexibleSpace();
                GUIExtentions.HelpButton("confg_avatar_hair_color", Manager);
                GUILayout.FlexibleSpace();
                GUILayout.EndVertical();
            }

            GUILayout.EndHorizontal();

            // A change to any combo box or toggle in the scroll view re-sends the current
            // selections to the preview; toggling a flag also counts as a change here.
            if (GUI.changed)
                UpdateAvatar();

            GUI.changed |= changed;

            GUILayout.EndScrollView();

            GUILayout.BeginHorizontal();
            GUILayout.FlexibleSpace();
            // OK writes the edited values into every avatar in scope and then closes. Cancel only
            // closes, dropping edits that were held in the combo boxes and flags.
            if (GUILayout.Button("OK", GUIStyles.middleButtonMenuStyle, GUILayout.ExpandWidth(false)))
            {
                SaveChanges();
                exit();
            }

            GUILayout.FlexibleSpace();

            if (GUILayout.Button("Cancel", GUIStyles.middleButtonMenuStyle, GUILayout.ExpandWidth(false)))
                exit();

            GUILayout.FlexibleSpace();

            GUILayout.EndHorizontal();

            GUILayout.EndVertical();

            // Preview column width is 30% of the window, e.g. 300 pixels for a 1000-pixel-wide
            // window; the preview rectangle requests that size but may expand.
            float avatarSize = WindowWidth * 0.3f;

            GUILayout.BeginVertical();

            GUILayout.BeginVertical("box", GUILayout.Width(avatarSize), GUILayout.ExpandHeight(true));
            Rect previewRect = GUILayoutUtility.GetRect(avatarSize, avatarSize, GUILayout.ExpandWidth(true), GUILayout.ExpandHeight(true));

            // GUILayoutUtility.GetRect returns a placeholder during the Layout event, so the
            // rectangle is stored and the texture drawn only on Repaint, once the real position is
            // known.
            if (Event.current.type == EventType.Repaint)
            {
                m_previewRect = previewRect;
                GUI.DrawTexture(m_previewRect, m_avatarDisplayer.PreviewTexture);
            }

            GUILayout.EndVertical();

            GUILayout.BeginHorizontal();
            GUILayout.FlexibleSpace();
            // Generate is enabled only when at least one Random toggle is on, because those are
            // the only settings GenerateRandom changes.
            GUI.enabled = RandomOptionsAvailable();
            if (GUILayout.Button("Generate", GUIStyles.middleButtonMenuStyle))
            {
                GenerateRandom();
            }
            GUI.enabled = true;

            GUIExtentions.HelpButton("confg_avatar_generate_random", Manager);
            GUILayout.FlexibleSpace();
            GUILayout.EndHorizontal();
            GUILayout.EndVertical();

            GUILayout.EndHorizontal();
            
            GUILayout.EndVertical();
        }

        /// <summary>
        /// Closes this window, asks the manager to pop windows, and turns off the preview that the
        /// constructor enabled.
        /// </summary>
        private void exit()
        {
            CloseWindow();

            Manager.PopWindows();

            m_avatarDisplayer.enablePreview(false);
        }

        /// <summary>
        /// Copies all six selected values and their six flags into the given avatar configuration;
        /// SaveChanges calls it once per avatar in scope.
        /// </summary>
        private void SetData(AvatarConfiguraton config) 
        {
            config.TagnameColor = m_tagnameColorComboBox.SelectedOption;
            config.RandomTagnameColor = m_randomTagnameColor;

            config.UniformColor = m_uniformColorsComboBox.SelectedOption;
            config.RandomUniformColor = m_randomUniformColor;

            config.AvatarType = m_avatarTypesComboBox.SelectedOption;
            config.AvatarTypeDefinedByPlayer = m_avatarTypeDefinedByPlayer;

            config.SkinColor = m_skinColorsComboBox.SelectedOption;
            config.RandomSkinColor = m_randomSkinColor;

            config.HairStyle = m_hairStylesComboBox.SelectedOption;
            config.RandomHairStyle = m_randomHairStyle;

            config.HairColor = m_hairColorComboBox.SelectedOption;
            config.RandomHairColor = m_randomHairColor;
        }

        /// <summary>
        /// Applies the same settings to one avatar, to every player of m_team, or to every player
        /// of every team in m_gameConfig, following the scope order used elsewhere.
        /// </summary>
        private void SaveChanges()
        {
            if (m_player != null)
            {
                SetData(m_player.Avatar);
            }
            else if (m_team != null)
            {
                foreach(PlayerConfiguration pC in m_team.Players)
                    SetData(pC.Avatar);
            }
            else
            {
                foreach (TeamConfiguration tC in m_gameConfig.Teams)
                {
                    foreach (PlayerConfiguration pC in tC.Players)
                        SetData(pC.Avatar);
                }
            }
        }

        /// <summary>
        /// Picks a uniformly random element. Random.Range with int arguments excludes the upper
        /// bound, so with 4 options the index runs from 0 to 3. The array must be non-empty, since
        /// Range(0, 0) yields 0 and indexing then throws.
        /// </summary>
        private static T RandomElement<T>(T[] options)
        {
            int lengthArray = options.Length;

            int selectedIndex = UnityEngine.Random.Range(0, lengthArray);

            return options[selectedIndex];
        }

        private static T RandomEnum<T>()
        {
            // Enum.GetValues returns an array typed as the enum itself, so the cast to T[]
            // succeeds when T is an enum type.
            Array values = System.Enum.GetValues(typeof(T));

            return RandomElement<T>(values as T[]);
        }

        /// <summary>
        /// Re-rolls only the settings whose Random toggle is on and then refreshes the preview.
        /// Hair style is drawn from the options valid for the selected avatar type, not from the
        /// whole enum. The tagname color is re-rolled too, but UpdateAvatar does not send it to the
        /// displayer.
        /// </summary>
        private void GenerateRandom()
        {
            if (m_randomUniformColor)
                m_uniformColorsComboBox.SelectedOption = RandomEnum<UniformColors>();

            if (m_randomSkinColor)
                m_skinColorsComboBox.SelectedOption = RandomEnum<SkinColors>();

            if (m_randomHairStyle)
                m_hairStylesComboBox.SelectedOption = RandomElement<HairStyles>(m_avatarDisplayer.GetHairStylesOptions(m_avatarTypesComboBox.SelectedOption));

            if (m_randomHairColor)
                m_hairColorComboBox.SelectedOption = RandomEnum<HairColors>();

            if (m_randomTagnameColor)
                m_tagnameColorComboBox.SelectedOption = RandomEnum<TagNameColors>();

            UpdateAvatar();

        }

        private bool RandomOptionsAvailable()
        {
            return m_randomUniformColor || m_randomSkinColor || m_randomHairStyle || m_randomHairColor || m_randomTagnameColor;
        }

        /// <summary>
        /// Sends the uniform, avatar type, skin, hair style and hair color selections to the
        /// displayer. The tagname color and all the flags reach the configuration only through
        /// SetData.
        /// </summary>
        private void UpdateAvatar()
        {
            m_avatarDisplayer.SetAvatarUniform(m_uniformColorsComboBox.SelectedOption);
            m_avatarDisplayer.SetAvatarType(m_avatarTypesComboBox.SelectedOption);
            m_avatarDisplayer.SetAvatarSkinColor(m_skinColorsComboBox.SelectedOption);
            m_avatarDisplayer.SetAvatarHairStyle(m_hairStylesComboBox.SelectedOption);
            m_avatarDisplayer.SetAvatarHairColor(m_hairColorComboBox.SelectedOption);
        }
    }
}
