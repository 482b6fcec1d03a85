using System;
using System.Collections.Generic;
using System.Linq;
using ION.Meta;

namespace ION.Agents
{
    /// <summary>
    /// Represents a named value owned by an entity.
    /// </summary>
    public interface IProperty : IElement
    {
        /// <summary>
        /// Gets the name, by which the owner knows 'this' property.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Gets the value.
        /// </summary>
        object Value { get; }

        /// <summary>
        /// Gets the owner.
        /// </summary>
        IEntity Owner { get; }
    }

    /// <summary>
    /// Represents a named value of type <typeparamref name="T"/> owned by an entity.
    /// </summary>
    /// <typeparam name="T">The type of the value.</typeparam>
    public interface IProperty<T> : IProperty
    {
        /// <summary>
        /// Gets the value, or requests to set it in the next step of the simulation.
        /// </summary>
        new T Value { get; set; }

        /// <summary>
        /// Requests to set the value in the next step of the simulation.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>The request.</returns>
        Request SetValue( T value );

        /// <summary>
        /// Occurs when the value has changed.
        /// </summary>
        event Action<IValueChangedEvent<T>> ValueChanged;
    }

    /// <summary>
    /// An event which states that the value of a property has changed.
    /// </summary>
    public interface IValueChangedEvent : IEvent
    {
        /// <summary>
        /// Gets the property, which already holds the new value.
        /// </summary>
        IProperty Property { get; }
    }

    /// <summary>
    /// An event which states that the value of a property of type <typeparamref name="T"/> has changed.
    /// </summary>
    /// <typeparam name="T">The type of the value.</typeparam>
    public interface IValueChangedEvent<T> : IValueChangedEvent
    {
        /// <summary>
        /// Gets the property, which already holds the new value.
        /// </summary>
        new IProperty<T> Property { get; }

        /// <summary>
        /// Gets the value before the change.
        /// </summary>
        T OldValue { get; }
    }

    /// <summary>
    /// A named value of type <typeparamref name="T"/> owned by an entity. Changes are requests:
    /// of several changes submitted in one step, the first is accepted.
    /// </summary>
    /// <typeparam name="T">The type of the value.</typeparam>
    /// <typeparam name="TOwner">The type of the owner.</typeparam>
    public class Property<T, TOwner> : Element, IProperty<T> where TOwner : class, IEntity
    {
        /// <summary>
        /// The name.
        /// </summary>
        private readonly string name;

        /// <summary>
        /// The owner.
        /// </summary>
        private readonly TOwner owner;

        /// <summary>
        /// The value.
        /// </summary>
        private T value;

        /// <summary>
        /// Initializes a new instance of the <see cref="Property{T,TOwner}"/> class with the default value.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="owner">The owner.</param>
        public Property( string name, TOwner owner ) : this( name, owner, default( T ) )
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Property{T,TOwner}"/> class.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="owner">The owner.</param>
        /// <param name="value">The initial value.</param>
        public Property( string name, TOwner owner, T value )
        {
            this.name = name;
            this.owner = owner;
            this.value = value;

            RequestMediators.Set( new[] { typeof( ChangeValueRequest<T> ) }, MediateChanges );
            RequestExecutors.SetOnAccept<ChangeValueRequest<T>>( ExecuteChange );
        }

        /// <summary>
        /// Gets the name, by which the owner knows 'this' property.
        /// </summary>
        public string Name
        {
            get { return name; }
        }

        /// <summary>
        /// Gets the owner.
        /// </summary>
        public TOwner Owner
        {
            get { return owner; }
        }

        /// <summary>
        /// Gets the owner.
        /// </summary>
        IEntity IProperty.Owner
        {
            get { return owner; }
        }

        /// <summary>
        /// Gets the value, or requests to set it in the next step of the simulation.
        /// </summary>
        public T Value
        {
            get { return value; }
            set { SetValue( value ); }
        }

        /// <summary>
        /// Gets the value.
        /// </summary>
        object IProperty.Value
        {
            get { return value; }
        }

        /// <summary>
        /// Requests to set the value in the next step of the simulation.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>The request.</returns>
        public Request SetValue( T value )
        {
            return RequestChange( current => value, current => true );
        }

        /// <summary>
        /// Occurs when the value has changed.
        /// </summary>
        public event Action<IValueChangedEvent<T>> ValueChanged
        {
            add { EventHandlers.Add( value ); }
            remove { EventHandlers.Remove( value ); }
        }

        /// <summary>
        /// Requests a change of the value in the next step of the simulation.
        /// </summary>
        /// <param name="change">Gives the new value from the current one.</param>
        /// <param name="allowed">Tells whether the change may apply to a value.</param>
        /// <returns>The request.</returns>
        internal Request RequestChange( Func<T, T> change, Predicate<T> allowed )
        {
            var request = new ChangeValueRequest<T>( change, allowed );
            Submit( request );
            return request;
        }

