/*
 * A set whose adds and removes go through the Element request pipeline instead of changing the
 * inner set directly. Add and Remove check membership, wrap the item in a request and submit it;
 * the mediator accepts the requests, and the executors change the inner set and then raise AddedTo
 * or RemovedFrom events. Each collection-changed event for this instance updates previousItemCount
 * and raises Emptied when the count drops from positive to zero. When TItem derives from Element,
 * add and remove events are also re-raised on the item itself.
 */
namespace ION.Collections
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Linq;
	using ION.Meta;

	public class HashSet<TItem> : Element, ICollection<TItem>
	{
		private readonly System.Collections.Generic.HashSet<TItem> items;

		/// <summary>
		/// Count seen at the last collection-changed event for this set; comparing it with the
		/// current count detects the step to empty.
		/// </summary>
		private int previousItemCount;

		public HashSet()
		{
			this.items = new System.Collections.Generic.HashSet<TItem>();

			// declare the responsibility for mediating change requests.
			this.RequestMediators.Set(
				new[] { typeof(AddRequest<TItem>), typeof(RemoveRequest<TItem>) }, 
				this.MediateChangeCollectionRequests);

			// declare the responsibility for executing change collection requests.
			this.RequestExecutors.SetOnAccept<AddRequest<TItem>>(this.ExecuteAdd);
			this.RequestExecutors.SetOnAccept<RemoveRequest<TItem>>(this.ExecuteRemove);

			// declare the responsibility for raising an emptied event when one occurs.
			this.EventHandlers.AddConditionalHandler<ICollectionChangedEvent>(
				this.OnCollectionChangedCheckEmptied,
				evt => evt.Collection == this);

			// declare the responsibility for forwarding element events
			// when items are added or removed, if the item is also an element.
			if (typeof(Element).IsAssignableFrom(typeof(TItem)))
			{
				// Registered only when TItem derives from Element, so the Element casts in
				// OnElementAdded and OnElementRemoved succeed.
				this.EventHandlers.AddConditionalHandler<IAddedToEvent<TItem, HashSet<TItem>>>(
					this.OnElementAdded,
					evt => ((ICollectionChangedEvent<HashSet<TItem>>)evt).Collection == this);

				this.EventHandlers.AddConditionalHandler<IRemovedFromEvent<TItem, HashSet<TItem>>>(
					this.OnElementRemoved,
					evt => ((ICollectionChangedEvent<HashSet<TItem>>)evt).Collection == this);
			}
		}

		/// <summary>
		/// An item already present gives InvalidRequest and nothing is submitted. Add(null) passes
		/// the Contains check and then throws ArgumentNullException from the AddRequest
		/// constructor.
		/// </summary>
		public Request Add(TItem item)
		{
			if (!this.items.Contains(item))
			{
				var request = new AddRequest<TItem>(item);

				// submit the request.
				this.Submit(request);

				return request;
			}

			return Request.InvalidRequest;
		}

		/// <summary>
		/// A null or absent item gives InvalidRequest without submitting anything.
		/// </summary>
		public Request Remove(TItem item)
		{
			if (this.items.Contains(item))
			{
				var request = new RemoveRequest<TItem>(item);

				// submit the request.
				this.Submit(request);

				return request;
			}

			return Request.InvalidRequest;
		}

		public bool Contains(TItem item)
		{
			return this.items.Contains(item);
		}

		public void CopyTo(TItem[] array, int arrayIndex)
		{
			this.items.CopyTo(array, arrayIndex);
		}

		public int Count
		{
			get 
			{ 
				return this.items.Count; 
			}
		}

		IEnumerator<TItem> IEnumerable<TItem>.GetEnumerator()
		{
			return this.items.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return this.items.GetEnumerator();
		}

		public event Action<IAddedEvent<TItem>> Added
		{
			add
			{
				// The filter requires the event to be typed for HashSet<TItem> and to carry this
				// instance, so events from other collections are ignored.
				this.EventHandlers.AddConditionalHandler<IAddedEvent<TItem>>(
					value,
					evt => evt is ICollectionChangedEvent<HashSet<TItem>> && ((ICollectionChangedEvent<HashSet<TItem>>)evt).Collection == this);
			}

			remove
			{
				this.EventHandlers.Remove(value);
			}
		}

		public event Action<IRemovedEvent<TItem>> Removed
		{
			add
			{
				this.EventHandlers.AddConditionalHandler<IRemovedEvent<TItem>>(
					value,
					evt => evt is ICollectionChangedEvent<HashSet<TItem>> && ((ICollectionChangedEvent<HashSet<TItem>>)evt).Collection == this);
			}

			remove
			{
				this.EventHandlers.Remove(value);
			}
		}

		public event Action<IEmptiedEvent> Emptied
		{
			add
			{
				// Matches only emptied events typed for HashSet<TItem>, such as those raised by
				// OnCollectionChangedCheckEmptied.
				this.EventHandlers.AddConditionalHandler<IEmptiedEvent>(
					value,
					evt => evt is IEmptiedEvent<HashSet<TItem>> && ((ICollectionChangedEvent<HashSet<TItem>>)evt).Collection == this);
			}

			remove
			{
				this.EventHandlers.Remove(value);
			}
		}

		/// <summary>
		/// Example: with one item, a removal raises RemovedFrom; this handler then sees
		/// previousItemCount 1 and Count 0, and raises Emptied.
		/// </summary>
		private void OnCollectionChangedCheckEmptied(ICollectionChangedEvent evt)
		{
			if (this.previousItemCount > 0 && this.items.Count == 0)
			{
				// Reset before raising because EmptiedEvent is itself a changed event for this set
				// and re-enters this handler; seeing 0 there, it does not raise Emptied again.
				this.previousItemCount = this.items.Count;

				// declare the emptied event.
				this.Raise(new EmptiedEvent<HashSet<TItem>>(this));
			}
			else
			{
				this.previousItemCount = this.items.Count;
			}
		}

		/// <summary>
		/// Re-raises the same event on the item so the item's own handlers learn it joined this
		/// set.
		/// </summary>
		private void OnElementAdded(IAddedToEvent<TItem, HashSet<TItem>> evt)
		{
			(((IAddedEvent<TItem>)evt).Item as Element).Raise((Event)evt);
		}

		private void OnElementRemoved(IRemovedFromEvent<TItem, HashSet<TItem>> evt)
		{
			(((IRemovedEvent<TItem>)evt).Item as Element).Raise((Event)evt);
		}

		/// <summary>
		/// Distinct relies on the request Equals overrides, so requests for the same item in one
		/// batch are accepted only once and the rest are left unaccepted.
		/// </summary>
		private void MediateChangeCollectionRequests(IEnumerable<Request> requests)
		{
			foreach (var request in requests.Distinct())
			{
				request.Accept();
			}
		}

		private void ExecuteAdd(AddRequest<TItem> request)
		{
			// The set is changed before the event is raised, so handlers, including the emptied
			// check, see the new Count.
			this.items.Add(request.Item);

			// emit an event that the item was added to this collection.
			var evt = new AddedToEvent<TItem, HashSet<TItem>>(request.Item, this);

			// declare the event.
			this.Raise(evt);
		}

		private void ExecuteRemove(RemoveRequest<TItem> request)
		{
			// The item is removed before the event is raised, so Count is already lower when the
			// emptied check runs.
			this.items.Remove(request.Item);

			// emit an event that the item was removed from this collection.
			var evt = new RemovedFromEvent<TItem, HashSet<TItem>>(request.Item, this);

			// declare the event.
			this.Raise(evt);
		}
	}

	/// <summary>
	/// Both Collection views return the same reference, which lets the untyped check evt.Collection
	/// == this in the constructor match.
	/// </summary>
	internal abstract class ChangedEvent<TCollection> : Event, ICollectionChangedEvent<TCollection>
	{
		protected readonly TCollection collection;

		public ChangedEvent(TCollection collection)
		{
			this.collection = collection;
		}

		object ICollectionChangedEvent.Collection
		{
			get { return this.collection; }
		}

		public TCollection Collection
		{
			get { return this.collection; }
		}
	}

	internal sealed class AddedToEvent<TItem, TCollection> : ChangedEvent<TCollection>, IAddedToEvent<TItem, TCollection>
	{
		private readonly TItem item;

		public AddedToEvent(TItem item, TCollection collection)
			: base(collection)
		{
			this.item = item;
		}

		public TItem Item
		{
			get { return this.item; }
		}

		object IAddedEvent.Item
		{
			get { return this.Item; }
		}
	}

	/// <summary>
	/// Carries no data; its type alone marks the step from non-empty to empty.
	/// </summary>
	internal sealed class EmptiedEvent<TCollection> : ChangedEvent<TCollection>, IEmptiedEvent<TCollection>
	{
		public EmptiedEvent(TCollection collection)
			: base(collection)
		{ }
	}

	internal sealed class RemovedFromEvent<TItem, TCollection> : ChangedEvent<TCollection>, IRemovedFromEvent<TItem, TCollection>
	{
		private readonly TItem item;

		public RemovedFromEvent(TItem item, TCollection collection)
			: base(collection)
		{
			this.item = item;
		}

		public TItem Item
		{
			get { return this.item; }
		}

		object IRemovedEvent.Item
		{
			get { return this.item; }
		}
	}

	/// <summary>
	/// Null is rejected so Equals and GetHashCode can call methods on Item; equality by item is
	/// what lets the mediator's Distinct merge duplicates.
	/// </summary>
	internal sealed class AddRequest<TItem> : Request
	{
		private readonly TItem item;

		public AddRequest(TItem item)
		{
			if (item == null)
			{
				throw new ArgumentNullException("item");
			}

			this.item = item;
		}

		public TItem Item
		{
			get { return this.item; }
		}

		public override bool Equals(object obj)
		{
			var request = obj as AddRequest<TItem>;
			if (request != null)
			{
				return request.Item.Equals(this.Item);
			}

			return false;
		}

		public override int GetHashCode()
		{
			return this.Item.GetHashCode();
		}
	}

	/// <summary>
	/// Because of the as cast in Equals, a RemoveRequest never equals an AddRequest for the same
	/// item, so both survive Distinct.
	/// </summary>
	internal sealed class RemoveRequest<TItem> : Request
	{
		private readonly TItem item;

		public RemoveRequest(TItem item)
		{
			if (item == null)
			{
				throw new ArgumentNullException("item");
			}

			this.item = item;
		}

		public TItem Item
		{
			get { return this.item; }
		}

		public override bool Equals(object obj)
		{
			var request = obj as RemoveRequest<TItem>;
			if (request != null)
			{
				return request.Item.Equals(this.Item);
			}

			return false;
		}

		public override int GetHashCode()
		{
			return this.Item.GetHashCode();
		}
	}
}
