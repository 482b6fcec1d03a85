// Stand-in for the Unity engine's UnityEngine library: not Unity's code. It holds only the members
// that the game's scripts (Assets) call, doing their work in plain .NET: objects, components and
// messages; the host program (stubs/UnityHost) drives it through UnityEngine.Engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// The base of everything in a scene. A destroyed object compares equal to null.
    /// </summary>
    public class Object
    {
        internal bool destroyed;
        internal bool keepOnLoad;

        public virtual string name { get; set; }

        public static implicit operator bool( Object obj )
        {
            return !IsNull( obj );
        }

        static bool IsNull( Object obj )
        {
            return ReferenceEquals( obj, null ) || obj.destroyed;
        }

        public static bool operator ==( Object a, Object b )
        {
            if ( IsNull( a ) || IsNull( b ) )
                return IsNull( a ) && IsNull( b );
            return ReferenceEquals( a, b );
        }

        public static bool operator !=( Object a, Object b )
        {
            return !( a == b );
        }

        public override bool Equals( object other )
        {
            return other is Object ? this == (Object)other : other == null && IsNull( this );
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override string ToString()
        {
            return name;
        }

        /// <summary>
        /// A new scene object from a prefab the host registered (its other assets are shared).
        /// </summary>
        public static Object Instantiate( Object original )
        {
            var prefab = original as GameObject;
            // Unity always returns a new copy. Here, anything that is not a GameObject with a
            // registered factory comes back as the very same instance, so changes to the "clone"
            // change the original.
            return prefab != null && prefab.factory != null ? prefab.factory() : original;
        }

        public static Object Instantiate( Object original, Vector3 position, Quaternion rotation )
        {
            var clone = Instantiate( original );
            var gameObject = clone as GameObject;
            if ( gameObject != null )
            {
                gameObject.transform.position = position;
                gameObject.transform.rotation = rotation;
            }
            return clone;
        }

        public static void Destroy( Object obj )
        {
            var gameObject = obj as GameObject;
            if ( gameObject != null )
                Engine.Destroy( gameObject );
            var component = obj as Component;
            if ( component != null )
                Engine.Destroy( component );
        }

        public static void DontDestroyOnLoad( Object target )
        {
            var component = target as Component;
            var gameObject = component != null ? component.gameObject : target as GameObject;
            if ( gameObject != null )
                foreach ( var transform in gameObject.transform.SelfAndDescendants() )
                    transform.gameObject.keepOnLoad = true;
        }

        public static Object FindObjectOfType( Type type )
        {
            return FindObjectsOfType( type ).FirstOrDefault();
        }

        public static Object[] FindObjectsOfType( Type type )
        {
            return Engine.Objects.Where( gameObject => gameObject.activeInHierarchy )
                .SelectMany( gameObject => gameObject.components ).Where( type.IsInstanceOfType ).ToArray();
        }
    }

    /// <summary>
    /// An object of a scene: a name, a tag, a transform and components.
    /// </summary>
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal Func<GameObject> factory;
        bool activeSelf = true;

        public GameObject( string name ) : this( name, true )
        {
        }

        internal GameObject( string name, bool inScene )
        {
            this.name = name;
            tag = "Untagged";
            AddComponentInternal( typeof( Transform ) );
            if ( inScene )
                Engine.Objects.Add( this );
        }

        public string tag { get; set; }

        public int layer { get; set; }

        public Transform transform
        {
            get { return (Transform)components[ 0 ]; }
        }

        /// <summary>
        /// Whether the object is active; scripts added while it was inactive wake when it becomes
        /// active in the scene.
        /// </summary>
        public bool active
        {
            get { return activeSelf; }
            set
            {
                activeSelf = value;
                // Deactivating sends no message in this stub. Unity calls OnDisable on the
                // object's enabled scripts.
                if ( value && activeInHierarchy )
                    foreach ( var child in transform.SelfAndDescendants().Where( child => child.gameObject.activeInHierarchy ) )
                        foreach ( var behaviour in child.gameObject.components.OfType<MonoBehaviour>().Where( behaviour => !behaviour.awoken ).ToList() )
                            Engine.Wake( behaviour );
            }
        }

        internal bool activeInHierarchy
        {
            get { return activeSelf && ( transform.parent == null || transform.parent.gameObject.activeInHierarchy ); }
        }

        public void SetActiveRecursively( bool state )
        {
            foreach ( var transform in this.transform.SelfAndDescendants() )
                transform.gameObject.active = state;
        }

        public NetworkView networkView { get { return GetComponent<NetworkView>(); } }

        public Renderer renderer { get { return GetComponent<Renderer>(); } }

        public Animation animation { get { return GetComponent<Animation>(); } }

        public Collider collider { get { return GetComponent<Collider>(); } }

        public T GetComponent<T>() where T : Component
        {
            return components.OfType<T>().FirstOrDefault( component => !component.destroyed );
        }

        public T GetComponentInChildren<T>() where T : Component
        {
            return GetComponentsInChildren<T>().FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>() where T : Component
        {
            // Unlike Unity, whose GetComponentsInChildren skips inactive objects by default, this
            // lists the components of inactive descendants too, and destroyed ones as well.
            // GetComponentInChildren above therefore can return such a component.
            return transform.SelfAndDescendants().SelectMany( child => child.gameObject.components.OfType<T>() ).ToArray();
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent( typeof( T ) );
        }

        /// <summary>
        /// Adds a component and the ones it requires; a behaviour is woken at once and started
        /// before its first update.
        /// </summary>
        internal Component AddComponent( Type type )
        {
            foreach ( RequireComponent require in type.GetCustomAttributes( typeof( RequireComponent ), true ) )
                if ( !components.Any( require.m_Type0.IsInstanceOfType ) )
                    AddComponent( require.m_Type0 );

            var component = AddComponentInternal( type );
            var behaviour = component as MonoBehaviour;
            if ( behaviour != null && activeInHierarchy )
                Engine.Wake( behaviour );
            return component;
        }

        Component AddComponentInternal( Type type )
        {
            var component = (Component)Activator.CreateInstance( type, true );
            component.gameObject = this;
            components.Add( component );
            return component;
        }

        public static GameObject Find( string name )
        {
            if ( name.Contains( "/" ) )
            {
                var parts = name.Split( '/' );
                var root = Find( parts[ 0 ] );
                for ( var i = 1; root != null && i < parts.Length; i++ )
                {
                    // Children along the path are matched by name only, so an inactive child can
                    // be returned. Unity's GameObject.Find returns only active objects.
                    var child = root.transform.FindChild( parts[ i ] );
                    root = child != null ? child.gameObject : null;
                }
                return root;
            }
            return Engine.Objects.FirstOrDefault( gameObject => gameObject.name == name && gameObject.activeInHierarchy );
        }

        public static GameObject FindGameObjectWithTag( string tag )
        {
            return FindGameObjectsWithTag( tag ).FirstOrDefault();
        }

        public static GameObject[] FindGameObjectsWithTag( string tag )
        {
            return Engine.Objects.Where( gameObject => gameObject.tag == tag && gameObject.activeInHierarchy ).ToArray();
        }
    }

    /// <summary>
    /// A part of a game object.
    /// </summary>
    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        /// <summary>
        /// The name of its game object, at all times.
        /// </summary>
        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public Transform transform { get { return gameObject.transform; } }

        public string tag
        {
            get { return gameObject.tag; }
            set { gameObject.tag = value; }
        }

        public NetworkView networkView { get { return GetComponent<NetworkView>(); } }

        public Renderer renderer { get { return GetComponent<Renderer>(); } }

        public ParticleEmitter particleEmitter { get { return GetComponent<ParticleEmitter>(); } }

        public Animation animation { get { return GetComponent<Animation>(); } }

        public AudioSource audio { get { return GetComponent<AudioSource>(); } }

        public Camera camera { get { return GetComponent<Camera>(); } }

        public T GetComponent<T>() where T : Component
        {
            return gameObject.GetComponent<T>();
        }

        public T GetComponentInChildren<T>() where T : Component
        {
            return gameObject.GetComponentInChildren<T>();
        }

        public T[] GetComponentsInChildren<T>() where T : Component
        {
            return gameObject.GetComponentsInChildren<T>();
        }
    }

    /// <summary>
    /// A component that can be switched on and off.
    /// </summary>
    public class Behaviour : Component
    {
        bool isEnabled = true;

        public bool enabled
        {
            get { return isEnabled; }
            // Unity sends OnEnable or OnDisable to a script when this changes. This only stores
            // the flag.
            set { isEnabled = value; }
        }
    }

    /// <summary>
    /// A script: the engine sends it its messages (Awake, Start, Update, OnGUI...) by name.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;

        public Coroutine StartCoroutine( IEnumerator routine )
        {
            var coroutine = new Coroutine( this, routine );
            Engine.Coroutines.Add( coroutine );
            coroutine.Step();
            return coroutine;
        }

        /// <summary>
        /// Starts the iterator method of that name of 'this' script as a coroutine.
        /// </summary>
        public Coroutine StartCoroutine( string methodName )
        {
            var method = GetType().GetMethod( methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic );
            return StartCoroutine( (IEnumerator)method.Invoke( this, null ) );
        }

        /// <summary>
        /// Stops the coroutines of 'this' script made by the iterator method of that name.
        /// </summary>
        public void StopCoroutine( string methodName )
        {
            foreach ( var coroutine in Engine.Coroutines.Where( c => c.owner == this && c.routine.GetType().Name.Contains( "<" + methodName + ">" ) ) )
                coroutine.done = true;
        }

        public void Invoke( string methodName, float time )
        {
            Engine.Invocations.Add( new KeyValuePair<float, System.Action>( Time.time + time, () => Engine.Send( this, methodName ) ) );
        }
    }

    /// <summary>
    /// A routine run one step a frame, waiting as its yields ask.
    /// </summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        internal bool done;
        internal object waiting;

        internal Coroutine( MonoBehaviour owner, IEnumerator routine )
        {
            this.owner = owner;
            this.routine = routine;
        }

        internal bool Ready( bool endOfFrame )
        {
            var seconds = waiting as WaitForSeconds;
            if ( seconds != null )
                return Time.time >= seconds.until;
            var nested = waiting as Coroutine;
            if ( nested != null )
                return nested.done;
            return endOfFrame == waiting is WaitForEndOfFrame;
        }

        internal void Step()
        {
            if ( done || owner.destroyed )
            {
                done = true;
                return;
            }
            if ( !routine.MoveNext() )
            {
                done = true;
                return;
            }
            waiting = routine.Current;
            var seconds = waiting as WaitForSeconds;
            if ( seconds != null )
                seconds.until = Time.time + seconds.seconds;
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        internal float until;

        public WaitForSeconds( float seconds )
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    [AttributeUsage( AttributeTargets.Class, AllowMultiple = true )]
    public sealed class RequireComponent : Attribute
    {
        public readonly Type m_Type0;

        public RequireComponent( Type requiredComponent )
        {
            m_Type0 = requiredComponent;
        }
    }

    [AttributeUsage( AttributeTargets.Field )]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage( AttributeTargets.Method )]
    public sealed class RPC : Attribute
    {
    }
}
