// Stand-in for the Unity engine's UnityEngine library (see Object.cs): transforms and math types.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// The place of a game object and its tree of children. Positions are kept in world space;
    /// a child moves with its parent.
    /// </summary>
    public sealed class Transform : Component, IEnumerable<Transform>
    {
        readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;
        Vector3 worldPosition;

        public Quaternion rotation { get; set; } = Quaternion.identity;

        public Vector3 localScale { get; set; } = Vector3.one;

        public Vector3 position
        {
            get { return worldPosition; }
            set
            {
                var delta = value - worldPosition;
                foreach ( var transform in SelfAndDescendants() )
                    transform.worldPosition = transform.worldPosition + delta;
            }
        }

        public Vector3 localPosition
        {
            get { return parentTransform == null ? worldPosition : worldPosition - parentTransform.worldPosition; }
            set { position = parentTransform == null ? value : parentTransform.worldPosition + value; }
        }

        public Quaternion localRotation
        {
            // This is the world rotation, not one relative to the parent as in Unity. Turning a
            // parent leaves its children's rotation and positions unchanged.
            get { return rotation; }
            set { rotation = value; }
        }

        public Vector3 eulerAngles
        {
            // Angles come back as they were stored, even when negative or past 360. Unity's
            // eulerAngles are kept between 0 and 360.
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler( value ); }
        }

        public Vector3 forward
        {
            // Only yaw is applied, so forward always stays level. Unity tilts it with the pitch
            // too.
            get { return rotation * Vector3.forward; }
        }

        public Matrix4x4 localToWorldMatrix
        {
            // Only the world position goes into this matrix. Rotation and scale are left out,
            // unlike Unity's full transform matrix. So a point (1, 0, 0) of an object at (5, 0, 0)
            // always maps to (6, 0, 0).
            get { return Matrix4x4.Translate( worldPosition ); }
        }

        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                if ( parentTransform != null )
                    parentTransform.children.Remove( this );
                parentTransform = value;
                if ( value != null )
                    value.children.Add( this );
            }
        }

        public int childCount
        {
            get { return children.Count; }
        }

        public Transform GetChild( int index )
        {
            return children[ index ];
        }

        public Transform FindChild( string name )
        {
            return children.FirstOrDefault( child => child.gameObject.name == name );
        }

        public void LookAt( Vector3 worldPosition )
        {
            rotation = Quaternion.LookRotation( worldPosition - position );
        }

        public void LookAt( Transform target, Vector3 worldUp )
        {
            rotation = Quaternion.LookRotation( target.position - position, worldUp );
        }

        public void Rotate( float xAngle, float yAngle, float zAngle )
        {
            eulerAngles = eulerAngles + new Vector3( xAngle, yAngle, zAngle );
        }

        public Vector3 TransformDirection( Vector3 direction )
        {
            return rotation * direction;
        }

        internal IEnumerable<Transform> SelfAndDescendants()
        {
            yield return this;
            foreach ( var child in children.ToList() )
                foreach ( var transform in child.SelfAndDescendants() )
                    yield return transform;
        }

        public IEnumerator<Transform> GetEnumerator()
        {
            return children.ToList().GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2( float x, float y )
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 zero { get { return new Vector2( 0, 0 ); } }

        public static float Distance( Vector2 a, Vector2 b )
        {
            return ( a - b ).magnitude;
        }

        public float magnitude { get { return Mathf.Sqrt( x * x + y * y ); } }

        public static float Angle( Vector2 from, Vector2 to )
        {
            var cos = ( from.x * to.x + from.y * to.y ) / ( from.magnitude * to.magnitude );
            return float.IsNaN( cos ) ? 0 : (float)( Math.Acos( Mathf.Clamp( cos, -1, 1 ) ) * 180 / Math.PI );
        }

        public static Vector2 operator -( Vector2 a, Vector2 b ) { return new Vector2( a.x - b.x, a.y - b.y ); }

        public static Vector2 operator +( Vector2 a, Vector2 b ) { return new Vector2( a.x + b.x, a.y + b.y ); }

        public static implicit operator Vector2( Vector3 v ) { return new Vector2( v.x, v.y ); }

        public static implicit operator Vector3( Vector2 v ) { return new Vector3( v.x, v.y, 0 ); }

        public override string ToString() { return "(" + x + ", " + y + ")"; }
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3( float x, float y, float z )
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public Vector3( float x, float y ) : this( x, y, 0 )
        {
        }

        public static Vector3 zero { get { return new Vector3( 0, 0, 0 ); } }
        public static Vector3 one { get { return new Vector3( 1, 1, 1 ); } }
        public static Vector3 up { get { return new Vector3( 0, 1, 0 ); } }
        public static Vector3 down { get { return new Vector3( 0, -1, 0 ); } }
        public static Vector3 forward { get { return new Vector3( 0, 0, 1 ); } }

        public float magnitude { get { return Mathf.Sqrt( x * x + y * y + z * z ); } }

        public Vector3 normalized
        {
            get
            {
                var length = magnitude;
                return length > 1e-5f ? this * ( 1 / length ) : zero;
            }
        }

        public void Normalize()
        {
            this = normalized;
        }

        public static float Distance( Vector3 a, Vector3 b )
        {
            return ( a - b ).magnitude;
        }

        public static Vector3 RotateTowards( Vector3 current, Vector3 target, float maxRadiansDelta, float maxMagnitudeDelta )
        {
            // Unity turns current toward target by at most maxRadiansDelta and changes its length
            // by at most maxMagnitudeDelta. Here the result is always target at once.
            return target;
        }

        public static Vector3 operator +( Vector3 a, Vector3 b ) { return new Vector3( a.x + b.x, a.y + b.y, a.z + b.z ); }
        public static Vector3 operator -( Vector3 a, Vector3 b ) { return new Vector3( a.x - b.x, a.y - b.y, a.z - b.z ); }
        public static Vector3 operator -( Vector3 a ) { return new Vector3( -a.x, -a.y, -a.z ); }
        public static Vector3 operator *( Vector3 a, float d ) { return new Vector3( a.x * d, a.y * d, a.z * d ); }
        public static Vector3 operator *( float d, Vector3 a ) { return a * d; }
        public static Vector3 operator /( Vector3 a, float d ) { return new Vector3( a.x / d, a.y / d, a.z / d ); }
        public static bool operator ==( Vector3 a, Vector3 b ) { return ( a - b ).magnitude < 1e-5f; }
        public static bool operator !=( Vector3 a, Vector3 b ) { return !( a == b ); }

        public override bool Equals( object other ) { return other is Vector3 && this == (Vector3)other; }
        public override int GetHashCode() { return x.GetHashCode() ^ y.GetHashCode() ^ z.GetHashCode(); }
        public override string ToString() { return "(" + x + ", " + y + ", " + z + ")"; }
    }

    public struct Vector4
    {
        public float x;
        public float y;
        public float z;
        public float w;

        public Vector4( float x, float y, float z, float w )
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        public static implicit operator Vector4( Vector3 v ) { return new Vector4( v.x, v.y, v.z, 0 ); }

        public static implicit operator Vector3( Vector4 v ) { return new Vector3( v.x, v.y, v.z ); }
    }

    public struct Matrix4x4
    {
        Vector3 translation;

        internal static Matrix4x4 Translate( Vector3 translation )
        {
            return new Matrix4x4 { translation = translation };
        }

        public static Vector4 operator *( Matrix4x4 m, Vector4 v )
        {
            return new Vector4( v.x + m.translation.x * v.w, v.y + m.translation.y * v.w, v.z + m.translation.z * v.w, v.w );
        }
    }

    /// <summary>
    /// A rotation, kept as Euler angles in degrees.
    /// </summary>
    public struct Quaternion
    {
        public float x;
        public float y;
        public float z;
        public float w;

        public Quaternion( float x, float y, float z, float w )
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        public static Quaternion identity { get { return new Quaternion( 0, 0, 0, 1 ); } }

        public Vector3 eulerAngles
        {
            get { return new Vector3( x, y, z ); }
            set { this = Euler( value ); }
        }

        public static Quaternion Euler( float x, float y, float z )
        {
            // The three angles are stored as they are, with w set to 1. Unity's x, y, z and w are
            // the parts of a unit quaternion instead, so code that reads these fields sees
            // different numbers.
            return new Quaternion( x, y, z, 1 );
        }

        public static Quaternion Euler( Vector3 euler )
        {
            return Euler( euler.x, euler.y, euler.z );
        }

        public static Quaternion LookRotation( Vector3 forward )
        {
            return LookRotation( forward, Vector3.up );
        }

        public static Quaternion LookRotation( Vector3 forward, Vector3 upwards )
        {
            var yaw = (float)( Math.Atan2( forward.x, forward.z ) * 180 / Math.PI );
            var pitch = (float)( -Math.Atan2( forward.y, Math.Sqrt( forward.x * forward.x + forward.z * forward.z ) ) * 180 / Math.PI );
            // Here upwards is ignored and roll is always 0, whereas Unity uses upwards to set the
            // roll. For example, forward (1, 0, 1) gives a yaw of 45 and a pitch of 0.
            return Euler( pitch, yaw, 0 );
        }

        /// <summary>
        /// Turns a vector by the yaw of the rotation.
        /// </summary>
        public static Vector3 operator *( Quaternion rotation, Vector3 point )
        {
            var yaw = rotation.y * Math.PI / 180;
            return new Vector3( (float)( point.x * Math.Cos( yaw ) + point.z * Math.Sin( yaw ) ), point.y,
                (float)( -point.x * Math.Sin( yaw ) + point.z * Math.Cos( yaw ) ) );
        }
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color( float r, float g, float b, float a )
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public Color( float r, float g, float b ) : this( r, g, b, 1 )
        {
        }

        public static Color white { get { return new Color( 1, 1, 1 ); } }
        public static Color black { get { return new Color( 0, 0, 0 ); } }
        public static Color yellow { get { return new Color( 1, 0.92f, 0.016f ); } }
    }

    public struct Rect
    {
        public float x;
        public float y;
        public float width;
        public float height;

        public Rect( float x, float y, float width, float height )
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }

        public Rect( Rect source ) : this( source.x, source.y, source.width, source.height )
        {
        }

        public bool Contains( Vector2 point )
        {
            return point.x >= x && point.x < x + width && point.y >= y && point.y < y + height;
        }

        public static bool operator ==( Rect a, Rect b ) { return a.x == b.x && a.y == b.y && a.width == b.width && a.height == b.height; }
        public static bool operator !=( Rect a, Rect b ) { return !( a == b ); }
        public override bool Equals( object other ) { return other is Rect && this == (Rect)other; }
        public override int GetHashCode() { return x.GetHashCode() ^ y.GetHashCode() ^ width.GetHashCode() ^ height.GetHashCode(); }
    }

    public struct Bounds
    {
        Vector3 minimum;
        Vector3 maximum;

        public Bounds( Vector3 center, Vector3 size )
        {
            minimum = center - size / 2;
            maximum = center + size / 2;
        }

        /// <summary>
        /// Whether the point lies within the bounds, seen from above.
        /// </summary>
        internal bool ContainsFlat( Vector3 point )
        {
            return point.x >= minimum.x && point.x <= maximum.x && point.z >= minimum.z && point.z <= maximum.z;
        }

        public Vector3 min { get { return minimum; } }
        public Vector3 max { get { return maximum; } }
        public Vector3 size { get { return maximum - minimum; } }

        public void Encapsulate( Bounds bounds )
        {
            minimum = new Vector3( Math.Min( minimum.x, bounds.minimum.x ), Math.Min( minimum.y, bounds.minimum.y ), Math.Min( minimum.z, bounds.minimum.z ) );
            maximum = new Vector3( Math.Max( maximum.x, bounds.maximum.x ), Math.Max( maximum.y, bounds.maximum.y ), Math.Max( maximum.z, bounds.maximum.z ) );
        }
    }

    public struct Ray
    {
        public Vector3 origin;
        public Vector3 direction;

        public Ray( Vector3 origin, Vector3 direction )
        {
            this.origin = origin;
            this.direction = direction;
        }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
        public float distance { get; internal set; }
        public Collider collider { get; internal set; }
    }

    public struct LayerMask
    {
        int mask;

        public static implicit operator int( LayerMask mask ) { return mask.mask; }

        public static implicit operator LayerMask( int value ) { return new LayerMask { mask = value }; }

        /// <summary>
        /// The scenes name no layers, so there is none of that name.
        /// </summary>
        public static int NameToLayer( string layerName )
        {
            // This is a fixed -1 for every name. Unity gives the index of any layer defined under
            // that name.
            return -1;
        }
    }

    public static class Mathf
    {
        public const float Deg2Rad = (float)( Math.PI / 180 );

        public static float Abs( float f ) { return Math.Abs( f ); }
        public static int Abs( int value ) { return Math.Abs( value ); }
        public static float Min( float a, float b ) { return Math.Min( a, b ); }
        public static int Min( int a, int b ) { return Math.Min( a, b ); }
        public static float Max( float a, float b ) { return Math.Max( a, b ); }
        public static int Max( int a, int b ) { return Math.Max( a, b ); }
        public static float Sqrt( float f ) { return (float)Math.Sqrt( f ); }
        public static float Clamp( float value, float min, float max ) { return value < min ? min : value > max ? max : value; }
        public static int Clamp( int value, int min, int max ) { return value < min ? min : value > max ? max : value; }
        public static float Clamp01( float value ) { return Clamp( value, 0, 1 ); }
        public static float Lerp( float a, float b, float t ) { return a + ( b - a ) * Clamp01( t ); }
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();

        public static int Range( int min, int max )
        {
            return max <= min ? min : random.Next( min, max );
        }
    }
}
