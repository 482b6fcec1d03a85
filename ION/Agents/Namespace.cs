using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace ION.Agents
{
    /// <summary>
    /// A set of items named uniquely within it.
    /// </summary>
    /// <typeparam name="T">The type of the items.</typeparam>
    public class Namespace<T> : MarshalByRefObject, IEnumerable<T> where T : class
    {
        /// <summary>
        /// The items by their names.
        /// </summary>
        private readonly System.Collections.Generic.Dictionary<string, T> items = new System.Collections.Generic.Dictionary<string, T>();

        /// <summary>
        /// Retrieves 'null' as the lifetime service object.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }

        /// <summary>
        /// Gets the item with the specified name.
        /// </summary>
        /// <exception cref="KeyNotFoundException">No item has that name.</exception>
        public T this[ string name ]
        {
            get
            {
                lock ( items )
                    return items[ name ];
            }
        }

        /// <summary>
        /// Gets the number of items.
        /// </summary>
        public int Count
        {
            get
            {
                lock ( items )
                    return items.Count;
            }
        }

        /// <summary>
        /// Determines whether an item has the specified name.
        /// </summary>
        public bool Contains( string name )
        {
            lock ( items )
                return items.ContainsKey( name );
        }

        /// <summary>
        /// Determines whether the specified item is in 'this' namespace.
        /// </summary>
        public bool Contains( T item )
        {
            lock ( items )
                return items.ContainsValue( item );
        }

        /// <summary>
        /// Names the specified item in 'this' namespace, unless the name is taken.
        /// </summary>
        internal void Add( string name, T item )
        {
            lock ( items )
                if ( !items.ContainsKey( name ) )
                    items.Add( name, item );
        }

        /// <summary>
        /// Returns an enumerator over a snapshot of the items.
        /// </summary>
        public IEnumerator<T> GetEnumerator()
        {
            lock ( items )
                return items.Values.ToList().GetEnumerator();
        }

        /// <summary>
        /// Returns an enumerator over a snapshot of the items.
        /// </summary>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
