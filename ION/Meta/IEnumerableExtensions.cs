using System.Collections.Generic;

namespace ION.Meta
{
    /// <summary>
    /// Extensions for <see cref="System.Collections.Generic.IEnumerable{T}"/>.
    /// </summary>
    internal static class IEnumerableExtensions
    {
        /// <summary>
        /// Returns the enumerable object.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="item"></param>
        /// <returns></returns>
        public static IEnumerable<T> AsEnumerable<T>( this T item )
        {
            // The iterator wraps a single item, which lets one request be passed where a sequence
            // is expected.
            yield return item;
        }
    }
}
