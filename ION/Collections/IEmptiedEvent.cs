using ION.Meta;

namespace ION.Collections
{
	/// <summary>
	/// An event which states that a collection has become empty.
	/// </summary>
	public interface IEmptiedEvent : ICollectionChangedEvent, IEvent
	{
	}

	/// <summary>
	/// An event which states that a collection of type <typeparamref name="TCollection"/> has become empty.
	/// </summary>
	public interface IEmptiedEvent<TCollection> : IEmptiedEvent, ICollectionChangedEvent<TCollection>
	{
	}

	/// <summary>
	/// An event which states that an item has been added to a collection of type <typeparamref name="TCollection"/>.
	/// </summary>
	public interface IAddedToEvent<TItem, TCollection> : IAddedEvent<TItem>, ICollectionChangedEvent<TCollection>
	{
	}

	/// <summary>
	/// An event which states that an item has been removed from a collection of type <typeparamref name="TCollection"/>.
	/// </summary>
	public interface IRemovedFromEvent<TItem, TCollection> : IRemovedEvent<TItem>, ICollectionChangedEvent<TCollection>
	{
	}
}