        /// <summary>
        /// Accepts the first of the changes submitted in one step.
        /// </summary>
        /// <param name="requests">The change requests, in their order of submission.</param>
        internal virtual void MediateChanges( IEnumerable<Request> requests )
        {
            requests.First().Accept();
        }

        /// <summary>
        /// Applies an accepted change, and raises the value changed event when the value differs.
        /// </summary>
        /// <param name="request">The request.</param>
        private void ExecuteChange( ChangeValueRequest<T> request )
        {
            if ( !request.Allowed( value ) )
                return;

            var oldValue = value;
            value = request.Change( value );

            if ( !EqualityComparer<T>.Default.Equals( oldValue, value ) )
                Raise( new ValueChangedEvent<T>( this, oldValue ) );
        }

        /// <summary>
        /// Names 'this' property among the properties of its owner.
        /// </summary>
        protected override void OnCreated()
        {
            owner.Properties.Add( name, this );
        }
    }

    /// <summary>
    /// A request to change the value of a property.
    /// </summary>
    /// <typeparam name="T">The type of the value.</typeparam>
    internal sealed class ChangeValueRequest<T> : Request
    {
        /// <summary>
        /// Gives the new value from the current one.
        /// </summary>
        public readonly Func<T, T> Change;

        /// <summary>
        /// Tells whether the change may apply to a value.
        /// </summary>
        public readonly Predicate<T> Allowed;

        /// <summary>
        /// Initializes a new instance of the <see cref="ChangeValueRequest{T}"/> class.
        /// </summary>
        public ChangeValueRequest( Func<T, T> change, Predicate<T> allowed )
        {
            Change = change;
            Allowed = allowed;
        }
    }

    /// <summary>
    /// An event which states that the value of a property has changed.
    /// </summary>
    /// <typeparam name="T">The type of the value.</typeparam>
    internal sealed class ValueChangedEvent<T> : Event, IValueChangedEvent<T>
    {
        /// <summary>
        /// The property.
        /// </summary>
        private readonly IProperty<T> property;

        /// <summary>
        /// The value before the change.
        /// </summary>
        private readonly T oldValue;

        /// <summary>
        /// Initializes a new instance of the <see cref="ValueChangedEvent{T}"/> class.
        /// </summary>
        public ValueChangedEvent( IProperty<T> property, T oldValue )
        {
            this.property = property;
            this.oldValue = oldValue;
        }

        /// <summary>
        /// Gets the property.
        /// </summary>
        public IProperty<T> Property
        {
            get { return property; }
        }

        /// <summary>
        /// Gets the property.
        /// </summary>
        IProperty IValueChangedEvent.Property
        {
            get { return property; }
        }

        /// <summary>
        /// Gets the value before the change.
        /// </summary>
        public T OldValue
        {
            get { return oldValue; }
        }
    }

    /// <summary>
    /// Represents an amount owned by an entity, which changes by increments and decrements.
    /// </summary>
    public interface IResource : IProperty<uint>
    {
        /// <summary>
        /// Requests to add the specified amount in the next step of the simulation.
        /// </summary>
        Request Increment( uint amount );

        /// <summary>
        /// Requests to take the specified amount away in the next step of the simulation; the
        /// request is rejected if the amount is not there.
        /// </summary>
        Request Decrement( uint amount );
    }

    /// <summary>
    /// An amount owned by an entity. The changes submitted in one step apply one after the
    /// other, in their order of submission; one which would leave the amount below zero or past
    /// its maximum is rejected.
    /// </summary>
    /// <typeparam name="TOwner">The type of the owner.</typeparam>
    public class Resource<TOwner> : Property<uint, TOwner>, IResource where TOwner : class, IEntity
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Resource{TOwner}"/> class.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="owner">The owner.</param>
        /// <param name="value">The initial amount.</param>
        public Resource( string name, TOwner owner, uint value ) : base( name, owner, value )
        {
        }

        /// <summary>
        /// Requests to add the specified amount in the next step of the simulation.
        /// </summary>
        public Request Increment( uint amount )
        {
            return RequestChange( current => current + amount, current => current <= uint.MaxValue - amount );
        }

        /// <summary>
        /// Requests to take the specified amount away in the next step of the simulation.
        /// </summary>
        public Request Decrement( uint amount )
        {
            return RequestChange( current => current - amount, current => current >= amount );
        }

        /// <summary>
        /// Accepts, in their order of submission, the changes which apply to the running amount.
        /// </summary>
        /// <param name="requests">The change requests.</param>
        internal override void MediateChanges( IEnumerable<Request> requests )
        {
            var amount = Value;

            foreach ( ChangeValueRequest<uint> request in requests )
            {
                if ( request.Allowed( amount ) )
                {
                    amount = request.Change( amount );
                    request.Accept();
                }
            }
        }
    }
}
