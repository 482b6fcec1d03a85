/*
 * Loads once, as static members, the textures, sounds, fonts, colors and GUI styles that the
 * game's immediate-mode menus draw with. The static constructor runs on the first touch of the
 * class. It picks icon file sizes from the current Screen.height through getIconScale and
 * getBigIconScale, loads the GUISkin, and then derives many GUIStyle objects from the skin's
 * Label, Box, Toggle, TextArea and Textfield styles, some of them also scaled by getScale.
 * Property getters read further styles from the same skin on every access and rewrite their font
 * size for the current screen height. Those getter styles therefore follow resolution changes,
 * while the constructor-built styles keep the sizes taken at first access. All scaling is measured
 * against the 540-pixel reference height in optimizedHeight.
 */
using System.Diagnostics.CodeAnalysis;
using UnityEngine;
/// <summary>
/// The attribute tells code analysis not to report rule CA1506 (excessive class coupling) for this
/// class, which references many UnityEngine types at once.
/// </summary>
[SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "")]
public static class GUIStyles {

    /// <summary>
    /// Reference screen height in pixels for which the optimized* font sizes are tuned. It is a
    /// double so that Screen.height / optimizedHeight in getScale divides in floating point; with
    /// an int, 800 / 540 would truncate to 1 instead of about 1.48.
    /// </summary>
    public const double optimizedHeight = 540;
    /// <summary>
    /// Static field initializers run before the static constructor body, in textual order.
    /// Resources.Load returns null for a missing asset, and the as-cast also yields null when the
    /// asset is not a Texture2D, so callers can see null here.
    /// </summary>
    public static readonly Texture FoldoutClosed =  Resources.Load("foldoutArrow_closed") as Texture2D;
    public static readonly Texture FoldoutOpened = Resources.Load("foldoutArrow_opened") as Texture2D;       


