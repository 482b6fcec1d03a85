// Stand-in for the Unity engine's UnityEngine library (see Object.cs): assets, and the rendering,
// animation, audio, particle and physics components, which only hold their state here.
using System;
using System.Linq;

namespace UnityEngine
{
    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public enum TextureFormat { RGB24 = 3 }

    /// <summary>
    /// A blank texture.
    /// </summary>
    public class Texture2D : Texture
    {
        public Texture2D( int width, int height )
        {
            this.width = width;
            this.height = height;
        }

        public Texture2D( int width, int height, TextureFormat format, bool mipmap ) : this( width, height )
        {
        }

        public void ReadPixels( Rect source, int destX, int destY )
        {
        }

        public void Apply()
        {
        }
    }

    public class RenderTexture : Texture
    {
    }

    public class Font : Object
    {
    }

    public class AudioClip : Object
    {
    }

    public class AnimationClip : Object
    {
    }

    public class Material : Object
    {
        readonly System.Collections.Generic.Dictionary<string, Color> colors = new System.Collections.Generic.Dictionary<string, Color>();

        public Color color { get; set; } = Color.white;

        public void SetColor( string propertyName, Color color )
        {
            colors[ propertyName ] = color;
        }

        public Color GetColor( string propertyName )
        {
            Color color;
            return colors.TryGetValue( propertyName, out color ) ? color : Color.white;
        }
    }

    public class Renderer : Component
    {
        Material[] sharedMaterials = { new Material() };

        public bool enabled { get; set; } = true;

        public Material material
        {
            get { return sharedMaterials[ 0 ]; }
            set { sharedMaterials[ 0 ] = value; }
        }

        public Material[] materials
        {
            get { return sharedMaterials; }
            set { sharedMaterials = value; }
        }

        public Bounds bounds { get { return new Bounds(); } }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
    }

    public class ParticleRenderer : Renderer
    {
    }

    public class ParticleEmitter : Component
    {
        public float maxSize { get; set; }
    }

    public class ParticleSystem : Component
    {
        public bool enableEmission { get; set; } = true;

        public void Play()
        {
        }
    }

    public class Animation : Behaviour
    {
        public AnimationClip clip { get; set; }

        public AnimationClip GetClip( string name )
        {
            return new AnimationClip { name = name };
        }

        public void CrossFade( string animation )
        {
            clip = GetClip( animation );
        }

        public void Stop()
        {
        }
    }

    /// <summary>
    /// Plays its clip as a line of the next frame's text.
    /// </summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }

        public void Play()
        {
            if ( clip != null )
                Controls.Sound( clip.name );
        }
    }

    /// <summary>
    /// A box around its object. The engine tells a collider's scripts when a character controller
    /// enters or leaves it (OnTriggerEnter, OnTriggerExit).
    /// </summary>
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;

        /// <summary>
        /// The size of the box, set by the host.
        /// </summary>
        public Vector3 size { get; set; }

        public Bounds bounds { get { return new Bounds( transform.position, size ); } }
    }

    [Flags]
    public enum CollisionFlags { None = 0, CollidedBelow = 4 }

    /// <summary>
    /// Moves its object as asked; it stands on the ground at all times.
    /// </summary>
    public class CharacterController : Collider
    {
        public bool detectCollisions { get; set; } = true;
        public float height { get; set; } = 2;
        public CollisionFlags collisionFlags { get; private set; } = CollisionFlags.CollidedBelow;

        public CollisionFlags Move( Vector3 motion )
        {
            transform.position = transform.position + new Vector3( motion.x, 0, motion.z );
            return collisionFlags;
        }
    }

    public class Terrain : Behaviour
    {
    }

    public class TextMesh : Component
    {
        public string text { get; set; }
    }

    public class GUIText : Behaviour
    {
        public string text { get; set; }
    }

    /// <summary>
    /// A camera; the main camera is the object tagged MainCamera.
    /// </summary>
    public class Camera : Behaviour
    {
        public static Camera main
        {
            get
            {
                var gameObject = GameObject.FindGameObjectWithTag( "MainCamera" );
                return gameObject != null ? gameObject.GetComponent<Camera>() : null;
            }
        }

        public Rect pixelRect { get; set; } = new Rect( 0, 0, Screen.width, Screen.height );

        public Ray ScreenPointToRay( Vector3 position )
        {
            return new Ray( transform.position, Vector3.down );
        }
    }

    /// <summary>
    /// The ground is the plane at height 0: a ray going down from above it hits it. The mouse
    /// points at the collider that the host names, or at nothing.
    /// </summary>
    public static class Physics
    {
        internal static Collider pointed;

        public static bool Raycast( Ray ray, out RaycastHit hitInfo )
        {
            return Raycast( ray.origin, ray.direction, out hitInfo, float.PositiveInfinity, ~0 );
        }

        public static bool Raycast( Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask )
        {
            hitInfo = new RaycastHit();
            if ( direction.y >= 0 || origin.y < 0 || origin.y > distance )
                return false;
            hitInfo = new RaycastHit { point = new Vector3( origin.x, 0, origin.z ), normal = Vector3.up, distance = origin.y };
            return true;
        }

        public static RaycastHit[] RaycastAll( Ray ray, float distance, int layerMask )
        {
            if ( pointed == null || !pointed.enabled || !pointed.gameObject.activeInHierarchy )
                return new RaycastHit[ 0 ];
            return new[] { new RaycastHit { point = pointed.transform.position, normal = Vector3.up, distance = 1, collider = pointed } };
        }
    }
}
