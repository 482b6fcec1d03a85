// Stand-in for the Unity engine's UnityEngine library (see Object.cs): immediate-mode GUI drawn as
// text. Each control drawn in a frame gets a number; the host's commands click, toggle and type
// into them by number or by text in the next frame.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public enum EventType { MouseDown = 0, MouseUp = 1, Repaint = 7, Layout = 8 }

    public enum FocusType { Passive = 2 }

    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }

    public enum ScaleMode { StretchToFill, ScaleAndCrop, ScaleToFit }

    /// <summary>
    /// The GUI event being processed: the engine runs OnGUI once for layout and once to repaint.
    /// </summary>
    public sealed class Event
    {
        public static Event current { get; internal set; } = new Event();

        public EventType type { get; internal set; } = EventType.Layout;

        public EventType rawType { get { return type; } }

        /// <summary>
        /// This gives Input.mousePosition unchanged, while Unity's Event.mousePosition is in GUI
        /// coordinates, with y growing downward from the top left.
        /// </summary>
        public Vector2 mousePosition { get { return Input.mousePosition; } }

        /// <summary>
        /// This does nothing here; in Unity, Use marks the event as used, so later controls see
        /// EventType.Used.
        /// </summary>
        public void Use()
        {
        }
    }

    /// <summary>
    /// The controls of one frame as text, and the command waiting for them.
    /// </summary>
    internal static class Controls
    {
        static readonly StringBuilder text = new StringBuilder();
        static readonly StringBuilder line = new StringBuilder();
        static readonly List<string> texts = new List<string>();
        static readonly Stack<bool> groups = new Stack<bool>();
        static string pending;

        internal static string Frame { get; private set; } = "";

        /// <summary>
        /// What the last command found: null while it waits, "" once applied, else a complaint.
        /// </summary>
        internal static string Outcome { get; set; } = "";

        internal static bool Recording
        {
            get { return Event.current.type == EventType.Repaint; }
        }

        /// <summary>
        /// Sets the command for the next frame: "click N|text", "type N|text=value".
        /// </summary>
        internal static void Command( string command )
        {
            pending = command;
            Outcome = null;
        }

        internal static void BeginFrame()
        {
            text.Clear();
            line.Clear();
            texts.Clear();
            groups.Clear();
        }

        static readonly List<string> sounds = new List<string>();

        /// <summary>
        /// A sound played since the last frame, shown in the next one.
        /// </summary>
        internal static void Sound( string name )
        {
            sounds.Add( "(sound: " + name + ")" );
        }

        internal static void EndFrame()
        {
            Flush();
            foreach ( var sound in sounds )
                text.Append( sound ).Append( '\n' );
            sounds.Clear();
            Frame = text.ToString();
            if ( pending != null )
                Outcome = "no control answers \"" + pending + "\"";
            pending = null;
        }

        static void Flush()
        {
            if ( line.Length > 0 )
                text.Append( line.ToString().Trim() ).Append( '\n' );
            line.Clear();
        }

        internal static void Window( string title )
        {
            if ( !Recording )
                return;
            Flush();
            groups.Clear();
            text.Append( "== " ).Append( string.IsNullOrEmpty( title ) ? "window" : title ).Append( " ==\n" );
        }

        /// <summary>
        /// Controls of a horizontal group share a line; those of a vertical group have one each.
        /// </summary>
        internal static void BeginGroup( bool horizontal )
        {
            if ( !horizontal )
                Flush();
            groups.Push( horizontal );
        }

        internal static void EndGroup()
        {
            if ( groups.Count > 0 )
                groups.Pop();
            if ( groups.Count == 0 || !groups.Peek() )
                Flush();
        }

        static void Add( string shown )
        {
            if ( !Recording || string.IsNullOrEmpty( shown ) )
                return;
            line.Append( shown ).Append( "  " );
            if ( groups.Count == 0 || !groups.Peek() )
                Flush();
        }

        internal static void Label( string shown )
        {
            Add( shown );
        }

        /// <summary>
        /// Numbers a clickable control and tells whether the command clicks it.
        /// </summary>
        internal static bool Clickable( string shown, string marker = "" )
        {
            // Controls answer only in the Repaint pass, so a click shows up as a true Button
            // result there, whereas Unity's Button returns true while it handles the mouse-up
            // event.
            if ( !Recording )
                return false;
            texts.Add( shown );
            var number = texts.Count;
            Add( "[" + number + ( GUI.enabled ? ":" : "~" ) + marker + shown + "]" );
            var target = Target( "click " );
            if ( target != null && GUI.enabled && Matches( target, number, shown ) )
            {
                pending = null;
                Outcome = "";
                return true;
            }
            return false;
        }

        /// <summary>
        /// Numbers a text field and gives the text the command types into it.
        /// </summary>
        internal static string Field( string value )
        {
            if ( !Recording )
                return value;
            texts.Add( value );
            var number = texts.Count;
            Add( "[" + number + ( GUI.enabled ? ":" : "~" ) + "\"" + value + "\"]" );
            var target = Target( "type " );
            if ( target != null && GUI.enabled )
            {
                var split = target.IndexOf( '=' );
                if ( split > 0 && Matches( target.Substring( 0, split ), number, value ) )
                {
                    pending = null;
                    Outcome = "";
                    GUI.changed = true;
                    return target.Substring( split + 1 );
                }
            }
            return value;
        }

        static string Target( string verb )
        {
            return pending != null && pending.StartsWith( verb ) ? pending.Substring( verb.Length ).Trim() : null;
        }

        static bool Matches( string target, int number, string shown )
        {
            int index;
            if ( int.TryParse( target, out index ) )
                return index == number;
            return string.Equals( target, shown, StringComparison.OrdinalIgnoreCase );
        }

        internal static string Show( GUIContent content )
        {
            if ( content == null )
                return "";
            if ( !string.IsNullOrEmpty( content.text ) )
                return content.text;
            return content.image != null ? "<" + content.image.name + ">" : "";
        }

        /// <summary>
        /// A control without text or image shows the name of its style, such as a help button.
        /// </summary>
        internal static string Show( GUIContent content, GUIStyle style )
        {
            var shown = Show( content );
            return shown.Length > 0 || style == null || style.name.Length == 0 ? shown : "<" + style.name + ">";
        }

        internal static string Show( Texture image )
        {
            return image != null ? "<" + image.name + ">" : "";
        }
    }

    public class GUIContent
    {
        public static GUIContent none { get { return new GUIContent( "" ); } }

        public string text { get; set; }
        public Texture image { get; set; }
        public string tooltip { get; set; }

        public GUIContent()
        {
        }

        public GUIContent( string text ) : this( text, null, "" )
        {
        }

        public GUIContent( string text, string tooltip ) : this( text, null, tooltip )
        {
        }

        public GUIContent( string text, Texture image ) : this( text, image, "" )
        {
        }

        public GUIContent( Texture image ) : this( "", image, "" )
        {
        }

        public GUIContent( string text, Texture image, string tooltip )
        {
            this.text = text;
            this.image = image;
            this.tooltip = tooltip;
        }
    }

    public sealed class GUIStyleState
    {
        public Texture2D background { get; set; }
        public Color textColor { get; set; }
    }

    public sealed class RectOffset
    {
        public int left { get; set; }
        public int right { get; set; }
        public int top { get; set; }
        public int bottom { get; set; }

        public int horizontal { get { return left + right; } }
        public int vertical { get { return top + bottom; } }

        public RectOffset()
        {
        }

        public RectOffset( int left, int right, int top, int bottom )
        {
            this.left = left;
            this.right = right;
            this.top = top;
            this.bottom = bottom;
        }

        internal RectOffset Copy()
        {
            return new RectOffset( left, right, top, bottom );
        }
    }

    public sealed class GUIStyle
    {
        public static GUIStyle none { get { return new GUIStyle(); } }

        public string name { get; set; } = "";
        public GUIStyleState normal { get; set; } = new GUIStyleState();
        public GUIStyleState hover { get; set; } = new GUIStyleState();
        public GUIStyleState active { get; set; } = new GUIStyleState();
        public GUIStyleState focused { get; set; } = new GUIStyleState();
        public GUIStyleState onNormal { get; set; } = new GUIStyleState();
        public GUIStyleState onHover { get; set; } = new GUIStyleState();
        public GUIStyleState onActive { get; set; } = new GUIStyleState();
        public GUIStyleState onFocused { get; set; } = new GUIStyleState();
        public RectOffset padding { get; set; } = new RectOffset();
        public RectOffset margin { get; set; } = new RectOffset();
        public RectOffset border { get; set; } = new RectOffset();
        public Font font { get; set; }
        public int fontSize { get; set; }
        public FontStyle fontStyle { get; set; }
        public TextAnchor alignment { get; set; }
        public bool wordWrap { get; set; }
        public bool stretchWidth { get; set; }
        public float fixedWidth { get; set; }
        public float fixedHeight { get; set; }

        public GUIStyle()
        {
        }

        public GUIStyle( GUIStyle other )
        {
            name = other.name;
            normal = other.normal;
            hover = other.hover;
            active = other.active;
            focused = other.focused;
            onNormal = other.onNormal;
            onHover = other.onHover;
            onActive = other.onActive;
            onFocused = other.onFocused;
            padding = other.padding.Copy();
            margin = other.margin.Copy();
            border = other.border.Copy();
            font = other.font;
            fontSize = other.fontSize;
            fontStyle = other.fontStyle;
            alignment = other.alignment;
            wordWrap = other.wordWrap;
            stretchWidth = other.stretchWidth;
            fixedWidth = other.fixedWidth;
            fixedHeight = other.fixedHeight;
        }

        public static implicit operator GUIStyle( string styleName )
        {
            return GUI.skin.GetStyle( styleName );
        }

        /// <summary>
        /// A size of 8 by 16 pixels a character.
        /// </summary>
        public Vector2 CalcSize( GUIContent content )
        {
            // Font, font size, image size and word wrap are ignored, unlike Unity's measurement;
            // for example, "Start" with no padding gives 40 by 16.
            var shown = Controls.Show( content );
            return new Vector2( 8 * shown.Length + padding.horizontal, 16 + padding.vertical );
        }

        public float CalcHeight( GUIContent content, float width )
        {
            // Text wraps at width/8 characters a line; for example, 25 characters in width 80 give
            // 10 a line and 16 * (1 + 2) = 48, plus padding.
            var perLine = Math.Max( 1, (int)( width / 8 ) );
            return 16 * ( 1 + Controls.Show( content ).Length / perLine ) + padding.vertical;
        }
    }

    public sealed class GUISkin : Object
    {
        readonly Dictionary<string, GUIStyle> styles = new Dictionary<string, GUIStyle>( StringComparer.OrdinalIgnoreCase );

        public GUIStyle window { get { return GetStyle( "window" ); } set { styles[ "window" ] = value; } }
        public GUIStyle button { get { return GetStyle( "button" ); } set { styles[ "button" ] = value; } }
        public GUIStyle label { get { return GetStyle( "label" ); } set { styles[ "label" ] = value; } }
        public GUIStyle box { get { return GetStyle( "box" ); } set { styles[ "box" ] = value; } }
        public GUIStyle toggle { get { return GetStyle( "toggle" ); } set { styles[ "toggle" ] = value; } }
        public GUIStyle textField { get { return GetStyle( "textfield" ); } set { styles[ "textfield" ] = value; } }
        public GUIStyle scrollView { get { return GetStyle( "scrollview" ); } set { styles[ "scrollview" ] = value; } }
        public GUIStyle verticalScrollbar { get { return GetStyle( "verticalscrollbar" ); } set { styles[ "verticalscrollbar" ] = value; } }

        /// <summary>
        /// The style of that name, made plain on first use.
        /// </summary>
        public GUIStyle GetStyle( string styleName )
        {
            GUIStyle style;
            // Unity's GetStyle logs a warning for an unknown name and returns a fallback style;
            // here the name gets a new plain style, which is kept in the skin.
            if ( !styles.TryGetValue( styleName, out style ) )
                styles[ styleName ] = style = new GUIStyle { name = styleName };
            return style;
        }
    }

    public sealed class GUILayoutOption
    {
    }

    public static class GUI
    {
        public delegate void WindowFunction( int id );

        static GUISkin currentSkin;

        public static GUISkin skin
        {
            // Unity's default skin has its built-in styles set up; this one starts empty and
            // builds every style plain on request.
            get { return currentSkin ?? ( currentSkin = new GUISkin { name = "builtin" } ); }
            set { currentSkin = value; }
        }

        public static bool enabled { get; set; } = true;
        public static bool changed { get; set; }
        public static Color backgroundColor { get; set; } = Color.white;
        public static string tooltip { get; set; } = "";

        public static void Label( Rect position, string text ) { Controls.Label( text ); }
        public static void Label( Rect position, string text, GUIStyle style ) { Controls.Label( text ); }
        public static void Label( Rect position, GUIContent content, GUIStyle style ) { Controls.Label( Controls.Show( content ) ); }

        public static bool Button( Rect position, string text ) { return Controls.Clickable( text ); }
        public static bool Button( Rect position, string text, GUIStyle style ) { return Controls.Clickable( Controls.Show( new GUIContent( text ), style ) ); }
        public static bool Button( Rect position, GUIContent content, GUIStyle style ) { return Controls.Clickable( Controls.Show( content, style ) ); }

        public static void Box( Rect position, string text ) { Controls.Label( text ); }
        public static void Box( Rect position, string text, GUIStyle style ) { Controls.Label( text ); }
        public static void Box( Rect position, GUIContent content, GUIStyle style ) { Controls.Label( Controls.Show( content ) ); }

        /// <summary>
        /// This draws nothing and adds no text to the frame, unlike Unity.
        /// </summary>
        public static void DrawTexture( Rect position, Texture image )
        {
        }

        public static void DrawTexture( Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend, float imageAspect )
        {
        }

        /// <summary>
        /// The value is returned unchanged, so this scrollbar can never be moved, unlike Unity's.
        /// </summary>
        public static float VerticalScrollbar( Rect position, float value, float size, float topValue, float bottomValue )
        {
            return value;
        }

        /// <summary>
        /// Controls inside get no clipping or offset, unlike in Unity's groups.
        /// </summary>
        public static void BeginGroup( Rect position )
        {
        }

        public static void EndGroup()
        {
        }

        public static Rect Window( int id, Rect clientRect, WindowFunction func, GUIContent content, GUIStyle style )
        {
            // The window function runs at once and the rect comes back unchanged, so a window is
            // never dragged or resized as Unity's can be.
            Controls.Window( Controls.Show( content ) );
            func( id );
            return clientRect;
        }

        public static void FocusWindow( int windowID )
        {
        }

        public static void BringWindowToFront( int windowID )
        {
        }
    }

    public static class GUILayout
    {
        /// <summary>
        /// Every option is null, so widths, heights and expansion are ignored everywhere in layout.
        /// </summary>
        public static GUILayoutOption Width( float width ) { return null; }
        public static GUILayoutOption Height( float height ) { return null; }
        public static GUILayoutOption MinWidth( float minWidth ) { return null; }
        public static GUILayoutOption MaxWidth( float maxWidth ) { return null; }
        public static GUILayoutOption MinHeight( float minHeight ) { return null; }
        public static GUILayoutOption MaxHeight( float maxHeight ) { return null; }
        public static GUILayoutOption ExpandWidth( bool expand ) { return null; }
        public static GUILayoutOption ExpandHeight( bool expand ) { return null; }

        public static void Label( string text, params GUILayoutOption[] options ) { Controls.Label( text ); }
        public static void Label( string text, GUIStyle style, params GUILayoutOption[] options ) { Controls.Label( text ); }
        public static void Label( GUIContent content, GUIStyle style, params GUILayoutOption[] options ) { Controls.Label( Controls.Show( content ) ); }
        public static void Label( Texture image, GUIStyle style, params GUILayoutOption[] options ) { Controls.Label( Controls.Show( image ) ); }

        public static bool Button( string text, params GUILayoutOption[] options ) { return Controls.Clickable( text ); }
        public static bool Button( string text, GUIStyle style, params GUILayoutOption[] options ) { return Controls.Clickable( Controls.Show( new GUIContent( text ), style ) ); }
        public static bool Button( GUIContent content, GUIStyle style, params GUILayoutOption[] options ) { return Controls.Clickable( Controls.Show( content, style ) ); }
        public static bool Button( Texture image, GUIStyle style, params GUILayoutOption[] options ) { return Controls.Clickable( Controls.Show( image ) ); }

        public static void Box( string text, params GUILayoutOption[] options ) { Controls.Label( text ); }
        public static void Box( string text, GUIStyle style, params GUILayoutOption[] options ) { Controls.Label( text ); }
        public static void Box( GUIContent content, GUIStyle style, params GUILayoutOption[] options ) { Controls.Label( Controls.Show( content ) ); }
        public static void Box( Texture image, params GUILayoutOption[] options ) { Controls.Label( Controls.Show( image ) ); }
        public static void Box( Texture image, GUIStyle style, params GUILayoutOption[] options ) { Controls.Label( Controls.Show( image ) ); }

        public static bool Toggle( bool value, string text, params GUILayoutOption[] options )
        {
            return Controls.Clickable( text, value ? "(x) " : "( ) " ) ? !value : value;
        }

        public static bool Toggle( bool value, string text, GUIStyle style, params GUILayoutOption[] options )
        {
            return Toggle( value, text, options );
        }

        public static bool Toggle( bool value, GUIContent content, GUIStyle style, params GUILayoutOption[] options )
        {
            return Toggle( value, Controls.Show( content ), options );
        }

        public static string TextField( string text, GUIStyle style, params GUILayoutOption[] options )
        {
            return Controls.Field( text );
        }

        public static string TextField( string text, int maxLength, GUIStyle style, params GUILayoutOption[] options )
        {
            var typed = Controls.Field( text );
            return typed.Length > maxLength ? typed.Substring( 0, maxLength ) : typed;
        }

        public static string TextArea( string text, GUIStyle style, params GUILayoutOption[] options )
        {
            return Controls.Field( text );
        }

        public static int SelectionGrid( int selected, string[] texts, int xCount, params GUILayoutOption[] options )
        {
            // xCount is ignored, and all choices sit on one line, whereas Unity wraps them into
            // rows of xCount.
            var chosen = selected;
            Controls.BeginGroup( true );
            for ( var i = 0; i < texts.Length; i++ )
                if ( Controls.Clickable( texts[ i ], i == selected ? "*" : "" ) )
                    chosen = i;
            Controls.EndGroup();
            return chosen;
        }

        public static int SelectionGrid( int selected, string[] texts, int xCount, GUIStyle style, params GUILayoutOption[] options )
        {
            return SelectionGrid( selected, texts, xCount, options );
        }

        public static int SelectionGrid( int selected, GUIContent[] contents, int xCount, GUIStyle style, params GUILayoutOption[] options )
        {
            return SelectionGrid( selected, contents.Select( content => Controls.Show( content ) ).ToArray(), xCount, options );
        }

        public static int Toolbar( int selected, string[] texts, GUIStyle style, params GUILayoutOption[] options )
        {
            return SelectionGrid( selected, texts, texts.Length, options );
        }

        /// <summary>
        /// Space and FlexibleSpace reserve nothing in this stub.
        /// </summary>
        public static void Space( float pixels )
        {
        }

        public static void FlexibleSpace()
        {
        }

        public static void BeginHorizontal( params GUILayoutOption[] options ) { Controls.BeginGroup( true ); }
        public static void BeginHorizontal( GUIStyle style, params GUILayoutOption[] options ) { Controls.BeginGroup( true ); }
        public static void BeginHorizontal( GUIContent content, GUIStyle style, params GUILayoutOption[] options ) { Controls.BeginGroup( true ); }
        public static void EndHorizontal() { Controls.EndGroup(); }

        public static void BeginVertical( params GUILayoutOption[] options ) { Controls.BeginGroup( false ); }
        public static void BeginVertical( GUIStyle style, params GUILayoutOption[] options ) { Controls.BeginGroup( false ); }
        public static void BeginVertical( GUIContent content, GUIStyle style, params GUILayoutOption[] options ) { Controls.BeginGroup( false ); }
        public static void EndVertical() { Controls.EndGroup(); }

        /// <summary>
        /// The position comes back unchanged and nothing is clipped, so scroll views never scroll
        /// here.
        /// </summary>
        public static Vector2 BeginScrollView( Vector2 scrollPosition, params GUILayoutOption[] options ) { return scrollPosition; }
        public static Vector2 BeginScrollView( Vector2 scrollPosition, bool alwaysShowHorizontal, bool alwaysShowVertical, params GUILayoutOption[] options ) { return scrollPosition; }
        public static Vector2 BeginScrollView( Vector2 scrollPosition, GUIStyle style ) { return scrollPosition; }
        public static void EndScrollView() { }

        public static void BeginArea( Rect screenRect ) { }
        public static void EndArea() { }

        public static Rect Window( int id, Rect screenRect, GUI.WindowFunction func, string text, params GUILayoutOption[] options )
        {
            Controls.Window( text );
            func( id );
            return screenRect;
        }

        public static Rect Window( int id, Rect screenRect, GUI.WindowFunction func, GUIContent content, GUIStyle style, params GUILayoutOption[] options )
        {
            return GUI.Window( id, screenRect, func, content, style );
        }
    }

    public static class GUILayoutUtility
    {
        /// <summary>
        /// No layout space is reserved, and the rect sits at the origin, whereas Unity gives the
        /// place the layout reserved.
        /// </summary>
        public static Rect GetRect( float width, float height, params GUILayoutOption[] options ) { return new Rect( 0, 0, width, height ); }
        public static Rect GetAspectRect( float aspect, params GUILayoutOption[] options ) { return new Rect( 0, 0, 16 * aspect, 16 ); }
        public static Rect GetAspectRect( float aspect, GUIStyle style, params GUILayoutOption[] options ) { return GetAspectRect( aspect ); }
        /// <summary>
        /// This is always a 1 by 1 rect at the origin, not the last control's rect as in Unity.
        /// </summary>
        public static Rect GetLastRect() { return new Rect( 0, 0, 1, 1 ); }
    }

    public static class GUIUtility
    {
        static int controlID;

        public static int GetControlID( FocusType focus, Rect position )
        {
            // The counter never resets, so the same control gets a new ID on every pass, whereas
            // Unity gives it the same ID on each pass of a frame.
            return ++controlID;
        }

        public static Vector2 GUIToScreenPoint( Vector2 guiPoint )
        {
            // The point comes back unchanged, while Unity adds the offset of the enclosing window
            // or group.
            return guiPoint;
        }
    }
}