    /// <summary>
    /// Runs once, on the first access to any static member, so Screen.height at that moment fixes
    /// every icon file size and every getScale-based font size below; later resolution changes do
    /// not reload them. If any step throws, such as an explicit (Texture2D) cast on a texture of
    /// another type, the runtime raises TypeInitializationException and the class stays unusable
    /// for the rest of the run.
    /// </summary>
    static GUIStyles() {
        // Fixed size in points for the white Tahoma text styles below; unlike the getScale-based
        // sizes, it does not change with screen height.
        int fontsize = 19;

        // Sound clips loaded by path; each field stays null if its clip is absent or is not an
        // AudioClip.
        soundHappy = Resources.Load("ManLaughing") as AudioClip;
        soundSad = Resources.Load("ManCrying") as AudioClip;

        // Images loaded with as Texture2D; a missing asset or one of another type leaves the field
        // null instead of throwing.
        arrowUpStyle = Resources.Load("Images/Arrow_up") as Texture2D;
        arrowDownStyle = Resources.Load("Images/Arrow_down") as Texture2D;
        plusStyle = Resources.Load("Images/Plus") as Texture2D; 
        minusStyle = Resources.Load("Images/Minus") as Texture2D; 
        resourceCursorStyle = Resources.Load("Images/hammer64") as Texture2D;
        campCursorStyle = Resources.Load("Images/fireplace64") as Texture2D;
        prohibitedCursorStyle = Resources.Load("Images/prohibit64") as Texture2D;
        tableColumn = Resources.Load("Images/table-column") as Texture2D;
        infoGraphic = Resources.Load("Icons/info32") as Texture2D;
        animHappy = Resources.Load("Icons/AnimHappy") as Texture2D;
        animSad = Resources.Load("Icons/AnimSad") as Texture2D;
        voteToLeave = Resources.Load("Icons/VoteToLeave") as Texture2D;

        // The path suffix is a pixel size from getBigIconScale, so the folder needs one file per
        // size band. At Screen.height 1080 this loads "Icons/startServer64", at 768
        // "Icons/startServer48", and at 300 "Icons/startServer32".
        startServerImage = Resources.Load("Icons/startServer" + GUIStyles.getBigIconScale()) as Texture;
        startHumanPlayerImage = Resources.Load("Icons/startHumanPlayer" + GUIStyles.getBigIconScale()) as Texture;
        configureGameImage = Resources.Load("Icons/configureGame" + GUIStyles.getBigIconScale()) as Texture;
        exitImage = Resources.Load("Icons/exit" + GUIStyles.getBigIconScale()) as Texture;
        okImage = Resources.Load("ok64") as Texture;
        logoTexture = Resources.Load("Textures/anchored_off_skull_island") as Texture2D;
        togglePlusImage = Resources.Load("Icons/toggleplus") as Texture;
        toggleMinusImage = Resources.Load("Icons/toggleminus") as Texture;
        topMenuImage = Resources.Load("top") as Texture;
        topMenuImage2 = Resources.Load("Bar") as Texture;
        // Normal icons use getIconScale instead: at height 1080 this is "Icons/user48" and at 768
        // it is "Icons/user32". The raft, gold and wood pairs load the same base name at both the
        // normal and the big size.
        userImage = Resources.Load("Icons/user" + GUIStyles.getIconScale()) as Texture;
        raftImage = Resources.Load("Icons/raft" + GUIStyles.getIconScale()) as Texture;
        bigRaftImage = Resources.Load("Icons/raft" + GUIStyles.getBigIconScale()) as Texture;
        goldImage = Resources.Load("Icons/gold" + GUIStyles.getIconScale()) as Texture;
        bigGoldImage = Resources.Load("Icons/gold" + GUIStyles.getBigIconScale()) as Texture;
        locationImage = Resources.Load("Icons/compass" + GUIStyles.getIconScale()) as Texture;
        taskImage = Resources.Load("Icons/task" + GUIStyles.getIconScale()) as Texture;
        eruptionImage = Resources.Load("Icons/eruption" + GUIStyles.getIconScale()) as Texture;
        dayImage = Resources.Load("Icons/day" + GUIStyles.getIconScale()) as Texture;
        // Assets with a fixed size in the path load the same file whatever the screen height.
        bigDayImage = Resources.Load("Icons/day128") as Texture;
        hoursImage = Resources.Load("Icons/hours" + GUIStyles.getIconScale()) as Texture;
        woodImage = Resources.Load("Icons/wood" + GUIStyles.getIconScale()) as Texture;
        bigWoodImage = Resources.Load("Icons/wood" + GUIStyles.getBigIconScale()) as Texture;
        // Wood and gold arrows load from the same two paths, so the wood and gold buttons built
        // from them further down look identical.
        downWoodImage = Resources.Load("Icons/down32") as Texture;
        upWoodImage = Resources.Load("Icons/up32") as Texture;
        downGoldImage = Resources.Load("Icons/down32") as Texture;
        upGoldImage = Resources.Load("Icons/up32") as Texture;
        warningImage = Resources.Load("Icons/warning32") as Texture;
        helpImage = Resources.Load("Icons/help32") as Texture;
        fireImage = Resources.Load("Icons/fire128") as Texture;
        loadingImage = Resources.Load("Icons/loading128") as Texture;
        barImage = Resources.Load("Icons/bar32") as Texture;
        barCleanImage = Resources.Load("Icons/bar_clean32") as Texture;
        stopImage = Resources.Load("Icons/stop128") as Texture;

        groupImage = Resources.Load("Icons/group" + GUIStyles.getIconScale()) as Texture;
        rudderImage = Resources.Load("Icons/rudder" + GUIStyles.getIconScale()) as Texture;
        teamImage = Resources.Load("Icons/team32") as Texture;
        playerImage = Resources.Load("Icons/player32") as Texture;
        scoreImage = Resources.Load("Icons/score32") as Texture;
        femaleImage = Resources.Load("Icons/female32") as Texture;
        maleImage = Resources.Load("Icons/male32") as Texture;

        //Waiting room
        waitingRoomImage = new GUIContent(Resources.Load("Icons/waitingRoom128") as Texture);
        playerAssignedName = new GUIContent(Resources.Load("Icons/playerAssignedName128") as Texture);
        otherWaitingPlayers = new GUIContent(Resources.Load("Icons/otherWaitingPlayers128") as Texture);

        hoursMiniImage = Resources.Load("Icons/sandhours16") as Texture;
        locationMiniImage = Resources.Load("Icons/location16") as Texture;
        taskMiniImage = Resources.Load("Icons/taskMini16") as Texture;
        topWindowImage = Resources.Load("topWindow") as Texture;
        // Configurator icons, sized by getBigIconScale like the start-menu buttons.
        configureNewGameImage = Resources.Load("IconsConfigurator/new" + GUIStyles.getBigIconScale()) as Texture;
        openGameConfigurationImage = Resources.Load("IconsConfigurator/open" + GUIStyles.getBigIconScale()) as Texture;
        openGameTemplateImage = Resources.Load("IconsConfigurator/template" + GUIStyles.getBigIconScale()) as Texture;

        // Each arrow direction comes in a plain, a gray and a second gray variant, each loaded
        // from its own file.
        upArrowImage = Resources.Load("IconsConfigurator/up32") as Texture;
        downArrowImage = Resources.Load("IconsConfigurator/down32") as Texture;
        upArrowGrayImage = Resources.Load("IconsConfigurator/up32gray") as Texture;
        downArrowGrayImage = Resources.Load("IconsConfigurator/down32gray") as Texture;
        upArrowGray2Image = Resources.Load("IconsConfigurator/up32grayy") as Texture;
        downArrowGray2Image = Resources.Load("IconsConfigurator/down32grayy") as Texture;
        rightArrowImage = Resources.Load("IconsConfigurator/right32") as Texture;
        leftArrowImage = Resources.Load("IconsConfigurator/left32") as Texture;
        rightArrowGrayImage = Resources.Load("IconsConfigurator/right32gray") as Texture;
        leftArrowGrayImage = Resources.Load("IconsConfigurator/left32gray") as Texture;
        rightArrowGray2Image = Resources.Load("IconsConfigurator/right32grayy") as Texture;
        leftArrowGray2Image = Resources.Load("IconsConfigurator/left32grayy") as Texture;
        textBoxSelectImage = Resources.Load("IconsConfigurator/TextBoxSelect") as Texture;
        // Template icons, also loaded at the big icon size for the current screen-height band.
        select2x2GameTemplate = Resources.Load("IconsConfigurator/2x2game" + GUIStyles.getBigIconScale()) as Texture;
        prisonerGameTemplate = Resources.Load("IconsConfigurator/prisoner" + GUIStyles.getBigIconScale()) as Texture;
        chickenGameTemplate = Resources.Load("IconsConfigurator/snow" + GUIStyles.getBigIconScale()) as Texture;
        stagHuntGameTemplate = Resources.Load("IconsConfigurator/stagHunt" + GUIStyles.getBigIconScale()) as Texture;
        selectNx2GameTemplate = Resources.Load("IconsConfigurator/Nx2game" + GUIStyles.getBigIconScale()) as Texture;
        selectTeamGameTemplate = Resources.Load("IconsConfigurator/teamGame" + GUIStyles.getBigIconScale()) as Texture;

        textBoxImage = Resources.Load("IconsConfigurator/TextBox") as Texture;
        textFieldNormalImage = Resources.Load("IconsConfigurator/TextFieldNormal") as Texture;
        textFieldSelectImage = Resources.Load("IconsConfigurator/TextFieldSelect") as Texture;
        textFieldSelectImage2 = Resources.Load("IconsConfigurator/TextFieldSelect2") as Texture;

        // Loaded as a RenderTexture asset; the field is null if the asset has another type.
        displayChar = Resources.Load("RenderText") as RenderTexture;

        // Every skin-derived style below and every style getter reads from this skin, so it must
        // be assigned before the first GetStyle call. A null skin would make that call throw
        // NullReferenceException and fail the whole type initialization.
        customSkin = Resources.Load("NecromancerGUI") as GUISkin;

        // An explicit (Texture2D) cast, unlike as, throws InvalidCastException when the loaded
        // Texture has another type; a null texture casts to null and leaves the background empty.
        // The same holds for every cast background below.
        topWindowStyle = new GUIStyle();
        topWindowStyle.normal.background = (Texture2D)topWindowImage;
        topWindowStyle.onNormal.background = (Texture2D)topWindowImage;       

        // new GUIStyle(other) copies the skin's Label style, so the changes below stay local and
        // the skin is not altered. At Screen.height 1080 getScale is 2.0, fontSize becomes 36 and
        // fixedHeight becomes (int)(36 * 1.6f) = 57.
        label2MenuStyle = new GUIStyle(customSkin.GetStyle("Label"));
        label2MenuStyle.alignment = TextAnchor.MiddleCenter;
        label2MenuStyle.fontSize = (int)(getScale() * 18);
        label2MenuStyle.fixedHeight = (int)(label2MenuStyle.fontSize * 1.6f);

        scrollViewStyle = new GUIStyle(customSkin.GetStyle("scrollView2"));

        // Its fixedHeight is computed from label2MenuStyle.fontSize, so label2MenuStyle must be
        // built first; both get the same scaled font size, so the two heights match.
        middleLabel2MenuStyle = new GUIStyle(customSkin.GetStyle("Label"));
        middleLabel2MenuStyle.alignment = TextAnchor.MiddleCenter;        
        middleLabel2MenuStyle.fontSize = (int)(getScale() * 18);
        middleLabel2MenuStyle.fixedHeight = (int)(label2MenuStyle.fontSize * 1.6f);

        // The height is exactly twice the label font size, with no truncation: 72 at height 1080,
        // and 18 at height 270, where getScale is 0.5 and the font size is 9.
        middleLabel22MenuStyle = new GUIStyle(customSkin.GetStyle("Box"));
        middleLabel22MenuStyle.alignment = TextAnchor.MiddleCenter;        
        middleLabel22MenuStyle.fontSize = (int)(getScale() * 18);
        middleLabel22MenuStyle.fixedHeight = label2MenuStyle.fontSize * 2;

        boxStyle = new GUIStyle(customSkin.GetStyle("Box"));
        boxStyle.alignment = TextAnchor.LowerLeft;
        boxStyle.fontSize = (int)(getScale() * 18);

        // Copies boxStyle, so it must come after boxStyle and inherits its lower-left alignment
        // and scaled font size. In a Unity toolbar the selected button draws with the on-state
        // backgrounds, so the selected button shows textBoxImage and the others show
        // textBoxSelectImage.
        toolbarStyle = new GUIStyle(boxStyle);
        toolbarStyle.normal.background = (Texture2D)textBoxSelectImage;
        toolbarStyle.onActive.background = (Texture2D)textBoxImage;
        toolbarStyle.onFocused.background = (Texture2D)textBoxImage;
        toolbarStyle.onNormal.background = (Texture2D)textBoxImage;
        toolbarStyle.onHover.background = (Texture2D)textBoxImage;

        // Header cell: the Box look with the text-field background, the Label font and brown text
        // at scaled size 20, which is 40 at height 1080.
        topRowLabelStyle = new GUIStyle(customSkin.GetStyle("Box"));
        topRowLabelStyle.normal.background = (Texture2D)textFieldNormalImage;
        topRowLabelStyle.fontSize = (int)(getScale() * 20);
        topRowLabelStyle.font = customSkin.GetStyle("Label").font;
        topRowLabelStyle.normal.textColor = new Color(0.28f, 0.157f, 0.047f);

        // Row cell: the Textfield look with the Label font, brown text, and a height of 1.6 times
        // the scaled font size, truncated to a whole number.
        rowLabelStyle = new GUIStyle(customSkin.GetStyle("Textfield"));
        rowLabelStyle.fontSize = (int)(getScale() * 18);
        rowLabelStyle.font = customSkin.GetStyle("Label").font;
        rowLabelStyle.normal.textColor = new Color(0.28f, 0.157f, 0.047f);
        rowLabelStyle.fixedHeight = (int)(rowLabelStyle.fontSize * 1.6f);

        // Starts from an empty style and copies only the font, font style and size from the skin's
        // Label. The size then ends up as the scaled 18 set last in this block.
        label3MenuStyle = new GUIStyle();
        label3MenuStyle.fontStyle = customSkin.GetStyle("Label").fontStyle;
        label3MenuStyle.fontSize = customSkin.GetStyle("Label").fontSize;
        label3MenuStyle.font = customSkin.GetStyle("Label").font;
        label3MenuStyle.normal.textColor = new Color(0.28f, 0.157f, 0.047f);
        label3MenuStyle.alignment = TextAnchor.LowerLeft;
        label3MenuStyle.fontSize = (int)(getScale() * 18);       

        rowLabelStyle = new GUIStyle(customSkin.GetStyle("Textfield"));
        rowLabelStyle.fontSize = (int)(getScale() * 18);
        rowLabelStyle.font = customSkin.GetStyle("Label").font;
        rowLabelStyle.normal.textColor = new Color(0.28f, 0.157f, 0.047f);
        rowLabelStyle.fixedHeight = (int)(rowLabelStyle.fontSize * 1.6f);

        // White Tahoma text styles built from empty styles; each one loads the font by the same
        // path and uses the fixed fontsize or a literal size, so none of them scale with the
        // screen.
        upperTextStyle = new GUIStyle();
        upperTextStyle.normal.textColor = Color.white;
        upperTextStyle.font = Resources.Load("Fonts/Tahoma") as Font;
        upperTextStyle.fontSize = fontsize;
        upperTextStyle.fontStyle = FontStyle.Normal;
        upperTextStyle.alignment = TextAnchor.UpperCenter;
        upperTextStyle.stretchWidth = true;
        upperTextStyle.wordWrap = true;

        // Tooltip text is drawn on the same bar background image that backgroundBarStyle uses.
        configuratorTooltipStyle = new GUIStyle();
        configuratorTooltipStyle.normal.textColor = Color.white;
        configuratorTooltipStyle.font = Resources.Load("Fonts/Tahoma") as Font;
        configuratorTooltipStyle.fontSize = 14;
        configuratorTooltipStyle.fontStyle = FontStyle.BoldAndItalic;
        configuratorTooltipStyle.alignment = TextAnchor.MiddleCenter;
        configuratorTooltipStyle.stretchWidth = true;
        configuratorTooltipStyle.wordWrap = true;
        configuratorTooltipStyle.normal.background = Resources.Load("Images/Bar_background") as Texture2D;

        upperWarningTextStyle = new GUIStyle();
        upperWarningTextStyle.normal.textColor = Color.yellow;
        upperWarningTextStyle.font = Resources.Load("Fonts/Tahoma") as Font;
        upperWarningTextStyle.fontSize = 15;
        upperWarningTextStyle.fontStyle = FontStyle.BoldAndItalic;
        upperWarningTextStyle.alignment = TextAnchor.UpperCenter;
        upperWarningTextStyle.stretchWidth = true;
        upperWarningTextStyle.wordWrap = true;

        upperTitleWarningTextStyle = new GUIStyle();
        upperTitleWarningTextStyle.normal.textColor = Color.yellow;
        upperTitleWarningTextStyle.font = Resources.Load("Fonts/Tahoma") as Font;
        // optimizedInputFontSize is a const, so its value of 20 is compiled in here even though
        // the constant is declared further down in the class.
        upperTitleWarningTextStyle.fontSize = optimizedInputFontSize;
        upperTitleWarningTextStyle.fontStyle = FontStyle.BoldAndItalic;
        upperTitleWarningTextStyle.alignment = TextAnchor.UpperCenter;
        upperTitleWarningTextStyle.stretchWidth = true;
        upperTitleWarningTextStyle.wordWrap = true;

        centerSmallItalicTextStyle = new GUIStyle();
        centerSmallItalicTextStyle.normal.textColor = Color.white;
        centerSmallItalicTextStyle.font = Resources.Load("Fonts/Tahoma") as Font;
        centerSmallItalicTextStyle.fontSize = 15;
        centerSmallItalicTextStyle.fontStyle = FontStyle.Italic;
        centerSmallItalicTextStyle.alignment = TextAnchor.MiddleCenter;
        centerSmallItalicTextStyle.stretchWidth = true;
        centerSmallItalicTextStyle.wordWrap = true;
        
        centerTextStyle = new GUIStyle();
        centerTextStyle.normal.textColor = Color.white;
        centerTextStyle.font = Resources.Load("Fonts/Tahoma") as Font;
        centerTextStyle.fontSize = fontsize;
        centerTextStyle.fontStyle = FontStyle.Normal;
        centerTextStyle.alignment = TextAnchor.MiddleCenter;
        centerTextStyle.stretchWidth = true;
        centerTextStyle.wordWrap = true;

        // Fixed 45-point size, the largest text here, also not scaled by screen height.
        centerBiggerTextStyle = new GUIStyle();
        centerBiggerTextStyle.normal.textColor = Color.white;
        centerBiggerTextStyle.font = Resources.Load("Fonts/Tahoma") as Font;
        centerBiggerTextStyle.fontSize = 45;
        centerBiggerTextStyle.fontStyle = FontStyle.Normal;
        centerBiggerTextStyle.alignment = TextAnchor.MiddleCenter;
        centerBiggerTextStyle.stretchWidth = true;
        centerBiggerTextStyle.wordWrap = true;

        rightTextStyle = new GUIStyle();
        rightTextStyle.normal.textColor = Color.white;
        rightTextStyle.font = Resources.Load("Fonts/Tahoma") as Font;
        rightTextStyle.fontSize = fontsize;
        rightTextStyle.fontStyle = FontStyle.Normal;
        rightTextStyle.alignment = TextAnchor.UpperRight;
        rightTextStyle.stretchWidth = true;
        rightTextStyle.wordWrap = true;

        leftTextStyle = new GUIStyle();
        leftTextStyle.normal.textColor = Color.white;
        leftTextStyle.font = Resources.Load("Fonts/Tahoma") as Font;
        leftTextStyle.fontSize = fontsize;
        leftTextStyle.fontStyle = FontStyle.Normal;
        leftTextStyle.alignment = TextAnchor.UpperLeft;
        leftTextStyle.stretchWidth = true;
        leftTextStyle.wordWrap = true;

        leftBoldedTextStyle = new GUIStyle();
        leftBoldedTextStyle.normal.textColor = Color.white;
        leftBoldedTextStyle.font = Resources.Load("Fonts/Tahoma") as Font;
        leftBoldedTextStyle.fontSize = fontsize;
        leftBoldedTextStyle.fontStyle = FontStyle.BoldAndItalic;
        leftBoldedTextStyle.alignment = TextAnchor.UpperLeft;
        leftBoldedTextStyle.stretchWidth = true;
        leftBoldedTextStyle.wordWrap = true;

        leftItalicTextStyle = new GUIStyle();
        leftItalicTextStyle.normal.textColor = Color.white;
        leftItalicTextStyle.font = Resources.Load("Fonts/Tahoma") as Font;
        leftItalicTextStyle.fontSize = fontsize;
        leftItalicTextStyle.fontStyle = FontStyle.Italic;
        leftItalicTextStyle.alignment = TextAnchor.UpperLeft;
        leftItalicTextStyle.stretchWidth = true;
        leftItalicTextStyle.wordWrap = true;

        leftSmallTextStyle = new GUIStyle();
        leftSmallTextStyle.normal.textColor = Color.white;
        leftSmallTextStyle.font = Resources.Load("Fonts/Tahoma") as Font;
        leftSmallTextStyle.fontSize = 16;
        leftSmallTextStyle.fontStyle = FontStyle.Normal;
        leftSmallTextStyle.alignment = TextAnchor.UpperLeft;
        leftSmallTextStyle.stretchWidth = true;
        leftSmallTextStyle.wordWrap = true;

        leftBoldedSmallTextStyle = new GUIStyle();
        leftBoldedSmallTextStyle.normal.textColor = Color.white;
        leftBoldedSmallTextStyle.font = Resources.Load("Fonts/Tahoma") as Font;
        leftBoldedSmallTextStyle.fontSize = 16;
        leftBoldedSmallTextStyle.fontStyle = FontStyle.Bold;
        leftBoldedSmallTextStyle.alignment = TextAnchor.UpperLeft;
        leftBoldedSmallTextStyle.stretchWidth = true;
        leftBoldedSmallTextStyle.wordWrap = true;

        leftBoldItalicSmallTextStyle = new GUIStyle();
        leftBoldItalicSmallTextStyle.normal.textColor = Color.white;
        leftBoldItalicSmallTextStyle.font = Resources.Load("Fonts/Tahoma") as Font;
        leftBoldItalicSmallTextStyle.fontSize = 16;
        leftBoldItalicSmallTextStyle.fontStyle = FontStyle.BoldAndItalic;
        leftBoldItalicSmallTextStyle.alignment = TextAnchor.UpperLeft;
        leftBoldItalicSmallTextStyle.stretchWidth = true;
        leftBoldItalicSmallTextStyle.wordWrap = true;

        // Toggle-based icon buttons: the normal, active and every on state show the same image, so
        // clicking or toggling does not change the look. The plain hover and focused states are
        // not set and keep what was copied from the skin's Toggle style.
        upGoldButtonStyle = new GUIStyle(customSkin.GetStyle("Toggle"));
        upGoldButtonStyle.normal.background = (Texture2D)upGoldImage;
        upGoldButtonStyle.onNormal.background = (Texture2D)upGoldImage;
        upGoldButtonStyle.active.background = (Texture2D)upGoldImage;
        upGoldButtonStyle.onActive.background = (Texture2D)upGoldImage;
        upGoldButtonStyle.onFocused.background = (Texture2D)upGoldImage;
        upGoldButtonStyle.onHover.background = (Texture2D)upGoldImage;

        downGoldButtonStyle = new GUIStyle(customSkin.GetStyle("Toggle"));
        downGoldButtonStyle.normal.background = (Texture2D)downGoldImage;
        downGoldButtonStyle.onNormal.background = (Texture2D)downGoldImage;
        downGoldButtonStyle.active.background = (Texture2D)downGoldImage;
        downGoldButtonStyle.onActive.background = (Texture2D)downGoldImage;
        downGoldButtonStyle.onFocused.background = (Texture2D)downGoldImage;
        downGoldButtonStyle.onHover.background = (Texture2D)downGoldImage;

        upWoodButtonStyle = new GUIStyle(customSkin.GetStyle("Toggle"));
        upWoodButtonStyle.normal.background = (Texture2D)upWoodImage;
        upWoodButtonStyle.onNormal.background = (Texture2D)upWoodImage;
        upWoodButtonStyle.active.background = (Texture2D)upWoodImage;
        upWoodButtonStyle.onActive.background = (Texture2D)upWoodImage;
        upWoodButtonStyle.onFocused.background = (Texture2D)upWoodImage;
        upWoodButtonStyle.onHover.background = (Texture2D)upWoodImage;

        downWoodButtonStyle = new GUIStyle(customSkin.GetStyle("Toggle"));
        downWoodButtonStyle.normal.background = (Texture2D)downWoodImage;
        downWoodButtonStyle.onNormal.background = (Texture2D)downWoodImage;
        downWoodButtonStyle.active.background = (Texture2D)downWoodImage;
        downWoodButtonStyle.onActive.background = (Texture2D)downWoodImage;
        downWoodButtonStyle.onFocused.background = (Texture2D)downWoodImage;
        downWoodButtonStyle.onHover.background = (Texture2D)downWoodImage;

        toggleMinusButtonStyle = new GUIStyle(customSkin.GetStyle("Toggle"));
        toggleMinusButtonStyle.normal.background = (Texture2D)toggleMinusImage;
        toggleMinusButtonStyle.onNormal.background = (Texture2D)toggleMinusImage;
        toggleMinusButtonStyle.active.background = (Texture2D)toggleMinusImage;
        toggleMinusButtonStyle.onActive.background = (Texture2D)toggleMinusImage;
        toggleMinusButtonStyle.onFocused.background = (Texture2D)toggleMinusImage;
        toggleMinusButtonStyle.onHover.background = (Texture2D)toggleMinusImage;

        togglePlusButtonStyle = new GUIStyle(customSkin.GetStyle("Toggle"));
        togglePlusButtonStyle.normal.background = (Texture2D)togglePlusImage;
        togglePlusButtonStyle.onNormal.background = (Texture2D)togglePlusImage;
        togglePlusButtonStyle.active.background = (Texture2D)togglePlusImage;
        togglePlusButtonStyle.onActive.background = (Texture2D)togglePlusImage;
        togglePlusButtonStyle.onFocused.background = (Texture2D)togglePlusImage;
        togglePlusButtonStyle.onHover.background = (Texture2D)togglePlusImage;

        topMenuStyle = new GUIStyle(customSkin.GetStyle("Toggle"));
        topMenuStyle.normal.background = (Texture2D)topMenuImage;
        topMenuStyle.onNormal.background = (Texture2D)topMenuImage;
        topMenuStyle.active.background = (Texture2D)topMenuImage;
        topMenuStyle.onActive.background = (Texture2D)topMenuImage;
        topMenuStyle.onFocused.background = (Texture2D)topMenuImage;
        topMenuStyle.onHover.background = (Texture2D)topMenuImage;

        // Same Label font and brown color as the menu labels, on the skin's TextArea background;
        // the font size ends up as the scaled 18 set last.
        textAreaStyle = new GUIStyle(customSkin.GetStyle("TextArea"));
        textAreaStyle.fontStyle = customSkin.GetStyle("Label").fontStyle;
        textAreaStyle.fontSize = customSkin.GetStyle("Label").fontSize;
        textAreaStyle.font = customSkin.GetStyle("Label").font;
        textAreaStyle.normal.textColor = new Color(0.28f, 0.157f, 0.047f);
        textAreaStyle.alignment = TextAnchor.LowerLeft;
        textAreaStyle.fontSize = (int)(getScale() * 18);

        // Centered-image styles: one on the Box background, one on the TextArea background, and
        // one with no background at all.
        imageStyle = new GUIStyle(customSkin.GetStyle("Box"));
        imageStyle.alignment = TextAnchor.MiddleCenter;
        image2Style = new GUIStyle(customSkin.GetStyle("TextArea"));
        image2Style.alignment = TextAnchor.MiddleCenter;
        image2Style_2 = new GUIStyle();
        image2Style_2.alignment = TextAnchor.MiddleCenter;

        // Same settings as label3MenuStyle, plus word wrap.
        label33MenuStyle = new GUIStyle();
        label33MenuStyle.fontStyle = customSkin.GetStyle("Label").fontStyle;
        label33MenuStyle.fontSize = customSkin.GetStyle("Label").fontSize;
        label33MenuStyle.font = customSkin.GetStyle("Label").font;
        label33MenuStyle.normal.textColor = new Color(0.28f, 0.157f, 0.047f);
        label33MenuStyle.alignment = TextAnchor.LowerLeft;
        label33MenuStyle.wordWrap = true;
        label33MenuStyle.fontSize = (int)(getScale() * 18);

        labelMenuStyle4 = new GUIStyle();
        labelMenuStyle4.fontStyle = customSkin.GetStyle("Label").fontStyle;
        labelMenuStyle4.fontSize = (int)(getScale() * 18);
        labelMenuStyle4.font = customSkin.GetStyle("Label").font;
        labelMenuStyle4.normal.textColor = new Color(0.28f, 0.157f, 0.047f);
        labelMenuStyle4.alignment = TextAnchor.MiddleLeft;

        labelleftMenuStyle4 = new GUIStyle();
        labelleftMenuStyle4.fontStyle = customSkin.GetStyle("Label").fontStyle;
        labelleftMenuStyle4.fontSize = (int)(getScale() * 18);
        labelleftMenuStyle4.font = customSkin.GetStyle("Label").font;
        labelleftMenuStyle4.normal.textColor = new Color(0.28f, 0.157f, 0.047f);
        labelleftMenuStyle4.alignment = TextAnchor.UpperLeft;  
      

        middleLabelMenuStyle4 = new GUIStyle();
        middleLabelMenuStyle4.fontStyle = customSkin.GetStyle("Label").fontStyle;
        middleLabelMenuStyle4.fontSize = (int)(getScale() * 18); 
        middleLabelMenuStyle4.font = customSkin.GetStyle("Label").font;
        middleLabelMenuStyle4.normal.textColor = new Color(0.28f, 0.157f, 0.047f);
        middleLabelMenuStyle4.alignment = TextAnchor.MiddleCenter;
        middleLabelMenuStyle4.wordWrap = true;

        // Smaller centered variant at scaled size 12, which is 24 at height 1080.
        middleLabelMenuStyle4_2 = new GUIStyle();
        middleLabelMenuStyle4_2.fontStyle = customSkin.GetStyle("Label").fontStyle;
        middleLabelMenuStyle4_2.fontSize = (int)(getScale() * 12);
        middleLabelMenuStyle4_2.font = customSkin.GetStyle("Label").font;
        middleLabelMenuStyle4_2.normal.textColor = new Color(0.28f, 0.157f, 0.047f);
        middleLabelMenuStyle4_2.alignment = TextAnchor.MiddleCenter;

        // White and black text variants of labelMenuStyle4's settings, both middle-left aligned.
        labelMenuStyle5 = new GUIStyle();
        labelMenuStyle5.fontStyle = customSkin.GetStyle("Label").fontStyle;
        labelMenuStyle5.fontSize = (int)(getScale() * 18);
        labelMenuStyle5.font = customSkin.GetStyle("Label").font;
        labelMenuStyle5.normal.textColor = Color.white;
        labelMenuStyle5.alignment = TextAnchor.MiddleLeft;

        labelMenuStyle5a = new GUIStyle();
        labelMenuStyle5a.fontStyle = customSkin.GetStyle("Label").fontStyle;
        labelMenuStyle5a.fontSize = (int)(getScale() * 18);
        labelMenuStyle5a.font = customSkin.GetStyle("Label").font;
        labelMenuStyle5a.normal.textColor = Color.black;
        labelMenuStyle5a.alignment = TextAnchor.MiddleLeft;  

        // A style whose only setting is a background image; it has no text settings.
        backgroundBoxStyle = new GUIStyle();
        backgroundBoxStyle.normal.background = Resources.Load("Images/Box_background") as Texture2D;

        // Colors given as RGBA with components from 0 to 1, all fully opaque.
        wineColor = new Color(0.27f, 0.18f, 0.173f, 1);
        darkGreyColor = new Color(0.2f, 0.2f, 0.2f, 1);
        darkRedColor = new Color(0.46f, 0.0745f, 0.0745f, 1);
        darkGreenColor = new Color(0.0745f, 0.46f, 0.0745f, 1);
        darkBlueColor = new Color(0.0745f, 0.0745f, 0.46f, 1);
        darkOrangeColor = new Color(0.7647f, 0.396f, 0f, 1);
        darkPurpleColor = new Color(0.4f, 0.003f, 0.56f, 1);

        // Two more styles whose only setting is a background image.
        backgroundBarStyle = new GUIStyle();
        backgroundBarStyle.normal.background = Resources.Load("Images/Bar_background") as Texture2D;

        progressBarStyle = new GUIStyle();
        progressBarStyle.normal.background = Resources.Load("Images/Bar_progress") as Texture2D;

        // Yellow upper-centered text, five points larger than fontsize, so 24.
        bigTextFieldStyle = new GUIStyle();
        bigTextFieldStyle.normal.textColor = Color.yellow;
        bigTextFieldStyle.font = Resources.Load("Fonts/Tahoma") as Font;
        bigTextFieldStyle.fontSize = fontsize + 5;
        bigTextFieldStyle.fontStyle = FontStyle.Normal;
        bigTextFieldStyle.alignment = TextAnchor.UpperCenter;
        bigTextFieldStyle.stretchWidth = true;
        bigTextFieldStyle.wordWrap = true;
    }

