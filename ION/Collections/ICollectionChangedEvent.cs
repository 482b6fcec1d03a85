/*
 * Events that carry the changed collection, both as object and typed.
 */
using ION.Meta;

namespace ION.Collections
{
	public interface ICollectionChangedEvent : IEvent
	{
		object Collection { get; }
	}

	public interface ICollectionChangedEvent<TCollection> : ICollectionChangedEvent, IEvent
	{
		new TCollection Collection { get; }
	}
}
