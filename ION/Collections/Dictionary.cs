/*
 * Wraps a standard dictionary so that every change goes through submitted requests rather than
 * direct mutation. Add, Remove, Set and the indexer setter build an AddRequest, RemoveRequest or
 * SetRequest and Submit it. MediateChangeDictionaryRequests then accepts at most one request per
 * key, and the executor registered for that request type changes the inner dictionary and raises
 * added and removed events for the pair, key and value. Reads go straight to the inner dictionary.
 * A handler on change events tracks the item count to raise an emptied event, and when values are
 * elements, item events are re-raised on the item itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ION.Meta;

namespace ION.Collections
{
  /* how does this class work?
   * 
   * Every augmentation method must ultimately result in some modification of the items collection.
   * Each of these methods will instead prepare Request objects.
   * When submitted, these requests will be mediated, accepted, dispatched, and executed.
   */
  public class Dictionary<TKey,TValue> : Element, IDictionary<TKey,TValue>
  {
    /// <summary>
    /// Inner storage, written only by the three Execute methods, so reads see a change only after
    /// its request is accepted and executed.
    /// </summary>
    System.Collections.Generic.Dictionary<TKey,TValue> items = new System.Collections.Generic.Dictionary<TKey, TValue>();
    /// <summary>
    /// Item count seen at the previous change event, used to spot the step from non-empty to empty.
    /// </summary>
    private int previousItemCount;

    public Dictionary()
    {
      // One mediator handles all three change request types together, so requests for the same key
      // can be weighed against one another in a single batch.
      RequestMediators.Set(
        new Type[] { typeof(AddRequest), typeof(RemoveRequest), typeof(SetRequest) },
        MediateChangeDictionaryRequests );

      // Each executor runs once its request is accepted, which for these types happens in the
      // mediator below.
      RequestExecutors.SetOnAccept<AddRequest>(ExecuteAdd);
      RequestExecutors.SetOnAccept<RemoveRequest>(ExecuteRemove);
      RequestExecutors.SetOnAccept<SetRequest>(ExecuteSet);

      // Only change events whose collection is this dictionary reach the emptiness check.
      EventHandlers.AddConditionalHandler<ICollectionChangedEvent>(
        OnCollectionChangedCheckEmptied,
        evt => evt.Collection == this );
      
      // Forwarding is set up only when TValue is an element type, since the forwarding handlers
      // cast each item to IElement.
      var itemIsElement = typeof(IElement).IsAssignableFrom(typeof(TValue));
      /** FORWARD EVENTS **/
      
      // forward collection events to element items
      if (itemIsElement)
      {
        EventHandlers.AddConditionalHandler<IAddedToEvent<TValue,Dictionary<TKey,TValue>>>(
          OnElementItemAdded,
          evt => evt.Collection == this );
        EventHandlers.AddConditionalHandler<IRemovedFromEvent<TValue,Dictionary<TKey,TValue>>>(
          OnElementItemRemoved,
          evt => evt.Collection == this );
      }
    }

    /// <summary>
    /// Key presence is checked at submit time, so an existing key gives Request.InvalidRequest
    /// without submitting; a key whose add request has not yet executed is not in items and so
    /// passes this check.
    /// </summary>
    public Request Add(TKey key, TValue item)
    {
      if (!items.ContainsKey(key))
      {
        var request = new AddRequest(key, item);
        Submit(request);
        return request;
      }
      return Request.InvalidRequest;
    }

    /// <summary>
    /// An absent key gives Request.InvalidRequest without submitting; the value to remove is looked
    /// up only when the request executes.
    /// </summary>
    public Request Remove(TKey key)
    {
      if (items.ContainsKey(key))
      {
        var request = new RemoveRequest(key);
        Submit(request);
        return request;
      }
      return Request.InvalidRequest;
    }

    /// <summary>
    /// Submits without any key check, since SetRequest covers both inserting a new key and
    /// replacing an existing value.
    /// </summary>
    public Request Set(TKey key, TValue item)
    {
      var request = new SetRequest(key, item);
      Submit(request);
      return request;
    }

    public bool ContainsKey(TKey key)
    {
      return items.ContainsKey(key);
    }

    public bool ContainsValue(TValue value)
    {
      return items.ContainsValue(value);
    }

    public IEnumerable<TKey> Keys
    {
      get { return items.Keys; }
    }

    public IEnumerable<TValue> Values
    {
      get { return items.Values; }
    }

    public int Count
    {
      get { return items.Count; }
    }

    /// <summary>
    /// Reading a missing key throws as the inner dictionary does; writing goes through Set, so the
    /// new value is visible only after its request executes.
    /// </summary>
    public TValue this[TKey key]
    {
      get { return items[key]; }
      set { Set( key, value ); }
    }

    public event Action<IEmptiedEvent> Emptied
    {
      // The filter passes only emptied events whose collection is this dictionary.
      add { EventHandlers.AddConditionalHandler(value, evt => evt is IEmptiedEvent<Dictionary<TKey,TValue>> && ((IEmptiedEvent<Dictionary<TKey,TValue>>)evt).Collection == this ); }
      remove { EventHandlers.Remove(value); }
    }

    public event Action<IAddedEvent<TKey>> KeyAdded
    {
      // Subscribers are filtered to change events whose collection is this dictionary; KeyRemoved,
      // ValueAdded, ValueRemoved and the explicit Added and Removed events use the same filter.
      add { EventHandlers.AddConditionalHandler(value, evt => evt is ICollectionChangedEvent<Dictionary<TKey,TValue>> && ((ICollectionChangedEvent<Dictionary<TKey,TValue>>)evt).Collection == this ); }
      remove { EventHandlers.Remove(value); }
    }

    public event Action<IRemovedEvent<TKey>> KeyRemoved
    {
      add { EventHandlers.AddConditionalHandler(value, evt => evt is ICollectionChangedEvent<Dictionary<TKey,TValue>> && ((ICollectionChangedEvent<Dictionary<TKey,TValue>>)evt).Collection == this ); }
      remove { EventHandlers.Remove(value); }
    }

    public event Action<IAddedEvent<TValue>> ValueAdded
    {
      add { EventHandlers.AddConditionalHandler(value, evt => evt is ICollectionChangedEvent<Dictionary<TKey,TValue>> && ((ICollectionChangedEvent<Dictionary<TKey,TValue>>)evt).Collection == this ); }
      remove { EventHandlers.Remove(value); }
    }

    public event Action<IRemovedEvent<TValue>> ValueRemoved
    {
      add { EventHandlers.AddConditionalHandler(value, evt => evt is ICollectionChangedEvent<Dictionary<TKey,TValue>> && ((ICollectionChangedEvent<Dictionary<TKey,TValue>>)evt).Collection == this ); }
      remove { EventHandlers.Remove(value); }
    }

    /// <summary>
    /// Raises an emptied event only on the step from a positive count to zero: with one item left
    /// and removed, previous is 1 and current is 0, so it raises; a further change event at zero
    /// does not raise again because the stored count was already set to 0.
    /// </summary>
    private void OnCollectionChangedCheckEmptied(ICollectionChangedEvent evt)
    {
      if (previousItemCount > 0 && items.Count == 0)
      {
        previousItemCount = items.Count;
        Raise(new EmptiedEvent<Dictionary<TKey,TValue>>(this));
      }
      else
      { previousItemCount = items.Count; }
    }

    /// <summary>
    /// Re-raises the dictionary's added event on the item element itself, so handlers on the item
    /// also see it.
    /// </summary>
    private void OnElementItemAdded(IAddedToEvent<TValue,Dictionary<TKey,TValue>> evt)
    {
      (evt.Item as IElement).Raise((Event)evt);
    }

    /// <summary>
    /// Same forwarding for removal events.
    /// </summary>
    private void OnElementItemRemoved(IRemovedFromEvent<TValue,Dictionary<TKey,TValue>> evt)
    {
      (evt.Item as IElement).Raise((Event)evt);
    }

    private void MediateChangeDictionaryRequests( IEnumerable<Request> requests )
    {
      // Grouping uses the key's default equality, and requests that are not dictionary changes are
      // skipped by OfType. For example, an Add and a Set for key "a" in one batch accept only the
      // Set, while requests for key "b" are judged in their own group.
      var changeRequests = from request in requests.OfType<ChangeDictionaryRequest>()
                           group request by request.Key;
      /* Now that we have some groups, we want to select from each group its SetRequest.
       * If there is no SetRequest, then we select its AddRequest;
       * if there is neither a SetRequest or an AddRequest, we select its RemoveRequest.
       * 
       * This assumes that each SetRequest can conceptually do the work of AddRequest or RemoveRequest.
       * Finally, we should Accept the Request we have selected.
       */
      foreach( var grp in changeRequests )
      {
        var setRequest = grp.OfType<SetRequest>().FirstOrDefault();
        if( setRequest != null ) setRequest.Accept();
        else
        {
          var addRequest = grp.OfType<AddRequest>().FirstOrDefault();
          if( addRequest != null ) addRequest.Accept();
          else
          {
            var removeRequest = grp.OfType<RemoveRequest>().FirstOrDefault();
            if( removeRequest != null ) removeRequest.Accept();
          }
        }
      }
    }

    /// <summary>
    /// Events are built before the insert and raised after it, in the order pair, key, value, so
    /// handlers already find the new item stored; items.Add throws if the key is present by the
    /// time this runs.
    /// </summary>
    private void ExecuteAdd(AddRequest request)
    {
      var keyValuePair = new KeyValuePair<TKey,TValue>(request.Key, request.Item);
      var itemAdded = new AddedToEvent<KeyValuePair<TKey,TValue>,Dictionary<TKey,TValue>>(keyValuePair, this);
      var keyAdded = new AddedToEvent<TKey,Dictionary<TKey,TValue>>(request.Key, this);
      var valueAdded = new AddedToEvent<TValue,Dictionary<TKey,TValue>>(request.Item, this);

      items.Add(request.Key, request.Item);

      Raise(itemAdded);
      Raise(keyAdded);
      Raise(valueAdded);
    }

    private void ExecuteRemove(RemoveRequest request)
    {
      var key = request.Key;
      // The old value is read before removal so the value and pair events can carry it; the key is
      // expected to exist, as the indexer throws otherwise.
      var item = items[key];
      var keyValuePair = new KeyValuePair<TKey,TValue>(key, item);
      var itemRemoved = new RemovedFromEvent<KeyValuePair<TKey,TValue>,Dictionary<TKey,TValue>>(keyValuePair, this);
      var keyRemoved = new RemovedFromEvent<TKey,Dictionary<TKey,TValue>>(key, this);
      var valueRemoved = new RemovedFromEvent<TValue,Dictionary<TKey,TValue>>(item, this);

      items.Remove(key);

      Raise(itemRemoved);
      Raise(keyRemoved);
      Raise(valueRemoved);
    }

    /// <summary>
    /// Inserts or replaces the value, then raises pair and value added events, followed by value
    /// and pair removed events for an old value or a key added event for a new key. Setting "a" to
    /// 2 over 1 raises added (a,2), added 2, removed 1, removed (a,1).
    /// </summary>
    private void ExecuteSet(SetRequest request)
    {
      var key = request.Key;
      var item = request.Item;
      var keyValuePair = new KeyValuePair<TKey,TValue>(key, item);

      // Replaced by the old pair when the key already exists, and read only in that case.
      var itemRemoved = new KeyValuePair<TKey,TValue>(key, item);
      var valueRemoved = default(TValue);
      var hasPreviousValue = false;
      // Must run before the write below, or the old value would be lost.
      if( items.TryGetValue(key, out valueRemoved) )
      {
        hasPreviousValue = true;
        itemRemoved = new KeyValuePair<TKey,TValue>(key, valueRemoved);
      }

      items[key] = item;

      var itemAdded = new AddedToEvent<KeyValuePair<TKey,TValue>,Dictionary<TKey,TValue>>(keyValuePair, this);
      var valueAdded = new AddedToEvent<TValue,Dictionary<TKey,TValue>>(item, this);
      Raise(itemAdded);
      Raise(valueAdded);
      if( hasPreviousValue )
      {
        var itemRemovedEvent = new RemovedFromEvent<KeyValuePair<TKey,TValue>, Dictionary<TKey, TValue>>(itemRemoved, this);
        var valueRemovedEvent = new RemovedFromEvent<TValue,Dictionary<TKey,TValue>>(valueRemoved, this);
        Raise(valueRemovedEvent);
        Raise(itemRemovedEvent);
      }
      else
      {
        var keyAdded = new AddedToEvent<TKey,Dictionary<TKey,TValue>>(key, this);
        Raise(keyAdded);
      }
    }

    #region ICollection
    Request ICollection<KeyValuePair<TKey, TValue>>.Add(KeyValuePair<TKey,TValue> item)
    { /* Simple. */
      // Goes through the same submit path as Add(key, value), including its key check.
      return Add(item.Key, item.Value);
    }

    Request ICollection<KeyValuePair<TKey, TValue>>.Remove(KeyValuePair<TKey,TValue> item)
    {
      // Only a key that holds the given value is removed, as Contains tells.
      if (((ICollection<KeyValuePair<TKey, TValue>>)this).Contains(item))
        return Remove(item.Key);
      return Request.InvalidRequest;
    }

    bool ICollection<KeyValuePair<TKey, TValue>>.Contains(KeyValuePair<TKey,TValue> item)
    { /* Simple. */
      // Compares using the stored value's Equals; AddRequest and SetRequest reject null items, so
      // the value found here is not null.
      if (ContainsKey(item.Key))
        return this[item.Key].Equals(item.Value);
      return false;
    }

    void ICollection<KeyValuePair<TKey, TValue>>.CopyTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex)
    { /* Casting necessary */
      (items as System.Collections.Generic.ICollection<KeyValuePair<TKey, TValue>>).CopyTo(array, arrayIndex);
    }
    #endregion

    #region IEnumerable
    IEnumerator<KeyValuePair<TKey, TValue>> IEnumerable<KeyValuePair<TKey, TValue>>.GetEnumerator()
    { /* Casting necessary */
      // Enumerates the inner dictionary directly, so requests not yet executed are not reflected.
      return ((IEnumerable<KeyValuePair<TKey, TValue>>)items).GetEnumerator();
    }
    
    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    { /* Casting necessary */
      return ((System.Collections.IEnumerable)items).GetEnumerator();
    }
    #endregion

    event Action<IAddedEvent<KeyValuePair<TKey, TValue>>> ICollection<KeyValuePair<TKey, TValue>>.Added
    {
      add { EventHandlers.AddConditionalHandler( value, evt => evt is ICollectionChangedEvent<Dictionary<TKey,TValue>> && ((ICollectionChangedEvent<Dictionary<TKey,TValue>>)evt).Collection == this ); }
      remove { EventHandlers.Remove(value); }
    }

    event Action<IRemovedEvent<KeyValuePair<TKey, TValue>>> ICollection<KeyValuePair<TKey, TValue>>.Removed
    {
      add { EventHandlers.AddConditionalHandler(value, evt => evt is ICollectionChangedEvent<Dictionary<TKey,TValue>> && ((ICollectionChangedEvent<Dictionary<TKey,TValue>>)evt).Collection == this ); }
      remove { EventHandlers.Remove(value); }
    }

    #region Request classes
    /// <summary>
    /// Holds the key shared by all change requests, which the mediator groups on; a null key throws
    /// at construction.
    /// </summary>
    abstract class ChangeDictionaryRequest : Request
    { /* This class allows me to cast and wrangle Add, Remove, and Change requests
       * without having to parameterize a lot of the mediation and execution methods. */
      TKey key;

      protected ChangeDictionaryRequest(TKey key)
      {
        if( key == null ) throw new ArgumentNullException("key");
        this.key = key;
      }

      public TKey Key { get { return key; } }

      private static readonly SameKeyComparer comparer = new SameKeyComparer();
      public static SameKeyComparer Comparer { get { return comparer; } }
      
      /// <summary>
      /// Treats two requests as equal when their keys are equal, using the key's own Equals and
      /// GetHashCode.
      /// </summary>
      public sealed class SameKeyComparer : EqualityComparer<ChangeDictionaryRequest>
      {
        public override bool Equals(ChangeDictionaryRequest x, ChangeDictionaryRequest y)
        { return x.Key.Equals(y.Key); }
        
        public override int GetHashCode(ChangeDictionaryRequest obj)
        { return obj.Key.GetHashCode(); }
      }
    }
    sealed class AddRequest : ChangeDictionaryRequest
    {
      readonly TValue item;

      public AddRequest( TKey key, TValue item ) : base( key )
      {
        // Rejecting null keeps null values out of the inner dictionary, which Contains relies on
        // when it calls Equals on a stored value.
        if( item == null ) throw new ArgumentNullException("item");
        this.item = item;
      }

      public TValue Item { get { return item; } }
    }

    sealed class RemoveRequest : ChangeDictionaryRequest
    {
      public RemoveRequest( TKey key ) : base( key ) { }
    }

    /// <summary>
    /// Executing it inserts or replaces, unlike AddRequest, which Add only submits for absent keys.
    /// </summary>
    sealed class SetRequest : ChangeDictionaryRequest
    {
      readonly TValue item;

      public SetRequest( TKey key, TValue item ) : base( key )
      {
        if( item == null ) throw new ArgumentNullException("item");
        this.item = item;
      }

      public TValue Item { get { return item; } }
    }
    #endregion
  }
}