    // Input measures
    public static int widthMenuWindow { get { return (int)(Screen.width * MenuWidth_Screen_Ratio); } }
    /// <summary>
    /// Truncates Screen.height times the 0.96 ratio and is recomputed on every read, so 1080 gives
    /// 1036. widthMenuWindow does the same with Screen.width, turning 1920 into 1843.
    /// </summary>
    public static int heightMenuWindow { get { return (int)(Screen.height * MenuWidth_Screen_Ratio); } }
    /// <summary>
    /// Assigned in the static constructor; null if the clip failed to load.
    /// </summary>
    public static AudioClip soundHappy;
    public static AudioClip soundSad;

    /// <summary>
    /// GetStyle returns the style object held in the skin, not a copy, so this getter writes the
    /// scaled size into the skin itself on every read. Any other code using "simpleLabelStyle" from
    /// customSkin therefore sees that same size, which is 36 at height 1080.
    /// </summary>
    public static GUIStyle simpleLabelStyle {
        get {
            GUIStyle style = customSkin.GetStyle("simpleLabelStyle");
            style.fontSize = (int)(getScale() * optimizedNormalLabelFontSize);
            return style;
        }
    }

    /// <summary>
    /// Same in-place pattern with the menu size of 30: 60 at height 1080 and 15 at 270.
    /// </summary>
    public static GUIStyle labelMenuStyle {
        get {
            GUIStyle style = customSkin.GetStyle("menuLabelStyle");
            style.fontSize = (int)(getScale() * optimizedMenuLabelFontSize);
            return style;
        }
    }

