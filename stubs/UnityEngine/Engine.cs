// Stand-in for the Unity engine's UnityEngine library (see Object.cs): the frame loop, scenes,
// resources, time, input, screen and log, which the host program drives.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// What the host does in Unity's place: builds scenes and prefabs, runs frames in real time,
    /// hands on its commands and reads the GUI as text.
    /// </summary>
    public static class Engine
    {
        internal static readonly List<GameObject> Objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> ToStart = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> Coroutines = new List<Coroutine>();
        internal static readonly List<KeyValuePair<float, System.Action>> Invocations = new List<KeyValuePair<float, System.Action>>();
        internal static readonly Dictionary<string, Func<Object>> Assets = new Dictionary<string, Func<Object>>();
        static readonly List<KeyValuePair<string, System.Action>> scenes = new List<KeyValuePair<string, System.Action>>();
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        static object levelToLoad;

        /// <summary>
        /// Set by Application.Quit.
        /// </summary>
        public static bool QuitRequested { get; internal set; }

        /// <summary>
        /// The controls of the last frame, as text.
        /// </summary>
        public static string Frame { get { return Controls.Frame; } }

        /// <summary>
        /// What the last command found: null while it waits for a frame, "" when applied, else why not.
        /// </summary>
        public static string CommandOutcome { get { return Controls.Outcome; } }

        /// <summary>
        /// Adds a scene, in build order, made by the given builder.
        /// </summary>
        public static void AddScene( string name, System.Action build )
        {
            scenes.Add( new KeyValuePair<string, System.Action>( name, build ) );
        }

        /// <summary>
        /// Gets the names of the scenes, in build order.
        /// </summary>
        public static string[] SceneNames
        {
            get { return scenes.Select( scene => scene.Key ).ToArray(); }
        }

        /// <summary>
        /// Registers a prefab: Resources.Load gives it, and Instantiate builds a new object with it.
        /// </summary>
        public static void AddPrefab( string path, Func<GameObject> build )
        {
            var prefab = new GameObject( path, false ) { factory = build };
            Assets[ path ] = () => prefab;
        }

        /// <summary>
        /// Registers an asset that Resources.Load gives.
        /// </summary>
        public static void AddAsset( string path, Func<Object> load )
        {
            Assets[ path ] = load;
        }

        /// <summary>
        /// Loads the first scene.
        /// </summary>
        public static void Start()
        {
            Load( 0 );
        }

        /// <summary>
        /// Gives a command to the GUI of the next frame: "click N|text" or "type N|text=value".
        /// </summary>
        public static void Command( string command )
        {
            Controls.Command( command );
        }

        /// <summary>
        /// Points the mouse at the collider of the object of that name, and clicks it in the next
        /// frame; tells whether there is such an object.
        /// </summary>
        public static bool Click( string objectName )
        {
            var gameObject = GameObject.Find( objectName );
            if ( gameObject == null || gameObject.GetComponent<Collider>() == null )
                return false;
            Physics.pointed = gameObject.GetComponent<Collider>();
            PressKey( KeyCode.Mouse0 );
            return true;
        }

        /// <summary>
        /// Presses a key for the next frame.
        /// </summary>
        public static void PressKey( KeyCode key )
        {
            Input.pressed.Add( key );
        }

        /// <summary>
        /// Runs one frame: starts, network messages, updates, coroutines, the GUI (a layout and a
        /// repaint pass), late updates, end-of-frame coroutines, invocations, then the scene to load.
        /// </summary>
        public static void RunFrame()
        {
            Time.BeginFrame();

            foreach ( var behaviour in ToStart.ToList() )
            {
                ToStart.Remove( behaviour );
                if ( !behaviour.destroyed )
                    Send( behaviour, "Start" );
            }
            Network.Poll();

            SendToAll( "FixedUpdate", true );
            SendToAll( "Update", true );
            SendTriggers();
            StepCoroutines( false );

            Controls.BeginFrame();
            foreach ( var type in new[] { EventType.Layout, EventType.Repaint } )
            {
                Event.current = new Event { type = type };
                GUI.skin = null;
                GUI.enabled = true;
                SendToAll( "OnGUI", true );
            }
            foreach ( var text in Objects.Where( gameObject => gameObject.activeInHierarchy ).SelectMany( gameObject => gameObject.components.OfType<GUIText>() ) )
                Controls.Label( text.text );
            Controls.EndFrame();
            Input.pressed.Clear();

            SendToAll( "LateUpdate", true );
            StepCoroutines( true );

            foreach ( var invocation in Invocations.Where( invocation => invocation.Key <= Time.time ).ToList() )
            {
                Invocations.Remove( invocation );
                invocation.Value();
            }

            if ( levelToLoad != null )
            {
                var level = levelToLoad;
                levelToLoad = null;
                Load( level );
            }
        }

        /// <summary>
        /// Sends a message to every script that handles it.
        /// </summary>
        public static void SendToAll( string message, bool enabledOnly, params object[] arguments )
        {
            foreach ( var behaviour in Behaviours().ToList() )
                if ( !behaviour.destroyed && ( !enabledOnly || behaviour.enabled ) && behaviour.gameObject.activeInHierarchy && !ToStart.Contains( behaviour ) )
                    Send( behaviour, message, arguments );
        }

        /// <summary>
        /// Whether a scene is to be loaded at the end of this frame.
        /// </summary>
        internal static bool Loading
        {
            get { return levelToLoad != null; }
        }

        internal static IEnumerable<MonoBehaviour> Behaviours()
        {
            return Objects.ToList().SelectMany( gameObject => gameObject.components.OfType<MonoBehaviour>().ToList() );
        }

        /// <summary>
        /// Wakes a script, and starts it before its first update.
        /// </summary>
        internal static void Wake( MonoBehaviour behaviour )
        {
            behaviour.awoken = true;
            Send( behaviour, "Awake" );
            ToStart.Add( behaviour );
        }

        /// <summary>
        /// Calls the method of that name on the script, public or not, if it has one.
        /// </summary>
        internal static object Send( MonoBehaviour behaviour, string message, params object[] arguments )
        {
            var method = Find( behaviour.GetType(), message );
            if ( method == null )
                return null;
            try
            {
                return method.Invoke( behaviour, method.GetParameters().Length == 0 ? null : arguments );
            }
            catch ( TargetInvocationException exception )
            {
                Debug.LogError( exception.InnerException );
                return null;
            }
        }

        internal static MethodInfo Find( Type type, string name )
        {
            var key = type.FullName + "." + name;
            MethodInfo method;
            if ( !methods.TryGetValue( key, out method ) )
            {
                for ( var t = type; method == null && t != null; t = t.BaseType )
                    method = t.GetMethods( BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly )
                        .FirstOrDefault( m => m.Name == name );
                methods[ key ] = method;
            }
            return method;
        }

        static readonly HashSet<KeyValuePair<Collider, Collider>> touching = new HashSet<KeyValuePair<Collider, Collider>>();

        /// <summary>
        /// Tells the scripts of a collider when a character controller has come into it or left it.
        /// </summary>
        static void SendTriggers()
        {
            var active = Objects.Where( gameObject => gameObject.activeInHierarchy ).ToList();
            var movers = active.SelectMany( gameObject => gameObject.components.OfType<CharacterController>() ).Where( mover => mover.enabled ).ToList();
            var zones = active.SelectMany( gameObject => gameObject.components.OfType<Collider>() ).Where( zone => zone.enabled && !( zone is CharacterController ) ).ToList();
            foreach ( var mover in movers )
                foreach ( var zone in zones )
                {
                    var pair = new KeyValuePair<Collider, Collider>( mover, zone );
                    var inside = zone.bounds.ContainsFlat( mover.transform.position );
                    if ( inside == touching.Contains( pair ) )
                        continue;
                    if ( inside )
                        touching.Add( pair );
                    else
                        touching.Remove( pair );
                    foreach ( var behaviour in zone.gameObject.components.OfType<MonoBehaviour>().ToList() )
                        Send( behaviour, inside ? "OnTriggerEnter" : "OnTriggerExit", mover );
                }
            touching.RemoveWhere( pair => pair.Key.destroyed || pair.Value.destroyed );
        }

        static void StepCoroutines( bool endOfFrame )
        {
            foreach ( var coroutine in Coroutines.ToList() )
                if ( !coroutine.done && coroutine.Ready( endOfFrame ) )
                    coroutine.Step();
            Coroutines.RemoveAll( coroutine => coroutine.done );
        }

        internal static void LoadLevel( object level )
        {
            levelToLoad = level;
        }

        static void Load( object level )
        {
            var index = level is int ? (int)level : scenes.FindIndex( scene => scene.Key == (string)level );
            if ( index < 0 || index >= scenes.Count )
            {
                Debug.LogError( "Scene " + level + " is not in the build" );
                return;
            }
            foreach ( var gameObject in Objects.Where( gameObject => !gameObject.keepOnLoad ).ToList() )
                Destroy( gameObject );
            Network.sceneViewID = 0;
            Application.loadedLevel = index;
            Application.loadedLevelName = scenes[ index ].Key;
            scenes[ index ].Value();
        }

        internal static void Destroy( GameObject gameObject )
        {
            foreach ( var child in gameObject.transform.SelfAndDescendants().Reverse().ToList() )
            {
                if ( child.gameObject.destroyed )
                    continue;
                foreach ( var behaviour in child.gameObject.components.OfType<MonoBehaviour>() )
                    Send( behaviour, "OnDestroy" );
                child.gameObject.destroyed = true;
                foreach ( var component in child.gameObject.components )
                    component.destroyed = true;
                Objects.Remove( child.gameObject );
            }
            gameObject.transform.parent = null;
        }

        internal static void Destroy( Component component )
        {
            var behaviour = component as MonoBehaviour;
            if ( behaviour != null )
                Send( behaviour, "OnDestroy" );
            component.destroyed = true;
            component.gameObject.components.Remove( component );
        }
    }

    public static class Resources
    {
        /// <summary>
        /// The asset the host registered at that path; a texture of that name otherwise.
        /// </summary>
        public static Object Load( string path )
        {
            Func<Object> load;
            if ( Engine.Assets.TryGetValue( path, out load ) )
                return load();
            return new Texture2D( 1, 1 ) { name = path };
        }
    }

    public static class Application
    {
        public static int loadedLevel { get; internal set; }

        public static string loadedLevelName { get; internal set; }

        public static bool isEditor { get { return false; } }

        /// <summary>
        /// The folder of the game's data: a "Data" folder beside the program, so that the
        /// game's folders sit beside the program too.
        /// </summary>
        public static string dataPath
        {
            get { return Path.Combine( AppDomain.CurrentDomain.BaseDirectory, "Data" ); }
        }

        public static void LoadLevel( int index )
        {
            Engine.LoadLevel( index );
        }

        public static void LoadLevel( string name )
        {
            Engine.LoadLevel( name );
        }

        public static void Quit()
        {
            Engine.QuitRequested = true;
        }
    }

    public static class Time
    {
        static readonly Stopwatch clock = Stopwatch.StartNew();
        static float lastFrame;

        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float fixedDeltaTime { get { return deltaTime; } set { } }
        public static float timeScale { get; set; } = 1;
        public static float realtimeSinceStartup { get { return (float)clock.Elapsed.TotalSeconds; } }

        internal static void BeginFrame()
        {
            var now = realtimeSinceStartup;
            deltaTime = now - lastFrame;
            lastFrame = now;
            time = now;
        }
    }

    public static class Screen
    {
        public static int width { get { return 1024; } }
        public static int height { get { return 768; } }
        public static bool showCursor { get; set; } = true;
    }

    public enum KeyCode { None = 0, Escape = 27, O = 111, PageUp = 280, PageDown = 281, Mouse0 = 323 }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();

        /// <summary>
        /// The mouse stays in the middle of the screen, away from the GUI.
        /// </summary>
        public static Vector3 mousePosition { get; internal set; } = new Vector3( Screen.width / 2, Screen.height / 2, 0 );

        public static float GetAxis( string axisName )
        {
            return 0;
        }

        public static bool GetKeyDown( KeyCode key )
        {
            return pressed.Contains( key );
        }

        public static bool GetKeyUp( KeyCode key )
        {
            return pressed.Contains( key );
        }

        public static bool GetMouseButtonDown( int button )
        {
            return pressed.Contains( KeyCode.Mouse0 + button );
        }

        public static bool GetMouseButtonUp( int button )
        {
            return pressed.Contains( KeyCode.Mouse0 + button );
        }
    }

    public static class Debug
    {
        /// <summary>
        /// Where the log goes: standard error, so that it stays apart from the GUI text.
        /// </summary>
        public static TextWriter Output { get; set; } = Console.Error;

        public static void Log( object message ) { Output.WriteLine( "[log] " + message ); }
        public static void LogWarning( object message ) { Output.WriteLine( "[warning] " + message ); }
        public static void LogError( object message ) { Output.WriteLine( "[error] " + message ); }
        public static void DebugBreak() { }
    }
}
