/*
 * Item-added notifications, in an untyped form and a typed one.
 */
using ION.Meta;

namespace ION.Collections
{
	public interface IAddedEvent : IEvent
	{
		object Item { get; }
	}

	public interface IAddedEvent<TItem> : IAddedEvent, IEvent
	{
		new TItem Item { get; }
	}
}