    public static GUIStyle helpMessageLabelStyle {
        get {
            GUIStyle style = customSkin.GetStyle("helpMessageLabelStyle");
            style.fontSize = (int)(getScale() * optimizedNormalLabelFontSize);
            return style;
        }
    }

    /// <summary>
    /// In-place pattern on the skin's "minigameLabelStyle", at the scaled menu label size.
    /// </summary>
    public static GUIStyle MiniGameLabelStyle {
        get {
            GUIStyle style = customSkin.GetStyle("minigameLabelStyle");
            style.fontSize = (int)(getScale() * optimizedMenuLabelFontSize);
            return style;
        }
    }

    /// <summary>
    /// Unlike the in-place getters, this one copies the Button style. Every read allocates a fresh
    /// GUIStyle, and the skin's Button style stays unchanged. The size 22 scales to 44 at height
    /// 1080.
    /// </summary>
    public static GUIStyle buttonMenuStyle {
        get {
            GUIStyle style = new GUIStyle(customSkin.GetStyle("Button"));
            style.fontSize = (int)(getScale() * optimizedMenuButtonFontSize);
            style.alignment = TextAnchor.MiddleLeft;
            return style;
        }
    }

    /// <summary>
    /// A fixedWidth of 0 means no fixed width in Unity's layout, so together with stretchWidth the
    /// button fills the available width.
    /// </summary>
    public static GUIStyle middleButtonMenuStyle {
        get {
            GUIStyle style = new GUIStyle(customSkin.GetStyle("Button"));
            style.fontSize = (int)(getScale() * optimizedMenuToolbarFontSize);
            style.alignment = TextAnchor.MiddleCenter;
            style.fixedWidth = 0;
            style.stretchWidth = true;
            return style;
        }
    }

