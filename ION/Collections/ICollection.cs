/*
 * Collection contract whose Add and Remove return a Request, with changes announced through Added,
 * Removed and Emptied events.
 */
using System;
using System.Collections.Generic;

using ION.Meta;

namespace ION.Collections
{
	public interface ICollection<TItem> : IEnumerable<TItem>
	{
		Request Add(TItem item);
		Request Remove(TItem item);

		bool Contains(TItem item);
		void CopyTo(TItem[] array, int arrayIndex);

		int Count { get; }        

		event Action<IAddedEvent<TItem>> Added;
		event Action<IRemovedEvent<TItem>> Removed;
		event Action<IEmptiedEvent> Emptied;
	}
}
