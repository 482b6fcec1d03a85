using System.Linq;

namespace ION.Meta
{
    /// <summary>
    /// Extensions for types.
    /// </summary>
    internal static class TypeKeyExtensions
    {
        /// <summary>
        /// Determines whether this set of types forms a key for given type <typeparamref name="T"/>.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="source"></param>
        /// <returns></returns>
        public static bool IsKey<T>( this System.Type[] source )
        {
            // An empty array is never a key.
            if ( source.Length == 0 )
                return false;

            // Any duplicate type rules the array out.
            if ( source.Distinct().Count() != source.Length )
                return false;

            for ( var i = 0; i < source.Length; i++ )
                if ( !source[ i ].IsSubclassOf( typeof( T ) ) )
                    return false;

            return true;
        }
    }
}