    /// <summary>
    /// Writes a scaled size of 18 straight into the skin's topButton style.
    /// </summary>
    public static GUIStyle topButtonStyle {
        get {
            GUIStyle style = customSkin.GetStyle("topButton");
            style.fontSize = (int)(getScale() * 18);
            return style;
        }
    }

    /// <summary>
    /// The height is 1.6 times the scaled font size, truncated: 57 at height 1080. Both values are
    /// stored into the skin's own style.
    /// </summary>
    public static GUIStyle TextFieldStyle {
        get {
            GUIStyle style = customSkin.GetStyle("textFieldType2");
            style.fontSize = (int)(getScale() * optimizedNormalLabelFontSize);
            style.fixedHeight = (int)(style.fontSize * 1.6f);
            return style;
        }
    }

    public static GUIStyle TextLeftFieldStyle {
        get {
            GUIStyle style = customSkin.GetStyle("textFieldTypeLeft");
            style.fontSize = (int)(getScale() * optimizedNormalLabelFontSize);
            style.fixedHeight = (int)(style.fontSize * 1.6f);
            return style;
        }
    }

    /// <summary>
    /// In-place scaling of the skin's combo-box button style to the normal label size.
    /// </summary>
    public static GUIStyle ComboBoxButtonStyle {
        get {
            GUIStyle style = customSkin.GetStyle("ComboBox_Button");
            style.fontSize = (int)(getScale() * optimizedNormalLabelFontSize);
            return style;
        }
    }

