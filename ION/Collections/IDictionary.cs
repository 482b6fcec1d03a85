/*
 * Dictionary contract built on the event-raising collection of key/value pairs. It adds keyed
 * lookup, keyed Add and Remove that return a Request, and separate added and removed events for
 * keys and for values.
 */
using System;
using System.Collections.Generic;

using ION.Meta;

namespace ION.Collections
{
	public interface IDictionary<TKey, TValue> : ICollection<KeyValuePair<TKey, TValue>>
	{
		TValue this[TKey key] { get; set; }

		IEnumerable<TKey> Keys { get; }
		IEnumerable<TValue> Values { get; }

		Request Add(TKey key, TValue value);
		Request Remove(TKey key);

		bool ContainsKey(TKey key);
		bool ContainsValue(TValue value);
        
		event Action<IAddedEvent<TKey>> KeyAdded;
        event Action<IRemovedEvent<TKey>> KeyRemoved;

        event Action<IAddedEvent<TValue>> ValueAdded;
        event Action<IRemovedEvent<TValue>> ValueRemoved;
    }	
}
