/*
 * Item-removed notifications, in an untyped form and a typed one.
 */
using ION.Meta;

namespace ION.Collections
{
	public interface IRemovedEvent : IEvent
	{
		object Item { get; }
	}

	public interface IRemovedEvent<TItem> : IRemovedEvent, IEvent
	{
		new TItem Item { get; }
	}
}