    public static GUIStyle ComboBoxListElementStyle {
        get {
            GUIStyle style = customSkin.GetStyle("ComboBox_ListElement");
            style.fontSize = (int)(getScale() * optimizedNormalLabelFontSize);
            return style;
        }
    }

    /// <summary>
    /// Unlike TextFieldStyle, the height is not truncated here: 57.6 at height 1080.
    /// </summary>
    public static GUIStyle ToggleStyle {
        get {
            GUIStyle style = customSkin.GetStyle("toggle_type2");
            style.fontSize = (int)(getScale() * optimizedNormalLabelFontSize);
            style.fixedHeight = style.fontSize * 1.6f;
            return style;
        }
    }

    /// <summary>
    /// In-place scaling of the skin's toggle-button style to the normal label size.
    /// </summary>
    public static GUIStyle ToggleButtonStyle {
        get {
            GUIStyle style = customSkin.GetStyle("toggleButton");
            style.fontSize = (int)(getScale() * optimizedNormalLabelFontSize);
            return style;
        }
    }

    /// <summary>
    /// The height is twice the font size: 72 at height 1080.
    /// </summary>
    public static GUIStyle FoldoutStyle {
        get {
            GUIStyle style = customSkin.GetStyle("foldout");
            style.fontSize = (int)(getScale() * optimizedNormalLabelFontSize);
            style.fixedHeight = (int)(style.fontSize * 2f);
            return style;
        }
    }

    /// <summary>
    /// Returned exactly as the skin holds it, with no scaling.
    /// </summary>
    public static GUIStyle HelpButtonStyle {
        get {
            GUIStyle style = customSkin.GetStyle("helpButton");
            return style;
        }
    }


    /// <summary>
    /// Maps screen height to a level from 1 to 4 using the same 256, 512 and 1024 bands as the icon
    /// scales. Every height of 1024 and above gives 4, for example 1080 gives 4 and 600 gives 3.
    /// </summary>
    public static int getTitleScale() {
        if (Screen.height < 256)
            return 1;
        if (Screen.height < 512)
            return 2;
        if (Screen.height < 1024)
            return 3;
        if (Screen.height < 2048)
            return 4;
        return 4;
    }

    /// <summary>
    /// Ratio used by widthMenuWindow and heightMenuWindow.
    /// </summary>
    public const float MenuWidth_Screen_Ratio = 0.96f;
    /// <summary>
    /// Font sizes as they should look at the 540-pixel reference height; getters multiply them by
    /// getScale and truncate.
    /// </summary>
    public const int optimizedMenuLabelFontSize = 30;
    public const int optimizedNormalLabelFontSize = 18;
    public const int optimizedMenuButtonFontSize = 22;
    public const int optimizedMenuToolbarFontSize = 22;
    public const int optimizedInputFontSize = 20;

    /// <summary>
    /// Ratio of the current screen height to 540, recomputed on each call: 1080 gives 2.0 and 270
    /// gives 0.5. Callers cast the scaled sizes to int, which drops any fraction.
    /// </summary>
    public static double getScale() {
        return Screen.height / optimizedHeight;
    }

    /// <summary>
    /// Pixel size for small icons: 10, 14 or 18 below 256, 512 and 1024 pixels of height, and 26 at
    /// 1024 and above.
    /// </summary>
    public static int getSmallIconScale() {
        if (Screen.height < 256)
            return 10;
        if (Screen.height < 512)
            return 14;
        if (Screen.height < 1024)
            return 18;
        return 26;
    }


    /// <summary>
    /// Used in the static constructor as the icon file-name suffix, so each icon needs files at 16,
    /// 24, 32 and 48 for the height bands below 256, below 512, below 1024 and above.
    /// </summary>
    public static int getIconScale() {
        if (Screen.height < 256)
            return 16;
        if (Screen.height < 512)
            return 24;
        if (Screen.height < 1024)
            return 32;
        return 48;
    }



    /// <summary>
    /// One step larger than getIconScale in each band; at height 768 it gives 48 where getIconScale
    /// gives 32.
    /// </summary>
    public static int getBigIconScale() {
        if (Screen.height < 256)
            return 24;
        if (Screen.height < 512)
            return 32;
        if (Screen.height < 1024)
            return 48;
        return 64;
    }


    /// <summary>
    /// Fields declared Texture2D are loaded with as Texture2D.
    /// </summary>
    public static Texture2D arrowUpStyle, arrowDownStyle, plusStyle, minusStyle, resourceCursorStyle,
                            campCursorStyle, prohibitedCursorStyle, tableColumn, infoGraphic, animHappy, animSad,
                            voteToLeave, logoTexture;

    /// <summary>
    /// Several of these Texture fields are later cast with (Texture2D) for style backgrounds, so
    /// those assets must really be Texture2D for the static constructor to finish.
    /// </summary>
    public static Texture startServerImage, startHumanPlayerImage, femaleImage, maleImage, configureGameImage, exitImage, okImage,
                          upWoodImage, downWoodImage, upGoldImage, downGoldImage, togglePlusImage,
                          toggleMinusImage;

    /// <summary>
    /// All set once in the static constructor, with the icon sizes picked from the screen height at
    /// that time.
    /// </summary>
    public static Texture topMenuImage, topMenuImage2, userImage, raftImage, bigRaftImage, goldImage, bigGoldImage, locationImage,
                          locationMiniImage, taskImage, taskMiniImage, eruptionImage, dayImage, bigDayImage, woodImage,
                          bigWoodImage, hoursImage, hoursMiniImage, topWindowImage, configureNewGameImage,
                          openGameConfigurationImage, openGameTemplateImage;

    /// <summary>
    /// Used as the toolbar backgrounds, where they are cast to Texture2D.
    /// </summary>
    public static Texture textBoxSelectImage, textBoxImage;
    /// <summary>
    /// textFieldNormalImage becomes the topRowLabelStyle background; the select variants are only
    /// loaded here.
    /// </summary>
    public static Texture textFieldNormalImage, textFieldSelectImage, textFieldSelectImage2;
    /// <summary>
    /// Configurator arrow images, each loaded from its own file, in plain, gray and second gray
    /// variants.
    /// </summary>
    public static Texture upArrowImage, downArrowImage, upArrowGrayImage, downArrowGrayImage, upArrowGray2Image, downArrowGray2Image, rightArrowGray2Image, rightArrowImage, leftArrowImage,
        rightArrowGrayImage, leftArrowGrayImage, leftArrowGray2Image;

    /// <summary>
    /// Template icons loaded at the big icon size.
    /// </summary>
    public static Texture select2x2GameTemplate, selectNx2GameTemplate, prisonerGameTemplate, chickenGameTemplate, stagHuntGameTemplate, selectTeamGameTemplate;

    /// <summary>
    /// Mostly fixed-size images, apart from group and rudder, which follow getIconScale.
    /// </summary>
    public static Texture warningImage, helpImage, fireImage, loadingImage, barImage, barCleanImage, stopImage, groupImage,
        rudderImage, teamImage, playerImage, scoreImage;

    /// <summary>
    /// Set once in the static constructor. Color is a struct, so readers get copies of the values.
    /// </summary>
    public static Color wineColor, darkGreyColor, darkRedColor, darkGreenColor, darkBlueColor, darkOrangeColor, darkPurpleColor;

    /// <summary>
    /// Loaded from the "RenderText" resource path.
    /// </summary>
    public static RenderTexture displayChar;

    /// <summary>
    /// GUIContent objects that hold only an image and can be passed straight to GUI calls.
    /// </summary>
    public static GUIContent waitingRoomImage,
                             playerAssignedName,
                             otherWaitingPlayers;

    /// <summary>
    /// Readonly, so only the static constructor can assign it; the style getters read from it on
    /// every access.
    /// </summary>
    public static readonly GUISkin customSkin;

    /// <summary>
    /// Styles built in the static constructor, most of them from copies of customSkin styles, with
    /// sizes fixed at first access.
    /// </summary>
    public static GUIStyle label2MenuStyle,
                           scrollViewStyle,
                           label3MenuStyle,
                           label33MenuStyle,
                           labelMenuStyle4,
                           labelleftMenuStyle4,
                           middleLabelMenuStyle4,
                           middleLabelMenuStyle4_2,
                           labelMenuStyle5,
                           labelMenuStyle5a,
                           topWindowStyle,
                           toolbarStyle,
                           textAreaStyle,
                           boxStyle,
                           imageStyle,
                           image2Style,
                           image2Style_2,
                           rowLabelStyle,

                           topRowLabelStyle,
                           middleLabel2MenuStyle,
                           middleLabel22MenuStyle,
                           toggleMinusButtonStyle,
                           togglePlusButtonStyle,
                           topMenuStyle,
                           topMenuStyle2,
                           upWoodButtonStyle,
                           downWoodButtonStyle,
                           upGoldButtonStyle,
                           downGoldButtonStyle;

    /// <summary>
    /// Mostly Tahoma text styles with fixed point sizes, plus styles whose only setting is a
    /// background image.
    /// </summary>
    public static GUIStyle upperTextStyle,
                           configuratorTooltipStyle,
                           upperWarningTextStyle,
                           upperTitleWarningTextStyle,
                           centerTextStyle,
                           centerSmallItalicTextStyle, 
                           centerBiggerTextStyle,  
                           rightTextStyle,
                           leftTextStyle,
                           leftBoldedTextStyle,
                           leftItalicTextStyle,
                           leftSmallTextStyle,
                           leftBoldedSmallTextStyle,
                           leftBoldItalicSmallTextStyle,                            

                           backgroundBoxStyle,
                           sectionBoxStyle,
                           backgroundBarStyle,
                           progressBarStyle,

                           bigTextFieldStyle;

}
